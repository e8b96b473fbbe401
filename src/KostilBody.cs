/*
 * Damps sudden velocity changes and caps spin about Y on SelfRigidbody, using a coroutine started
 * in OnEnable that runs its check once every two physics steps. If the velocity has moved more
 * than RangeLimitChange from the last accepted value, it is replaced by the old velocity scaled by
 * downChange.
 */
using System.Collections;
using UnityEngine;
 


public class KostilBody : MonoBehaviour {

	public Rigidbody SelfRigidbody;
	public bool isTrailer;
	public  Rigidbody carRigidbody;
	private Vector3 currentVel;

	public Vector3 curentVelosVector3 = new Vector3();
	public Vector3 oldVelosVector3 = new Vector3();
	public float RangeLimitChange = 0.5f;
	public float downChange = 0.9f;

	public float angularChange = 0.1f;

	public bool isBot = true;
	void OnEnable()
	{
		currentVel = SelfRigidbody.velocity;
		StartCoroutine (updte ());
	}
	IEnumerator  updte()
	{
		while(true)
		{

			curentVelosVector3 =  SelfRigidbody.velocity;

			yield return new WaitForFixedUpdate();
			float distansDelta = Vector3.Distance(oldVelosVector3,curentVelosVector3);
		 
			// With a limit of 0.5, downChange 0.9 and an old velocity of (10,0,0), a jump of 0.7
			// sets (9,0,0), and a jump of 1.5, which is more than twice the limit, sets (8.1,0,0).
			if(distansDelta>RangeLimitChange)
			{
				if(distansDelta<RangeLimitChange*2    )
				{

					SelfRigidbody.velocity = new Vector3(oldVelosVector3.x * downChange , oldVelosVector3.y * downChange , oldVelosVector3.z * downChange);

				}
				else
				{

					SelfRigidbody.velocity = new Vector3(oldVelosVector3.x * downChange * downChange , oldVelosVector3.y * downChange * downChange , oldVelosVector3.z * downChange * downChange);
				}
			}

			oldVelosVector3 = SelfRigidbody.velocity;

		 
			// Angular velocity about Y is clamped to the range from -angularChange to
			// angularChange.
			if(SelfRigidbody.angularVelocity.y > angularChange)
			{
			
				SelfRigidbody.angularVelocity = new Vector3(SelfRigidbody.angularVelocity.x , angularChange , SelfRigidbody.angularVelocity.z); 
			
			}
		
			if(SelfRigidbody.angularVelocity.y <  -angularChange)
			{
			
				SelfRigidbody.angularVelocity = new Vector3(SelfRigidbody.angularVelocity.x , -angularChange , SelfRigidbody.angularVelocity.z); 
			
			}


			yield return new WaitForFixedUpdate();
		   

		}
	}
}
