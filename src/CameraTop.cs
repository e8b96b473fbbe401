/*
 * Adds no behaviour to its object, because its Start and Update bodies are empty.
 */
using UnityEngine;

public class CameraTop : MonoBehaviour {

	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}
}
