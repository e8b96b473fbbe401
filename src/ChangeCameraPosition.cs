/*
 * On enable, takes over the main camera for a menu view. It disables any of the four listed camera
 * scripts found on the camera, hides OtherUI, and snaps the camera to one of two preset
 * transforms. The choice depends on whether currentLevel has reached the unlock level of the
 * second location button.
 */
using UnityEngine;
 
public class ChangeCameraPosition : MonoBehaviour
{ 
    public Transform[] TargetCameraPositions;
    public GameObject[] OtherUI;

    private MenuManager menuManager;
    private DataManager Data;

    /// <summary>
    /// Static, so a threshold read by one instance stays for the others; without a MenuManager it
    /// keeps its last value, or 0.
    /// </summary>
    static int levelToMoveNextPosition = 0;

    private void Awake()
    {
        menuManager = FindObjectOfType<MenuManager>();
        Data = FindObjectOfType<DataManager>();
    }

    private void OnEnable()
    {
        if (menuManager)
        {
            levelToMoveNextPosition = menuManager.locationButtons[1].enableOnLevel;
        }

        if(Camera.main.GetComponent<RCCCarCamera>())
        {
            Camera.main.GetComponent<RCCCarCamera>().enabled = false;
        }

        if (Camera.main.GetComponent<RCCCameraOrbit>())
        {
            Camera.main.GetComponent<RCCCameraOrbit>().enabled = false;
        }

        if (Camera.main.GetComponent<RCCCamManager>())
        {
            Camera.main.GetComponent<RCCCamManager>().enabled = false;
        }

        if (Camera.main.GetComponent<CameraController>())
        {
            Camera.main.GetComponent<CameraController>().enabled = false;
        }

        foreach (var item in OtherUI)
        {
            if(item)
            {
                item.SetActive(false);
            }
        }

        SetCameraPosition();
    }

    void SetCameraPosition()
    {
       int id = 0;
        // e.g. with threshold 3, currentLevel 2 picks index 0 and currentLevel 3 picks index 1.
        if((Data.currentLevel + 1) > levelToMoveNextPosition)
        {
            id = 1;
        }

        Camera.main.transform.position = TargetCameraPositions[id].position;
        Camera.main.transform.rotation = TargetCameraPositions[id].rotation;
    }
}
