/*
 * Redraws the cable every frame as a two-point line from the cable anchor to the hook, so the line
 * follows both transforms as they move.
 */
using UnityEngine;

public class TrosController : MonoBehaviour {

    [SerializeField]
    private Transform hook;
    [SerializeField]
    private Transform tross;
    [SerializeField]
    private LineRenderer trossRenderer;

    private void Start () {
		
	}

	// Update is called once per frame
	private void Update () {
        var points = new Vector3[]{tross.transform.position, hook.transform.position};
        trossRenderer.SetPositions(points);
	}
}
