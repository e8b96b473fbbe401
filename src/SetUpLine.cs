/*
 * Stretches this object's LineRenderer between two transforms when run from the context menu,
 * falling back to the first and second children when either is unassigned.
 */
using UnityEngine;

public class SetUpLine : MonoBehaviour
{
    public Transform pos1;
    public Transform pos2;

    [ContextMenu("Change line")]
    public void ChangeLine()
    {
        if (pos1 == null)
        {
            pos1 = transform.GetChild(0);
        }
        if (pos2 == null)
        {
            pos2 = transform.GetChild(1);
        }
        LineRenderer lr = GetComponent<LineRenderer>();
        lr.SetPosition(0, pos1.position);
        lr.SetPosition(1, pos2.position);


    }
}
