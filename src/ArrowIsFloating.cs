/*
 * Bobs the object up and down around its starting position while it spins about the vertical axis.
 */
using UnityEngine;

public class ArrowIsFloating : MonoBehaviour {

    private Vector3 DefaultPosition;
	// Use this for initialization
	void Start () {
        DefaultPosition = transform.position;

        transform.Rotate(180f, 0f, 0f);
	}
	
	// Update is called once per frame
	void Update () {
		// Sin keeps the offset within one unit above or below the start, one full bob about every
		// 6.3 seconds.
		transform.position = DefaultPosition + new Vector3(0f, Mathf.Sin(Time.time), 0f);
	    // Turns 60 degrees per second, one full turn every 6 seconds.
	    transform.Rotate(Vector3.up * 60f * Time.deltaTime);
	}
}
