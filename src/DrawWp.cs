using UnityEngine;

#if UNITY_EDITOR
using UnityEditor;
#endif

public class DrawWp : MonoBehaviour
{
#if UNITY_EDITOR
    //  OnDrawGizmos is called by Unity whenever the scene view needs redrawing
    void OnDrawGizmos()
    {

        Vector3 forwardL = transform.TransformDirection(Vector3.forward) * 100;

        Vector3 forwardR = transform.TransformDirection(Vector3.forward) * 100;

        Vector3 midL = transform.position + new Vector3(0, 0, 0);
        Vector3 midR = transform.position + new Vector3(0, 0, 1);

        //  Set the color of the line, this *must* be done right before calling DrawLine
        Gizmos.color = new Color(0f, 1, 1);

        Gizmos.DrawLine(midL, midL + forwardL);

        Gizmos.color = new Color(0f, 1, 1);

        Gizmos.DrawLine(midR, midR + forwardR);


        Handles.Label(transform.position + new Vector3(0, 0, 0.5f), gameObject.name);

        float roadWidth = gameObject.transform.localScale.x;

        forwardL = transform.TransformDirection(Vector3.left) * 50;
        forwardR = transform.TransformDirection(Vector3.right) * 50;

        Gizmos.color = new Color(0f, 1, 1);

        Gizmos.DrawLine(midL, midL + forwardL);

        Gizmos.color = new Color(0f, 1, 1);

        Gizmos.DrawLine(midL, midL + forwardR);

        forwardL = transform.TransformDirection(Vector3.left) * (roadWidth / 2);
        forwardR = transform.TransformDirection(Vector3.right) * (roadWidth / 2);

        Gizmos.color = new Color(1, 0, 0);

        Gizmos.DrawLine(midL, midL + forwardL);

        Gizmos.color = new Color(0f, 1, 0);

        Gizmos.DrawLine(midL, midL + forwardR);
    }
#endif
}
