using UnityEngine;

public class RemoveColliderAtStart : MonoBehaviour {

	// Use this for initialization
	void Start () {
        Destroy(GetComponent<Collider>());
	}
}
