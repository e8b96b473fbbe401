/*
 * Clickable map mark that rolls a random mission from its InMarkReferenceMission list on each
 * enable, tints itself green when MapMenu reports all required vehicles bought, and opens the task
 * window on click.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class MissionMark : MonoBehaviour
{
	public enum MissionType
	{
		Build,
		Emergency
	}

	private MapMenu mapMenu;

	private InMarkReferenceMission refMission;

	public int id;
	private int missId = -1;

	private void Awake ()
	{
		mapMenu = FindObjectOfType<MapMenu> ();
		refMission = GetComponent<InMarkReferenceMission> ();
	}

	void Start ()
	{
        
	}

	private void OnEnable ()
	{
		// The integer Range excludes its upper bound, so any listed id can be picked.
		missId = refMission.PossibleMissionIds [UnityEngine.Random.Range (0, refMission.PossibleMissionIds.Length)];
		MarkColored ();
	}

	private void OnMouseUp ()
	{
		Debug.Log (id.ToString () + " " + missId.ToString ());
		mapMenu.ShowTaskWindow (id, missId);
	}

	private void MarkColored ()
	{
		bool markMission = mapMenu.MarksColored (missId);
		if (markMission)
			GetComponent<SpriteRenderer> ().color = Color.green;
		else
			GetComponent<SpriteRenderer> ().color = Color.white;
	}
}
