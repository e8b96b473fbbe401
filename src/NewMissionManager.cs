/*
 * Runs a level as an ordered chain of mission steps taken from the MultiMission chosen by the
 * current level number. Initialize subscribes to ACTION_DONE, loads the level and sets up its
 * first step. Each event whose key matches the step adds to the step's progress; reaching the
 * target exactly runs the step's finish objects, then either sets up the next step or wins the
 * level. Lose, next-level and crash handling use the shared Managers services. When
 * useNewMissionManager is set, every public and message path is passed to
 * MultiMissionManager.instance instead.
 */
using PathologicalGames;
using GameConstants;
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Collections;
using Object = UnityEngine.Object;
using UnityEngine.UI;

public class NewMissionManager : MonoBehaviour, IManager
{
    public enum MissionType
    {
        Excavator,
        Truck,
        CraneAuto,
        ConcreteMixer,
        TruckTrailer,
        PileDriver,
        CraneTower,
        ConcretePump,
        TruckAndTrailer,
        FuelTanker

    }

    /// <summary>
    /// The stored level, which counts from 0; level 0 uses missions[0].
    /// </summary>
    public int currentMission { get; private set; }
    public MissionType currentMissionType { get; private set; }
    /// <summary>
    /// Running total of ACTION_DONE values for the current step; SetMission resets it to 0.
    /// </summary>
    public int currentProgress { get; private set; }

    public bool useNewMissionManager;

    [SerializeField]
    private TaskController taskController;    
    [SerializeField]
    private MultiMission[] missions;
    /// <summary>
    /// Position of the current step in thisMultiMission.multiMission; 0 also marks the point where
    /// level-wide setup runs.
    /// </summary>
    private int missionIndex;

    private MultiMission thisMultiMission;
    private Mission thisMission;
    public Text MissionProgress;
    /// <summary>
    /// Denominator of the progress display.
    /// </summary>
    private int maxProgress;
    /// <summary>
    /// Numerator shown after each progress change.
    /// </summary>
    private int curProggess;
    

    /// <summary>
    /// Pairs with Subscribe in Initialize, so the listener is removed with the object.
    /// </summary>
    void OnDestroy()
    {
        Unsubscribe();
    }

    /// <summary>
    /// The order matters: LoadCurrentMission sets thisMultiMission and thisMission, which
    /// SetMission reads.
    /// </summary>
    public void Initialize()
	{
        Subscribe();
        LoadCurrentMission();
        SetMission();
    }

    #region messages
    private void Subscribe()
    {
        Messenger<string, int>.AddListener("ACTION_DONE", OnActionDone);
    }

    private void Unsubscribe()
    {
        Messenger<string, int>.RemoveListener("ACTION_DONE", OnActionDone);
    }
    #endregion

    private void LoadCurrentMission()
    {
        missionIndex = 0;
        currentMission = Managers.Data.currentLevel;
        
        if(useNewMissionManager)
        {
            MultiMissionManager.instance.LoadCurrentMission();
        }
        else
        {
            if (Debug.isDebugBuild)
            {
                if (currentMission < 0)
                {
                    Debug.Log("Current mission was not set");
                    return;
                }
            }

            thisMultiMission = missions[currentMission];
            thisMission = thisMultiMission.multiMission[missionIndex];
        }
    }

    private void SetMission()
    {
        if(useNewMissionManager)
        {
            MultiMissionManager.instance.SetMission();
        }
        else
        {
            // The player, GUI and base vehicles are set up only for the first step; later steps
            // just reset progress, navigation and scene objects.
            if (missionIndex == 0)
            {
                if (Debug.isDebugBuild)
                {
                    Managers.Game.guiController.ShowCurrentLevel(currentMission);
                }

                // The stored missionType is cast by number, so its values must follow the order of
                // MissionType.
                currentMissionType = (MissionType)thisMission.missionType;
                ActivatePlayer();
                Managers.Game.guiController.Initialize();
                Managers.Game.guiController.SetMissionText();
                Managers.Game.guiController.SwitchRegime(0);
                SetBaseVehicles();
            }

            currentProgress = 0;
            taskController.Navigator(thisMission);
            ActivateMissionObjects();
        }
    }

    public void SetBaseVehicles()
    {
        Debug.Log(thisMultiMission.bases.Length);
        // Each base shows the static vehicles allowed by its flags and sets its building's stage.
        for (int i = 0; i < thisMultiMission.bases.Length; i++)
        {
            thisMultiMission.bases[i].basePoint.SetState(thisMultiMission.bases[i].currentTypes);
            thisMultiMission.bases[i].building.SetStage(thisMultiMission.bases[i].stage);
        }
    }

    private void ActivatePlayer()
    {
        if(useNewMissionManager)
        {
            MultiMissionManager.instance.ActivatePlayer();
        }
        else
        {
            // Only Truck, TruckAndTrailer, CraneAuto and CraneTower switch the player's vehicle;
            // every other type keeps the current one.
            switch (currentMissionType)
            {
                case MissionType.Excavator:
                    break;
                case MissionType.Truck:
                    Managers.Player.Activate(VehicleType.Truck);
                    break;
                case MissionType.TruckAndTrailer:
                    Managers.Player.Activate(VehicleType.TruckAndTrailer);
                    break;
                case MissionType.CraneAuto:
                    Managers.Player.Activate(VehicleType.CraneAuto);
                    break;
                case MissionType.ConcreteMixer:
                    break;
                case MissionType.PileDriver:
                    break;
                case MissionType.ConcretePump:
                    break;
                case MissionType.CraneTower:
                    Managers.Player.Activate(VehicleType.CraneTower);
                    break;

            }
            //Move cagro to correct position

            Managers.Player.player.transform.position = thisMission.positionStart.position;
            Managers.Player.player.transform.rotation = thisMission.positionStart.rotation;
            Managers.Game.mainCamera.GetComponent<RCCCarCamera>().Init();
            Managers.Game.mainCamera.GetComponent<RCCCameraOrbit>().Init();
            Managers.Game.mainCamera.GetComponent<RCCCamManager>().Init();
        }
    }

    public void CompleteMission()
    {
        if(useNewMissionManager)
        {
            MultiMissionManager.instance.CompleteMission();
        }
        else
        {
            Managers.PauseManager.Pause();
            Managers.Audio.StopAllMusic();
            Managers.Audio.PLayWinMusic();
            Managers.Game.guiController.ShowWinPanel();
            // Example with 10 levels: currentLevel 2 and maxLevel 3 raise the maximum, while
            // currentLevel 3 with maxLevel 3 does not. No increase happens once maxLevel reaches
            // missions.Length.
            if (Managers.Data.currentLevel + 1 == Managers.Data.maxLevel && Managers.Data.maxLevel < missions.Length)
            {
                Managers.Data.IncreaseMaxLevel();
            }
            Managers.Data.cash += Managers.Data.curReward;
            Managers.Data.Save();
            Managers.Game.ShowAdvertisement();
        }
    }

    public void LoseMission()
    {
        if(useNewMissionManager)
        {
            MultiMissionManager.instance.LoseMission();
        }
        else
        {
            Managers.Audio.StopAllMusic();
            Managers.Audio.PlayFailMusic();
            Managers.PauseManager.Pause();
            Managers.Game.guiController.ShowLosePanel();
            Managers.Game.ShowAdvertisement();
        }
    }

    public void MoveNextLevel()
    {
        if (useNewMissionManager)
        {
            MultiMissionManager.instance.MoveNextLevel();
        }
        else
        {
            // Below maxLevel the level advances; otherwise it is reset through ResetCurrentLevel.
            if (currentMission < Managers.Data.maxLevel)
            {
                Managers.Data.IncreaseCurrentLevel();
            }
            else
            {
                Managers.Data.ResetCurrentLevel();
            }
        }
    }

    public void ChangeMissionProgress(int amount)
    {
        if(useNewMissionManager)
        {
            MultiMissionManager.instance.ChangeMissionProgress(amount);
        }
        else
        {
            currentProgress += amount;
            if (Debug.isDebugBuild)
            {
                Debug.Log("Current Mission: " + (missionIndex + 1).ToString() + "/" + thisMultiMission.multiMission.Length.ToString() + "\nProgress: " + currentProgress.ToString() + "/" + thisMission.progressToFinish.ToString());
            }

            // When a step's target is smaller than the number of steps, the display shows the step
            // number and not the running total. Example: target 5 with 3 steps and 2 points shows
            // "Progress: 2/5".
            curProggess = (thisMission.progressToFinish < thisMultiMission.multiMission.Length) ? (missionIndex + 1) : currentProgress;

            MissionProgress.text = "Progress: " + curProggess + "/" + maxProgress.ToString();
            // Only an exact match ends the step; a total that jumps past the target never does.
            if (currentProgress == thisMission.progressToFinish)
            {
                // Finish objects are applied before the next step activates its own objects.
                DeactivateMissionObjects();
                if (missionIndex == thisMultiMission.multiMission.Length - 1)
                {
                    CompleteMission();
                }
                else
                {
                    missionIndex++;
                    thisMission = thisMultiMission.multiMission[missionIndex];
                    SetMission();
                }
            }
        }
    }

    private void OnActionDone(string key, int value)
    {
        if(useNewMissionManager)
        {
            MultiMissionManager.instance.OnActionDone(key, value);
        }
        else
        {
            // Events whose key differs from the current step's key are ignored.
            if (thisMission.key == key)
            {
                ChangeMissionProgress(value);
            }
        }
    }

    private void ActivateMissionObjects()
    {
        if(useNewMissionManager)
        {
            MultiMissionManager.instance.ActivateMissionObjects();
        }
        else
        {
            int count;
            count = thisMission.objectsToActivate.Length;
            if (count > 0)
            {
                for (int i = 0; i < count; i++)
                {
                    // Null entries are skipped.
                    if (thisMission.objectsToActivate[i] != null)
                    {
                        thisMission.objectsToActivate[i].SetActive(true);
                    }
                }
            }

            // Uses the larger of the step's target and the step count. Example: target 5 with 3
            // steps shows "Progress: 0 /5".
            maxProgress = (thisMission.progressToFinish < thisMultiMission.multiMission.Length) ? thisMultiMission.multiMission.Length : thisMission.progressToFinish;
            MissionProgress.text = "Progress: 0 /" + maxProgress.ToString();

            // This runs after activation, so an object listed in both start lists ends inactive.
            count = thisMission.objectsToDeactivateStart.Length;
            if (count > 0)
            {
                for (int i = 0; i < count; i++)
                {
                    if (thisMission.objectsToDeactivateStart[i] != null)
                    {
                        thisMission.objectsToDeactivateStart[i].SetActive(false);
                    }
                }
            }
        }
    }

    private void DeactivateMissionObjects()
    {
        if(useNewMissionManager)
        {
            MultiMissionManager.instance.DeactivateMissionObjects();
        }
        else
        {
            int count;
            count = thisMission.objectsToDeactivate.Length;
            if (count > 0)
            {
                for (int i = 0; i < count; i++)
                {
                    if (thisMission.objectsToDeactivate[i] != null)
                    {
                        thisMission.objectsToDeactivate[i].SetActive(false);
                    }
                }
            }

            // This runs after deactivation, so an object listed in both finish lists ends active.
            count = thisMission.objectsToActivateFinish.Length;
            if (count > 0)
            {
                for (int i = 0; i < count; i++)
                {
                    if (thisMission.objectsToActivateFinish[i] != null)
                    {
                        thisMission.objectsToActivateFinish[i].SetActive(true);
                    }
                }
            }
        }            
    }

    public void CagroCrashed()
    {
        if(useNewMissionManager)
        {
            MultiMissionManager.instance.CagroCrashed();
        }
        else
        {
            // The coroutine is started by name, so this string must match CrashAndLose.
            StartCoroutine("CrashAndLose");
        }
    }

    private IEnumerator CrashAndLose()
    {
        Managers.Game.guiController.SetCrash(true);
        float waitingTime = 0.0f;
        // Time.unscaledDeltaTime keeps advancing when Time.timeScale is 0, so the one-second crash
        // display ends even while time is stopped.
        while(waitingTime < 1.0f)
        {
            waitingTime += Time.unscaledDeltaTime;
            yield return null;
        }
        Managers.Game.guiController.SetCrash(false);
        Managers.Missions.LoseMission();
    }
}
