/*
 * Freezes the breakable pieces under the listed objects: it disables each gDestroyObj, makes
 * rigidbodies kinematic and destroys every Meshinator.
 */
using UnityEngine;

public class DeactivateDestroy : MonoBehaviour {

	public GameObject[] Objects;

	public void Deactive()
    {
		foreach (GameObject item in Objects)
        {
			gDestroyObj[] BreakObjets = item.GetComponentsInChildren<gDestroyObj>();
			foreach (gDestroyObj _item in BreakObjets)
			{
				_item.enabled = false;
            }

			// This covers every Rigidbody under the object, not only those on gDestroyObj pieces.
			Rigidbody[] rigids = item.GetComponentsInChildren<Rigidbody>();
			foreach (Rigidbody _item in rigids)
            {
				_item.isKinematic = true;
            }

			Meshinator[] mmeshs = item.GetComponentsInChildren<Meshinator>();
			foreach (Meshinator _item in mmeshs)
            {
				Destroy(_item);
            }
        }
    }
}
