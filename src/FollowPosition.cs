/*
 * Copies the target's position onto the object every frame. With no target, Start logs an error
 * and disables the component, so Update never runs.
 */
using UnityEngine;

public class FollowPosition : MonoBehaviour {

    public Transform target;
    private void Start () 
    {
        if (target == null)
        {
            Debug.LogError("FollowPosition.cs -> target is not set; disabling...");
            enabled = false;
        }
    }
	
	private void Update () 
    {
        transform.position = target.position;
	}
}
