/*
 * Plays a sequence of camera shots when enabled. For each CameraSetup, the RCC car camera is aimed
 * at its target with its height settings; its explosion objects are activated after
 * timeBeforeExplosion seconds, and the next shot starts timeAfterExplosion seconds later. After
 * the last shot it reports the missionKey action to MissionManager.
 */
using UnityEngine;
using System.Collections;

public class SetCamera : MonoBehaviour
{
    [System.Serializable]
    public class CameraSetup
    {
        public Transform target;
        public GameObject[] explosions;
        public float timeBeforeExplosion = 3;
        public float timeAfterExplosion = 8;
        public float hightOffset = 2;
        public float height = 40;  
    }

    public CameraSetup[] pointsToLook;
    int currentCamera = 0;
    Camera MainCamera;
    RCCCarCamera rccCarCamera;
    public bool inMultiMission;
    public string missionKey = "Explosion";

    void Start()
    {

    }

    void Init()
    {
        MultiMission mMission = GetComponent<MultiMission>();

        // && binds tighter than ||, so this means either this object's MultiMission is the current
        // one, or the component is not in a multi-mission.
        if (inMultiMission && mMission == Managers.Missions.thisMultiMission || !inMultiMission)
        {
            MainCamera = Camera.main;

            // Turns off the orbit camera and turns on the car camera, so the view follows the shot
            // targets.
            MainCamera.GetComponent<RCCCameraOrbit>().enabled = false;

            rccCarCamera = MainCamera.GetComponent<RCCCarCamera>();

            if (rccCarCamera == null)
            {
                Debug.LogError ("RCCCarCamera not set!!!");
                return;
            }

            rccCarCamera.enabled = true;

            SetupCamera();
        }
    }

    void OnEnable()
    {
        Debug.Log("Start Explosions Action");
        // Re-enabling restarts the sequence from the first shot.
        currentCamera = 0;
        Init();
    }

    void SetupCamera()
    {
        Debug.Log("Explosion " + currentCamera);

        // A missing target logs an error and ends the chain, so the mission action is never
        // reported.
        if (pointsToLook[currentCamera].target == null)
        {
            Debug.LogError ("Camera target not set!!!");
            return;
        }

        rccCarCamera.playerCar = pointsToLook[currentCamera].target;
        rccCarCamera.heightOffset = pointsToLook[currentCamera].hightOffset;
        rccCarCamera.height = pointsToLook[currentCamera].height;

        // Each shot chains two coroutines; with the defaults of 3 and 8, the explosions fire at 3
        // seconds and the next shot starts at 11.
        StartCoroutine(cr_timeBeforeExplosion(pointsToLook[currentCamera].timeBeforeExplosion, pointsToLook[currentCamera]));
    }

    IEnumerator cr_timeBeforeExplosion(float delay, CameraSetup camSetup)
    {
        yield return new WaitForSeconds(delay);

        if (camSetup.explosions.Length > 0)
        {
            foreach (GameObject explosion in camSetup.explosions)
            {
                explosion.SetActive(true);
            }
        }

        StartCoroutine(cr_timeAfterExplosion(camSetup.timeAfterExplosion, camSetup));
    }

    IEnumerator cr_timeAfterExplosion(float delay, CameraSetup camSetup)
    {
        yield return new WaitForSeconds(delay);
        currentCamera++;

        if (currentCamera < pointsToLook.Length)
        {
            SetupCamera();
        }
        else
        {
            MissionManager.Instance.OnActionDone(missionKey, 1);
        }
    }
}
