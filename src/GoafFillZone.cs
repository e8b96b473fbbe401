/*
 * Counts one fillGoaf action when a Goaf-tagged object enters, and untags the object so it is not
 * counted again.
 */
using UnityEngine;

public class GoafFillZone : MonoBehaviour {

	public string missionKey = "fillGoaf"; 

	void OnTriggerEnter(Collider other)
	{
		if(other.CompareTag ("Goaf"))
		{
			other.tag = "Untagged";

			MissionManager.Instance.OnActionDone(missionKey, 1);
		}
	}
}
