/*
 * Breakable piece that is tagged Brick at start. A hit from an object tagged breakObjTag, with
 * relative speed above force while the body is still kinematic, frees the body. The hit also
 * retags the piece destrbrick so it cannot break again, enables any Meshinator and reports
 * CautionFall. Quest targets broadcast ACTION_DONE with key half a second later.
 */
using UnityEngine;

public class gDestroyObj : MonoBehaviour {

	public string breakObjTag;
	public float force;

	private Rigidbody rb;

	public bool isQuestTarget;
	public string key;

	void Start () {
	
		rb = transform.GetComponent<Rigidbody>();

		rb.tag = "Brick";

	}

	void OnCollisionEnter(Collision coll){

		if(gameObject.tag == "Brick"){

			if (coll.gameObject.tag == breakObjTag){

				if (coll.relativeVelocity.magnitude > force && rb.isKinematic == true) {

					if (isQuestTarget)
					{
						Invoke("SetMissionDone", 0.5f);
					}

		 		rb.isKinematic = false;

		 		if (transform.GetComponent<Meshinator>()) {
					// Meshinator pieces fly off at five times the hit velocity.
					rb.velocity = coll.relativeVelocity * 5;
			} else {
			rb.velocity = coll.relativeVelocity * 1;
			}

	 		rb.tag = "destrbrick";
	 		gameObject.layer = 0;

				if (transform.GetComponent<Meshinator>()) {
					transform.GetComponent<Meshinator> ().enabled = true;
		}

				FindObjectOfType<BonusMissionController>().CautionFall();

 		}

		}
	}
    }

	void SetMissionDone()
    {
		Messenger<string, int>.Broadcast("ACTION_DONE", key, 1, MessengerMode.DONT_REQUIRE_LISTENER);
	}

}
