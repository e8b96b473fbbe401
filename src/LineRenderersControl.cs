/*
 * Keeps line renderers stretched between pairs of anchor transforms every frame, in the editor as
 * well as in play. The ParseTransforms context menu fills lineList from children whose names
 * contain NameToParse; Update then copies each anchor pair's world positions into its renderer.
 */
using UnityEngine;
using System.Collections.Generic;

[ExecuteInEditMode]
public class LineRenderersControl : MonoBehaviour {

    public List<MyLine> lineList = new List<MyLine>();
    public string NameToParse = "Plane";

    void Update ()
    {
        for (int i = 0; i < lineList.Count; i++)
        {
            // The renderer must be assigned, or this throws.
            lineList[i].renderer.SetPositions(new Vector3[] { lineList[i].startAnchor.position, lineList[i].endAnchor.position });
        }
	}

    [ContextMenu("ParseTransforms")]
    public void ParseTransforms()
    {
        // The list includes this object itself, so it is matched too if its name contains
        // NameToParse.
        Transform[] trans = GetComponentsInChildren<Transform>();
        foreach (Transform tr in trans)
        {
            // Matching is a case-sensitive substring test.
            if (tr.name.Contains(NameToParse))
            {
                MyLine line = new MyLine();
                line.renderer = tr.GetComponent<LineRenderer>();
                // The returned array starts with tr itself, so indices 1 and 2 are its first two
                // descendants in depth-first order; fewer than two throws
                // IndexOutOfRangeException.
                line.startAnchor = tr.GetComponentsInChildren<Transform>()[1];
                line.endAnchor = tr.GetComponentsInChildren<Transform>()[2];
                // Entries are appended, so running the menu twice duplicates every line.
                lineList.Add(line);
            }
        }
    }

    [System.Serializable]
    public struct MyLine
    {
        public Transform startAnchor;
        public Transform endAnchor;
        public LineRenderer renderer;
    }
}
