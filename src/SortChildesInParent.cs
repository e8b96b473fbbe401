/*
 * Editor context-menu tools that tidy the children of this object. One groups children by name,
 * with Unity's " (n)" duplicate suffix stripped, under same-named holders inside a SortedObjects
 * holder. Another reverses the child order and renumbers the checkpoints. The last two rename this
 * object to CheckPoints and strip MultiMission components, and the final one also reorders
 * children by the number in their names and rebuilds each one's Checkpoint and trigger collider.
 * The tools that move children take a snapshot list of them first, so reparenting or reordering
 * inside the loop skips no one.
 */
using System.Text.RegularExpressions;
using System.Collections.Generic;
using UnityEngine;
using System.Linq;

public class SortChildesInParent : MonoBehaviour {

    [ContextMenu("Sort objects by name put in groups")]
    public void SortObjects()
    {
        List<Transform> all = GetChildrens(transform);
        // Found or created as a direct child; its own children are the group holders.
        Transform sortedObjects = FindGameObjectInOtherObject("SortedObjects", transform);

        foreach (Transform child in all)
        {
            // The holder is a child of this object too and must not be moved into itself.
            if (child == sortedObjects)
                continue;
            // Removes a space, one or more opening brackets, digits or hyphens, and a closing
            // bracket, so "Tree (12)" becomes "Tree"; a name without such a suffix stays as it is.
            Regex rg = new Regex(" \\(+[\\d-]+\\)");
            string groupName = rg.Replace(child.gameObject.name, string.Empty);

            child.name = groupName;
            Transform groupParent = FindGameObjectInOtherObject(groupName, sortedObjects);

            child.gameObject.transform.SetParent(groupParent.transform);

            Debug.Log(groupName);
        }
    }

    Transform FindGameObjectInOtherObject(string objectName, Transform parent)
    {
        List<Transform> all = GetChildrens(parent.transform);

        foreach (var current in all)
        {
            if (current.name == objectName)
            {
                return current;
            }
        }

        // With no exact name match among the direct children, a new empty object is created and
        // parented here, so later calls with the same name reuse it.
        Transform goInParent = new GameObject(objectName).transform;
        goInParent.transform.SetParent(parent);

        return goInParent;
    }

    /// <summary>
    /// Returns the array in its original order, without parent itself.
    /// </summary>
    List<Transform> GetChildesOnly(Transform[] all, Transform parent)
    {
        var goInParent = new List<Transform>();
        for (int i = 0; i < all.Length; i++)
        {
            if (!all[i].Equals(parent))
            {
                goInParent.Add(all[i]);
            }
        }
        return goInParent;
    }

    List<Transform> GetChildrens(Transform parent)
    {
        var childs = new List<Transform>();
        for (int i = 0; i < parent.childCount; i++)
        {
            childs.Add(parent.GetChild(i));
        }
        return childs;
    }

    [ContextMenu("Reverse childes")]
    public void ReverseChildes()
    {
        List<Transform> childrens = GetChildrens(transform);
        childrens.Reverse();
        for (int i = 0; i < childrens.Count; i++)
        {
            // Children A, B, C become C "[1]", B "[2]" and A "[3]", and each Checkpoint index
            // matches its bracket number; every child needs a Checkpoint component.
            childrens[i].SetSiblingIndex(i);
            childrens[i].name = "[" + (i + 1) + "]";

            Checkpoint check = childrens[i].GetComponent<Checkpoint>();
            check.checkpointIndex = i +1;
        }

    }

    [ContextMenu("Rename and Remove trash from checkpoints")]
    public void RanameAndRemoveTrashFromCheckpoints()
    {
        //try to clean parent object
        if(transform.GetComponent<MultiMission>())
            DestroyImmediate(transform.GetComponent<MultiMission>());
        transform.gameObject.name = "CheckPoints";

        //take elements of checkpopints
        int cntCheckPoints = transform.childCount;
        // Children are numbered from 1 in their current sibling order. DestroyImmediate is used
        // because this runs in edit mode, where Destroy is not allowed.
        for (int i = 0; i < cntCheckPoints; i++)
        {
            //rename 
            transform.GetChild(i).name = "[" + (i+1) + "]";

            //trying to delete not nessesary trash
            if(transform.GetChild(i).transform.GetComponent<MultiMission>())
                DestroyImmediate(transform.GetChild(i).transform.GetComponent<MultiMission>());
        }
    }

    [ContextMenu("Sort and add checkpoints in childes")]
    public void SortAndAddCheckPointsInChildren()
    {
        int i = 0;

        //try to clean parent object
        if (transform.GetComponent<MultiMission>())
            DestroyImmediate(transform.GetComponent<MultiMission>());
        transform.gameObject.name = "CheckPoints";

        List<Transform> cps = GetChildrens(transform);

        for (; i < cps.Count; i++)
        {
            Transform child = cps[i];
            string name = CleanName(child.gameObject.name);
            // CleanName keeps only the digits, so "Point (7)" gives 7. A name with no digits makes
            // int.Parse throw, and the digits of separate numbers run together, so "A1 (2)" gives
            // 12.
            int number = int.Parse(name);

            // Moving the child to the front and then to index number places it at the slot its
            // name gives.
            child.SetAsFirstSibling();
            child.SetSiblingIndex(number);
            child.gameObject.name = "[" + name + "]";

            // Re-reads the child at that slot, clamped to the last index, and strips its old
            // waypoint, checkpoint and mission components, including those on its descendants.
            child = transform.GetChild(Mathf.Min(number, transform.childCount - 1));
            DestroyImmediate(child.gameObject.GetComponent<DrawWp>());
            DestroyImmediate(child.gameObject.GetComponent<Waypoint>());

            Checkpoint[] old = child.GetComponentsInChildren<Checkpoint>();
            foreach (var current in old)
            {
                if (current != null)
                    DestroyImmediate(current);
            }

            MultiMission[] multi = child.GetComponentsInChildren<MultiMission>();
            foreach (var current in multi)
            {
                if (current != null)
                    DestroyImmediate(current);
            }

            // A fresh Checkpoint takes the number from the name; the sphere becomes a trigger with
            // radius 20, and the tag is cleared.
            child.gameObject.AddComponent<Checkpoint>();
            child.gameObject.GetComponent<Checkpoint>().checkpointIndex = number;

            SphereCollider collider = child.GetComponent<SphereCollider>();
            if( collider == null)
            {
                collider = child.gameObject.AddComponent<SphereCollider>();
            }

            collider.isTrigger = true;
            collider.radius = 20;
            child.gameObject.tag = "Untagged";

            Debug.Log(child.gameObject.name);
        }


    }

    private string CleanName(string name)
    {
        Regex rgx = new Regex("[^\\d]");
        return rgx.Replace(name, string.Empty);
    }
}
