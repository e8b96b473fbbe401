/*
 * Pushes this object's Rigidbody once, very hard along negative X, at scene start.
 */
using UnityEngine;

public class AddForceToSphere : MonoBehaviour {

	private Rigidbody body;

	void Awake() {
		body = GetComponent<Rigidbody>();
	}

	void Start () {
		body.AddForce(-Vector3.right*1000000000);

	}
}
