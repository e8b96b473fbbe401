/*
 * When enabled, copies its distance and height onto the first RCCCarCamera found in the scene, but
 * only if that object also has a Camera component; otherwise nothing changes.
 */
using UnityEngine;

public class RCCCarCameraConfig : MonoBehaviour {

    public float distance = 10f;
    public float height = 5f;

    void OnEnable()
    {

        RCCCarCamera carCamera = FindObjectOfType<RCCCarCamera>();

        if (!carCamera)
            return;

        Camera mainCamera = carCamera.GetComponent<Camera>();

        if (!mainCamera)
            return;

        if (mainCamera.GetComponent<RCCCarCamera>())
        {
            mainCamera.GetComponent<RCCCarCamera>().distance = distance;
            mainCamera.GetComponent<RCCCarCamera>().height = height;
        }
    }

}
