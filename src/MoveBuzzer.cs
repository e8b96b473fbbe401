/*
 * Bobs the object vertically around its start, swinging between -factor and +factor every 2π
 * seconds.
 */
using UnityEngine;

public class MoveBuzzer : MonoBehaviour {

	private Vector3 startingPos;

	public int factor = 1;

	// Use this for initialization
	void Start () {
	
		startingPos = transform.position;

	}
	
	// Update is called once per frame
	void Update () {
	
		transform.position = startingPos + new Vector3(0, factor*Mathf.Sin(Time.time), 0);


	}
}
