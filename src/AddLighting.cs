/*
 * Turns each gDestroyObj found under the listed objects into a quest target keyed "destroy" and
 * attaches a copy of the Lighting prefab to it as a child.
 */
using UnityEngine;

public class AddLighting : MonoBehaviour {

	public GameObject Lighting;
	public GameObject[] Objects;

	public void AddLight()
    {
		Quaternion def = new Quaternion();
		foreach(GameObject item in Objects)
		{
			gDestroyObj[] BreakObjets = item.GetComponentsInChildren<gDestroyObj>();
			foreach(gDestroyObj _item in BreakObjets)
            {
				_item.key = "destroy";
				_item.isQuestTarget = true;
				GameObject New = Instantiate(Lighting);
				New.transform.SetParent(_item.transform);
				New.transform.localPosition = Vector3.zero;
				New.transform.localRotation = def;
				New.transform.localScale = Vector3.one;
				// Reusing the piece's mesh makes the overlay match its shape, and this needs a
				// MeshFilter on the Lighting prefab.
				New.GetComponent<MeshFilter>().sharedMesh = _item.GetComponent<MeshFilter>().sharedMesh;
            }
        }
    }
}
