using UnityEngine;

public class FollowTarget : MonoBehaviour {

	public GameObject target;
	
	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		if( Vector3.Distance(target.transform.position, transform.position) > 30f)
		{
			Destroy( gameObject );
		}
	}
}
