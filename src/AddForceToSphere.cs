using UnityEngine;

public class AddForceToSphere : MonoBehaviour {

	private Rigidbody r;

	void Awake() {
		r = GetComponent<Rigidbody>();
	}

	void Start () {
		r.AddForce(-Vector3.right*1000000000);

	}
}
