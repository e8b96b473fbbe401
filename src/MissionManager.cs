/*
 * Drives the legacy mission flow for a level. The saved level index picks a MultiMission, and its
 * Mission entries are played one after another. LoadCurrentMission chooses the entry. SetMission
 * switches vehicle, camera and GUI when the vehicle type changes, then starts the entry.
 * ACTION_DONE broadcasts whose key matches the entry feed ChangeMissionProgress. Reaching an
 * entry's progressToFinish finishes its objects and either starts the next entry or calls
 * CompleteMission. With useNewMissionManager set, Initialize hands control to NewMissionManager
 * instead and never subscribes.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class MissionManager : MonoBehaviour, IManager
{
    /// <summary>
    /// Looks the manager up in the scene on first use and caches it in _instance; it returns null
    /// while no MissionManager exists.
    /// </summary>
    public static MissionManager Instance
    {
        get { 
            if (_instance == null)
            {
                _instance = FindObjectOfType<MissionManager>();
            }
            return _instance;
        }
    }
    private static MissionManager _instance;

    public bool useNewMissionManager;

    public Text MissionProgress;
    /// <summary>
    /// Denominator of the progress label, set per entry in ActivateMissionObjects and read in
    /// ChangeMissionProgress.
    /// </summary>
    private int maxProgress;
    private int curProggess;

    [SerializeField] private TaskController taskController;
    [SerializeField] private MultiMission[] missions;
    [HideInInspector] public MultiMission thisMultiMission;
    [HideInInspector] public Mission thisMission;

    public enum MissionType { Excavator, Truck, CraneAuto, ConcreteMixer, TruckTrailer, PileDriver, CraneTower, ConcretePump, TruckAndTrailer, Dozer, OilTruck, TruckBig, ExcavatorQuarry, KruppDiggingMachine, DozerBig, Transporter, MixPumpTrack, Belaz }
    /// <summary>
    /// Vehicle type of the current MultiMission's first entry. It starts as ConcreteMixer while
    /// currentMissionType starts as Excavator, the enum's default, so no type can match both and
    /// the first SetMission always runs the full setup.
    /// </summary>
    private MissionType firstType = MissionType.ConcreteMixer;
    public int currentMission { get; private set; }
    public MissionType currentMissionType { get; private set; }
    public int currentProgress { get; private set; }

    /// <summary>
    /// Index of the active entry in thisMultiMission.multiMission; it is reset to 0 on load and
    /// advanced only by ChangeMissionProgress.
    /// </summary>
    private int missionIndex;
    private BonusMissionController bonusMission;

    private void OnDestroy()
    {
        Unsubscribe();
    }

    public void Initialize()
    {
        if (useNewMissionManager)
        {
            currentMission = Managers.Data.currentLevel;
            GetComponent<BonusMissionController>().ActiveBonusMission();
            GetComponent<NewMissionManager>().Initialize();
            return;
        }
        // Order matters: LoadCurrentMission sets thisMission, which SetMission reads straight
        // away.
        Subscribe();
        LoadCurrentMission();
        SetMission();
    }

    private void Subscribe()
    {
        Messenger<string, int>.AddListener("ACTION_DONE", OnActionDone);
    }

    private void Unsubscribe()
    {
        Messenger<string, int>.RemoveListener("ACTION_DONE", OnActionDone);
    }

    private void LoadCurrentMission()
    {
        missionIndex = 0;

        currentMission = Managers.Data.currentLevel;
        // Only debug builds stop here on a negative level, and they stop before missions is
        // indexed, so no bonus mission or advertisement follows.
        if (Debug.isDebugBuild && currentMission < 0)
        {
            Debug.Log("Current mission was not set");
            return;
        }

        // The level number indexes missions directly, so level 0 plays missions[0].
        thisMultiMission = missions[currentMission];

        // These optional components on the chosen MultiMission run once per load, and only when
        // present.
        if (thisMultiMission.GetComponent<DeactivateDestroy>())
        {
            thisMultiMission.GetComponent<DeactivateDestroy>().Deactive();
        }
        
        if (thisMultiMission.GetComponent<AddLighting>())
        {
            thisMultiMission.GetComponent<AddLighting>().AddLight();
        }

        thisMission = thisMultiMission.multiMission[missionIndex];
        bonusMission = GetComponent<BonusMissionController>();
        bonusMission.ActiveBonusMission();
        Managers.Game.ShowAdvertisement();
    }

    private void SetMission()
    {
        // Full setup runs only when the entry's type differs from firstType or from the current
        // type. Example with entries Truck, Truck, Excavator: the first sets firstType to Truck,
        // lays out bases and activates the truck. The second matches both and only resets
        // progress. The third differs, so it activates the excavator without touching bases
        // because missionIndex is 2.
        if (firstType != thisMission.missionType || currentMissionType != thisMission.missionType)
        {
            if (missionIndex == 0)
            {
                firstType = thisMission.missionType;
                SetBaseVehicles();
            }
            if (Debug.isDebugBuild)
            {
                Managers.Game.guiController.ShowCurrentLevel(currentMission);
            }
            currentMissionType = thisMission.missionType;
            ActivatePlayer();
            Managers.Game.guiController.Initialize();
            if (missionIndex == 0)
                Managers.Game.guiController.SetMissionText();
            Managers.Game.guiController.SwitchRegime(0);
        }

        // Runs for every entry, same type or not, so progress always restarts at 0 before the
        // navigator and objects are set.
        currentProgress = 0;
        taskController.Navigator(thisMission);
        ActivateMissionObjects();
    }

    /// <summary>
    /// Applies each base's allowed vehicle types and building stage from the MultiMission; an empty
    /// bases array does nothing.
    /// </summary>
    public void SetBaseVehicles()
    {
        for (int base1 = 0; base1 < thisMultiMission.bases.Length; base1++)
        {
            thisMultiMission.bases[base1].basePoint.SetState(thisMultiMission.bases[base1].currentTypes);
            thisMultiMission.bases[base1].building.SetStage(thisMultiMission.bases[base1].stage);
        }
    }

    private void ActivatePlayer()
    {
        // Each case activates the VehicleType of the same name. ConcreteMixer, TruckTrailer and
        // ConcretePump have no case, so for them no Activate call is made.
        switch (currentMissionType)
        {
            case MissionType.Truck:
                Managers.Player.Activate(VehicleType.Truck);
                break;
            case MissionType.Excavator:
                Managers.Player.Activate(VehicleType.Excavator);
                break;
            case MissionType.CraneAuto:
                Managers.Player.Activate(VehicleType.CraneAuto);
                break;
            case MissionType.PileDriver:
                Managers.Player.Activate(VehicleType.PileDriver);
                break;
            case MissionType.CraneTower:
                Managers.Player.Activate(VehicleType.CraneTower);
                break;
            case MissionType.TruckAndTrailer:
                Managers.Player.Activate(VehicleType.TruckAndTrailer);
                break;
            case MissionType.Dozer:
                Managers.Player.Activate(VehicleType.Dozer);
                break;
            case MissionType.OilTruck:
                Managers.Player.Activate(VehicleType.OilTruck);
                break;
            case MissionType.TruckBig:
                Managers.Player.Activate(VehicleType.TruckBig);
                break;
            case MissionType.ExcavatorQuarry:
                Managers.Player.Activate(VehicleType.ExcavatorQuarry);
                break;
            case MissionType.KruppDiggingMachine:
                Managers.Player.Activate(VehicleType.KruppDiggingMachine);
                break;
            case MissionType.DozerBig:
                Managers.Player.Activate(VehicleType.DozerBig);
                break;
            case MissionType.Transporter:
                Managers.Player.Activate(VehicleType.Transporter);
                break;
            case MissionType.MixPumpTrack:
                Managers.Player.Activate(VehicleType.MixPumpTrack);
                break;
            case MissionType.Belaz:
                Managers.Player.Activate(VehicleType.Belaz);
                break;
        }

        // Without a start transform the vehicle keeps the position it already has.
        if(thisMission.positionStart != null)
        {
            Managers.Player.player.transform.position = thisMission.positionStart.position;
            Managers.Player.player.transform.rotation = thisMission.positionStart.rotation;
        }

        // The camera components are initialised only after the vehicle has been chosen and placed.
        Managers.Game.mainCamera.GetComponent<RCCCarCamera>().Init();
        Managers.Game.mainCamera.GetComponent<RCCCameraOrbit>().Init();
        Managers.Game.mainCamera.GetComponent<RCCCamManager>().Init();
    }

    public void CompleteMission()
    {
        // The rate prompt appears only after missions 7, 9 and 11.
        if (currentMission == 7 || currentMission == 9 || currentMission == 11)
        {
            AppAdvisory.VSRATE.RateUsManager.ShowRateUsMessage();
        }

        GetComponent<BonusMissionController>().DeactivateInformer();
        Managers.PauseManager.Pause();
        Managers.Audio.StopAllMusic();
        Managers.Audio.PLayWinMusic();
        Managers.Game.guiController.ShowWinPanel();
        // Unlocks a level only when the finished level is the newest unlocked one and more
        // missions remain. Example: with 10 missions, maxLevel 3 and level 2 finished, 2 + 1 == 3
        // and 3 < 10, so maxLevel rises; replaying level 0 unlocks nothing.
        if (Managers.Data.currentLevel + 1 == Managers.Data.maxLevel && Managers.Data.maxLevel < missions.Length)
        {
           Managers.Data.IncreaseMaxLevel();
        }
        // The reward is added before Save, so cash and any unlock are stored together.
        Managers.Data.cash += Managers.Data.curReward;
        Managers.Data.Save();
        Managers.Game.ShowAdvertisement();

    }

    public void LoseMission()
    {
        Managers.Audio.StopAllMusic();
        Managers.Audio.PlayFailMusic();
        Managers.PauseManager.Pause();
        Managers.Game.guiController.ShowLosePanel();
        Managers.Game.ShowAdvertisement();
    }

    public void MoveNextLevel()
    {
       Debug.Log(Managers.Data.maxLevel);
        // Compares the mission loaded at start, not the live level, with maxLevel; otherwise the
        // current level is reset through Data.
        if (currentMission < Managers.Data.maxLevel)
        {
            Managers.Data.IncreaseCurrentLevel();
        }
        else
        {
           Managers.Data.ResetCurrentLevel();
        }
    }

    /// <summary>
    /// Lets the inspector context menu add one progress step to the active entry.
    /// </summary>
    [ContextMenu("CompliteCurrentMission")]
    public void CompliteCurrentMission()
    {
        ChangeMissionProgress(1);
    }

    public void ChangeMissionProgress(int amount)
    {
        currentProgress += amount;

        if (Debug.isDebugBuild)
        {
            Debug.Log("Current Mission: " + (missionIndex + 1) + "/" + thisMultiMission.multiMission.Length + "\nProgress: " + currentProgress + "/" + thisMission.progressToFinish);
        }

        // The label counts raw progress when an entry needs at least as many steps as there are
        // entries; otherwise it counts entries. Example: with 3 entries and progressToFinish 5, it
        // shows 2/5 after two steps. With progressToFinish 1, it shows 1/3 on the first entry.
        curProggess = thisMission.progressToFinish >= thisMultiMission.multiMission.Length ? currentProgress : missionIndex + 1;
        if (MissionProgress)
            MissionProgress.text = "Progress: " + curProggess + "/" + maxProgress;

        // Completion needs an exact match, so progress must land on progressToFinish rather than
        // pass it. Finishing objects run before the next entry starts, so that entry's own
        // activations apply last.
        if (currentProgress == thisMission.progressToFinish)
        {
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

    /// <summary>
    /// Handler for ACTION_DONE; broadcasts with any key other than the active entry's are ignored.
    /// </summary>
    public void OnActionDone(string key, int value)
    {
        if (thisMission.key == key)
        {
            ChangeMissionProgress(value);
        }
    }

    private void ActivateMissionObjects()
    {
        // Null slots in the object arrays are skipped.
        int j = thisMission.objectsToActivate.Length;
        if (j > 0)
        {
            for (int i = 0; i < j; i++)
            {
                if (thisMission.objectsToActivate[i] != null)
                {
                    thisMission.objectsToActivate[i].SetActive(true);
                }
            }
        }
        // Uses the same comparison as ChangeMissionProgress, so the label's numerator and
        // denominator measure the same thing.
        maxProgress = thisMission.progressToFinish >= thisMultiMission.multiMission.Length ? thisMission.progressToFinish : thisMultiMission.multiMission.Length;
        if(MissionProgress != null)        
            MissionProgress.text = "Progress: 0 /" + maxProgress;

        j = thisMission.objectsToDeactivateStart.Length;
        if (j > 0)
        {
            for (int i = 0; i < j; i++)
            {
                if (thisMission.objectsToDeactivateStart[i] != null)
                {
                    thisMission.objectsToDeactivateStart[i].SetActive(false);
                }
            }
        }
    }

    /// <summary>
    /// Runs when an entry completes: it hides objectsToDeactivate first, then shows
    /// objectsToActivateFinish.
    /// </summary>
    private void DeactivateMissionObjects()
    {
        int j = thisMission.objectsToDeactivate.Length;
        if (j > 0)
        {
            for (int i = 0; i < j; i++)
            {
                if (thisMission.objectsToDeactivate[i] != null)
                {
                    thisMission.objectsToDeactivate[i].SetActive(false);
                }
            }
        }
        j = thisMission.objectsToActivateFinish.Length;
        if (j > 0)
        {
            for (int i = 0; i < j; i++)
            {
                if (thisMission.objectsToActivateFinish[i] != null)
                {
                    thisMission.objectsToActivateFinish[i].SetActive(true);
                }
            }
        }
    }

    public void CagroCrashed()
    {
        // Started by name, which also lets the coroutine be stopped by name.
        StartCoroutine("CrashAndLose");
    }

    /// <summary>
    /// Shows the crash state for one second, then fails the mission.
    /// </summary>
    private IEnumerator CrashAndLose()
    {
        Managers.Game.guiController.SetCrash(true);
        float waitingTime = 0.0f;
        // Counts unscaled time so the wait still ends when Time.timeScale is zero.
        while (waitingTime < 1.0f)
        {
            waitingTime += Time.unscaledDeltaTime;
            yield return null;
        }
        Managers.Game.guiController.SetCrash(false);
        Managers.Missions.LoseMission();

    }
}
