// Stand-in for TouchCamera: while enabled, one-finger or left-mouse drags slide the camera over
// the ground plane, against the drag, by speed units per pixel.
using UnityEngine;

public class TouchCamera : MonoBehaviour
{
    public float speed = 0.05f;
    Vector3 lastMouse;
    bool dragging;

    void Update()
    {
        Vector2 delta = Vector2.zero;
        if (Input.touchCount == 1)
        {
            delta = Input.GetTouch(0).deltaPosition;
            dragging = false;
        }
        else if (Input.GetMouseButton(0))
        {
            if (dragging)
                delta = Input.mousePosition - lastMouse;
            lastMouse = Input.mousePosition;
            dragging = true;
        }
        else
            dragging = false;
        transform.position -= new Vector3(delta.x, 0f, delta.y) * speed;
    }

    void OnDisable() { dragging = false; }
}
