using UnityEngine;

public class TargetLook : MonoBehaviour {
	public Transform target;

    	
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		transform.LookAt(target);
	}
}
