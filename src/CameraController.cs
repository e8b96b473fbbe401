/*
 * Switches the main camera between the RCC car camera (driving) and the RCCCameraOrbit around the
 * player (work regime). NonDriveCamera turns the orbit on aimed at the player; the
 * ACTIVATE_DEFAULT_CAMERA message turns the car camera back on. It listens only while enabled.
 */
using UnityEngine;

public class CameraController : MonoBehaviour
{
    private void OnEnable()
    {
        Messenger.AddListener("ACTIVATE_DEFAULT_CAMERA", DefaultCamera);
    }

    private void OnDisable()
    {
        Messenger.RemoveListener("ACTIVATE_DEFAULT_CAMERA", DefaultCamera);
    }

    public void NonDriveCamera()
    {
        RCCCarCamera carCamera = GetComponent<RCCCarCamera>();
        if (carCamera != null)
        {
            carCamera.enabled = false;
        }

        RCCCameraOrbit orbitCamera = GetComponent<RCCCameraOrbit>();
        if (orbitCamera != null)
        {
            orbitCamera.target = Managers.Player.player.transform;
            orbitCamera.enabled = true;
        }
    }

    private void DefaultCamera()
    {
        RCCCameraOrbit orbitCamera = GetComponent<RCCCameraOrbit>();
        if (orbitCamera != null)
        {
            orbitCamera.enabled = false;
        }

        RCCCarCamera carCamera = GetComponent<RCCCarCamera>();
        if (carCamera != null)
        {
            carCamera.enabled = true;
        }
    }
}
