/*
 * Editor context-menu action that renames each direct child "Mission [n]" in sibling order,
 * counting from 1, and adds a MultiMission component to any child that lacks one.
 */
using UnityEngine;

public class RenameMissions : MonoBehaviour {



    [ContextMenu("Rename Missions")]
	public void RenameMissionsInParent()
	{
		int cnt = transform.GetChildCount();
		for(int i=0;i<cnt;i++)
		{
			Transform child = transform.GetChild(i);
			child.gameObject.name = "Mission [" + (i+1) + "]";

			if(!child.GetComponent<MultiMission>())
			{
				child.gameObject.AddComponent<MultiMission>();
			}
		}
	}
}
