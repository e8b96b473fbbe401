/*
 * Moves the object toward a target's position, in Update or, when isFixed is set, in FixedUpdate,
 * so only one of them acts. With isSmooth it closes part of the remaining gap each tick; otherwise
 * it snaps to the target.
 */
using UnityEngine;

public class SmoothOnlyFollow : MonoBehaviour {

    public Transform target;
    public bool isFixed;
    public float distance;
    public float mult = 1f;
    public bool isSmooth = true;
    public float minSqrDistance = 0.1f;

    private void Start () {
	}
	
	private void Update () 
    {
        if (!isFixed && Time.timeScale > 0f)
        {
            if (isSmooth)
            {
                // With mult 1 at 60 fps, about 1/60 of the gap is closed per frame. The object
                // nears the target without landing on it exactly.
                transform.position = Vector3.Lerp(transform.position, target.position, mult * Time.deltaTime);
            }
            else
            {
                transform.position = target.position;
            }
        }
	}

    private void FixedUpdate()
    {
        if (isFixed)
        {
            if (isSmooth)
            {
                transform.position = Vector3.Lerp(transform.position, target.position, mult * Time.fixedDeltaTime);
            }
            else
            {
                transform.position = target.position;
            }
        }
    }
}
