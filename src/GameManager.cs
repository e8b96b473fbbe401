/*
 * Holds the scene's vehicles, main camera and GUI controller, applies the saved steering type to
 * each vehicle's RCC car controller, and loads the Game or Menu scene for level flow. The FPS
 * counter is active only in debug builds. ShowAdvertisement waits two seconds of unscaled time
 * before calling GMHZ_Show.Instance.ShowNow.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using System.Collections;

public class GameManager : MonoBehaviour, IManager
{

    [Header("VEHICLES")]
    public Vehicle[] vehicles;

    [Header("CAMERAS")]
    public Camera mainCamera;

    [Header("CONTROLLERS")]
	public GUIController guiController;
    public GameObject WayPoint;

    public GameObject FPSCounter;

    void Start()
    {
        FPSCounter.SetActive(Debug.isDebugBuild);
    }

    public void Initialize()
    {		
        SetSteeringType(Managers.Data.steeringType);
	}

    /// <summary>
    /// Returns the first vehicle whose type matches, or null when none does.
    /// </summary>
    public GameObject FindVehicle(VehicleType vehicleType)
    {
        for (int i = 0; i < vehicles.Length; i++)
        {
            if (vehicles[i].GetVehicleType == vehicleType)
            {
                return vehicles[i].gameObject;
            }
        }
        return null;
    }

    private void UseAccelerometer(bool enable)
    {
        foreach (Vehicle car in vehicles)
        {
            // Vehicles without an RCCCarControllerV2 are skipped.
            var carController = car.gameObject.GetComponent<RCCCarControllerV2>();
            if (carController != null)
            {
                carController.useAccelerometerForSteer = enable;
            }
        }
    }

    private void UseSteeringWheel(bool enable)
    {
        foreach (Vehicle car in vehicles)
        {
            var carController = car.gameObject.GetComponent<RCCCarControllerV2>();
            if (carController != null)
            {
                carController.steeringWheelControl = enable;
            }
        }
    }

    /// <summary>
    /// Each known type sets both flags, and Arrows turns both off. Any other string leaves the
    /// controllers as they are.
    /// </summary>
    public void SetSteeringType(string type)
    {
        if (type == "Accelerometer")
        {
            UseAccelerometer(true);
            UseSteeringWheel(false);
        }
        if (type == "Arrows")
        {
            UseAccelerometer(false);
            UseSteeringWheel(false);
        }
        if (type == "Wheel")
        {
            UseAccelerometer(false);
            UseSteeringWheel(true);
        }
    }

    public void MoveNextLevel()
    {
        // Advances the mission level before reloading the Game scene; Restart reloads the same
        // scene without advancing.
        Managers.Missions.MoveNextLevel();
        SceneManager.LoadScene("Game");
    }
    public void Restart()
    {
        SceneManager.LoadScene("Game");
    }

    public void Menu()
    {
        SceneManager.LoadScene("Menu");
    }
    
    public void ShowAdvertisement()
    {
        StartCoroutine (ShowAd());
    }

    private IEnumerator ShowAd()
    {
        float waitingTime = 0;
        while (waitingTime < 2)
        {
            // Unscaled time keeps counting even when Time.timeScale is zero, so the wait still
            // ends.
            waitingTime += Time.unscaledDeltaTime;
            yield return null;
        }
        GMHZ_Show.Instance.ShowNow();
    }   
}
