/*
 * Keeps the object's rotation matched to a target's, which is the main camera when none is set, so
 * the object faces the same way as the view. With isLerp it eases toward that rotation at rate
 * mult instead.
 */
using UnityEngine;

public class TextLookInCamera : MonoBehaviour {

    public Transform target;
    public bool isLerp;
    public float mult = 1f;

    private void Start () 
    {
        if (target == null)
            target = Camera.main.transform;
    }
	
	private void Update () 
    {
        if (isLerp)
        {
            transform.rotation = Quaternion.Lerp(transform.rotation, target.rotation, mult * Time.deltaTime);
        }
        else
            transform.rotation = target.rotation;
	}
}
