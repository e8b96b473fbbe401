/*
 * Switches the active vehicle and its drive regime. Activate hides every vehicle in
 * Managers.Game.vehicles and shows the requested one as player. It sets Drive for CraneTower and
 * NonDrive for all others. The regime toggles the player's All Audio Sources child, and helpers
 * stop or measure the player's Rigidbody.
 */
using System.Collections;
using UnityEngine;

public class PlayerManager : MonoBehaviour, IManager
{
    /// <summary>
    /// Set in Awake, so the last PlayerManager to wake is the one stored.
    /// </summary>
    public static PlayerManager instance;

    public enum PlayerState { Drive, NonDrive }

    public GameObject player;

    public VehicleType currentType { get; private set; }

    public PlayerState driveRegime { get; private set; }

    void Awake()
    {
        instance = this;
    }

    public void Initialize()
    {
    }

    public void Activate(VehicleType vehicleType)
    {
        // Detached first, so deactivating the vehicles cannot disable the camera if it was
        // parented to one.
        Camera.main.transform.parent = null;

        for (int i = 0; i < Managers.Game.vehicles.Length; i++)
        {
            Managers.Game.vehicles[i].gameObject.SetActive(false);
        }

        player = Managers.Game.FindVehicle(vehicleType);
        if (!player.activeSelf)
        {
            player.SetActive(true);
        }
        currentType = vehicleType;

        if(currentType == VehicleType.CraneTower)
        {
            ChangeDriveRegime(PlayerState.Drive);
        }
        else
        {
            ChangeDriveRegime(PlayerState.NonDrive);
        }
        
    }

    public void ChangeDriveRegime(PlayerState state)
    {
        // The state changes even when the audio child is missing and the method returns early.
        driveRegime = state;

        Transform audio = FindRCCAudio();

        if (audio == null)
            return;   

        if (driveRegime == PlayerState.Drive)
        {
            audio.gameObject.SetActive(true);
        }
        else
        {
            audio.gameObject.SetActive(false);
        }
    }

    private Transform FindRCCAudio()
    {
        return player.transform.FindChild("All Audio Sources");
    }

    public void Audio(bool enable)
    {
        Transform audio = FindRCCAudio();

        if (audio == null)
            return;

        audio.gameObject.SetActive(enable);
    }

    public void StopPlayer(float time)
    {
        StartCoroutine(Stop(time));
    }

    /// <summary>
    /// Zeroes the velocity every 0.02 s until time runs out, so one second means about 50 resets;
    /// WaitForSeconds follows scaled time.
    /// </summary>
    IEnumerator Stop(float time)
    {
        float duration = 0.02f;

        float timerTime = time;

        Rigidbody rigid = player.GetComponent<Rigidbody>();

        if (rigid != null)
        {
            while (timerTime > 0.0f)
            {
                timerTime -= duration;

                rigid.velocity = Vector3.zero;

                yield return new WaitForSeconds(duration);
            }

        }
    }

    public float CalculateVelocity()
    {
        Rigidbody rigid = player.GetComponent<Rigidbody>();

        if (rigid != null)
        {
            return rigid.velocity.magnitude;
        }
        else
        {
            return 0.0f;
        }
    }

}
