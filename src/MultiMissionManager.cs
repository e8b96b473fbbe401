/*
 * Runs a level's mission loop. LoadCurrentMission must come first to find the location and mission
 * for the saved level. SetMission then prepares each step, placing the player, buildings and base
 * vehicles on the first one. Actions reach ChangeMissionProgress through OnActionDone, and a
 * reached goal switches step objects back and starts the next task or completes the mission. The
 * static NMultiMission.currentMission is shared with the location, whose properties read it.
 */
using System.Collections;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class MultiMissionManager : MonoBehaviour {

    private static MultiMissionManager _instance;

    // центр на старте/финише
    public Transform FinishCircle;
    public SpecialCargo specialCargo;
    // Текущая локация
    public NMultiMission currentLocation;
    public NMultiMission[] listLocation;

    [SerializeField] private TaskController taskController;
    /// <summary>
    /// The lookup is lazy: any access while the cache is null searches the scene, and it returns
    /// null when no manager exists.
    /// </summary>
    public static MultiMissionManager instance {
        get {
            if (_instance == null)
                _instance = FindObjectOfType<MultiMissionManager>();
            return _instance;
        }
    }
    public int currentMission { get; private set; }
    public NewMissionManager.MissionType currentMissionType { get; private set; }
    public int currentProgress { get; private set; }

    public Text MissionProgress;
    int missionIndex;
    int maxProgress;
    int curProggess;
    NMultiMission.NMission thisMission;
    SMission thisSpecialMission;
    /// <summary>
    /// Maps the stored level, which counts from 0, onto a location by subtracting each location's
    /// mission count until the remainder fits. With locations of 5 and 4 missions, level 6 becomes
    /// NMissions[1] of the second location and level 4 becomes NMissions[4] of the first. A level
    /// beyond all locations leaves currentLocation and thisMission unchanged.
    /// </summary>
    public void LoadCurrentMission () {
        missionIndex = 0;
        currentMission = Managers.Data.currentLevel;

        if (Debug.isDebugBuild && currentMission < 0) {
            Debug.Log ("Current mission was not set");
            return;
        }
        var missionToFind = currentMission + 1;
        for (int i = 0; i < listLocation.Length; i++) {
            if (missionToFind > listLocation[i].NMissions.Length) {
                missionToFind -= listLocation[i].NMissions.Length;
            } else {
                currentLocation = listLocation[i];
                thisMission = currentLocation.NMissions[missionToFind - 1];
                if (thisMission.specialMission.mission != null && thisMission.specialMission.mission.tasks.Length > 0)
                    thisSpecialMission = thisMission.specialMission.mission.tasks[0];
                // Publishes the mission to the static field that NMultiMission reads. thisMission
                // is a struct copy, but its arrays and special-mission object are shared
                // references.
                NMultiMission.currentMission = thisMission;

                break;
            }
        }
    }
    /// <summary>
    /// SpecialMission runs first because it stores the special mission's startPosition, which
    /// positionStart prefers when ActivatePlayer places the vehicle.
    /// </summary>
    public void SetMission () {
        currentLocation.SpecialMission (missionIndex);
        if (thisMission.specialMission != null && thisMission.specialMission.mission != null && thisMission.specialMission.mission.tasks.Length > 0)
            thisSpecialMission = thisMission.specialMission.mission.tasks[missionIndex];
        // Only the first step does full setup. Later steps keep the vehicle, GUI, buildings and
        // base vehicles, and only reset progress, the finish circle and step objects.
        if (missionIndex == 0) {
            if (Debug.isDebugBuild) {
                Managers.Game.guiController.ShowCurrentLevel (currentMission);
            }

            currentMissionType = thisMission.missionType;

            ActivatePlayer ();
            Managers.Game.guiController.Initialize ();
            Managers.Game.guiController.SetMissionText ();
            Managers.Game.guiController.SwitchRegime (0); // Выбор режима
            currentLocation.SetBuildings ();
            currentLocation.SetBaseVehicles ();
        }
        currentProgress = 0;

        if (currentLocation.positionFinish)
            SetFinishCircle (currentLocation.positionFinish.position);
        // Активация объектов новой миссии
        ActivateMissionObjects ();
    }
    /// <summary>
    /// Types with an empty case activate no vehicle, but the current player object is still moved
    /// to the start and the cameras are re-initialised after the move.
    /// </summary>
    public void ActivatePlayer () {
        switch (currentMissionType) {
            case NewMissionManager.MissionType.Truck:
                Managers.Player.Activate (VehicleType.Truck);
                break;
            case NewMissionManager.MissionType.Excavator:
                break;
            case NewMissionManager.MissionType.ConcreteMixer:
                break;
            case NewMissionManager.MissionType.CraneAuto:
                Managers.Player.Activate (VehicleType.CraneAuto);
                break;
            case NewMissionManager.MissionType.PileDriver:
                break;
            case NewMissionManager.MissionType.ConcretePump:
                break;
            case NewMissionManager.MissionType.CraneTower:
                Managers.Player.Activate (VehicleType.CraneTower);
                break;
            case NewMissionManager.MissionType.TruckAndTrailer:
                Managers.Player.Activate (VehicleType.TruckAndTrailer);
                break;

            default:
                break;
        }
        Managers.Player.player.transform.position = currentLocation.positionStart.position;
        Managers.Player.player.transform.rotation = currentLocation.positionStart.rotation;
        Managers.Game.mainCamera.GetComponent<RCCCarCamera> ().Init ();
        Managers.Game.mainCamera.GetComponent<RCCCameraOrbit> ().Init ();
        Managers.Game.mainCamera.GetComponent<RCCCamManager> ().Init ();
    }

    /// <summary>
    /// Pauses before showing the panel. Unlocking needs currentLevel + 1 to equal maxLevel and
    /// maxLevel to be below the mission count of all locations. For example, level 3 with maxLevel 4
    /// and locations of 3 and 3 missions raises it, while level 2 does not. The reward is paid.
    /// </summary>
    public void CompleteMission () {
        Managers.PauseManager.Pause ();
        Managers.Audio.StopAllMusic ();
        Managers.Audio.PLayWinMusic ();
        Managers.Game.guiController.ShowWinPanel ();

        // Изменение открытых миссий, перезапись максимальной
        if (Managers.Data.currentLevel + 1 == Managers.Data.maxLevel &&
            Managers.Data.maxLevel < listLocation.Sum (location => location.NMissions.Length))
            Managers.Data.IncreaseMaxLevel (); // Изменение макс уровня
        Managers.Data.cash += Managers.Data.curReward;
        Managers.Data.Save ();

        // Пример показа рекламы после победы
        Managers.Game.ShowAdvertisement();
    }

    public void LoseMission () {
        Managers.Audio.StopAllMusic ();
        Managers.Audio.PlayFailMusic ();
        Managers.PauseManager.Pause ();
        Managers.Game.guiController.ShowLosePanel ();

        // Пример показа рекламы после поражения
        Managers.Game.ShowAdvertisement ();
    }

    public void MoveNextLevel () {
        if (currentMission < Managers.Data.maxLevel) {
            Managers.Data.IncreaseCurrentLevel (); // Увеличение текущего уровня
        } else {
            Managers.Data.ResetCurrentLevel (); // Сброс текущего уровня на первый
        }

    }

    /// <summary>
    /// Adds amount to the step's progress and refreshes the label. With a special mission,
    /// taskCount is the number of its tasks, and the label shows the task number when the task's
    /// progressToFinish reaches taskCount, otherwise raw progress. Without one, the mission is a
    /// single step, so taskCount is 1 and the label shows missionIndex + 1.
    /// </summary>
    public void ChangeMissionProgress (int amount) {
        currentProgress += amount;
        int taskCount = thisMission.progressToFinish;
        if (NMultiMission.currentMission.specialMission.mission != null && thisSpecialMission != null) {
            taskCount = thisMission.specialMission.mission.tasks.Length;
            curProggess = thisSpecialMission.progressToFinish >= taskCount ? missionIndex + 1 : currentProgress;
            if(Debug.isDebugBuild)
                Debug.Log ("Current Mission: " + (missionIndex + 1) + "/" + taskCount + "\n" + "Progress: " + currentProgress + "/" + thisSpecialMission.progressToFinish);
        } else {
            taskCount = 1;
            curProggess = thisMission.progressToFinish >= taskCount ? missionIndex + 1 : currentProgress;
            if (Debug.isDebugBuild)
                Debug.Log ("Current Mission: " + (missionIndex + 1) + "/" + taskCount + "\n" + "Progress: " + currentProgress + "/" + thisMission.progressToFinish);
        }
        MissionProgress.text = ("Progress: " + curProggess + "/" + thisMission.progressToFinish);
        // A step ends only when progress equals thisMission.progressToFinish exactly. With 3 tasks
        // and progressToFinish 2, two actions end task 0 and task 1 is prepared. After task 2
        // (index taskCount - 1), the mission completes.
        if (currentProgress == thisMission.progressToFinish) {
            DeactivateMissionObjects ();
            if (missionIndex == taskCount - 1) {
                CompleteMission ();
            } else {
                missionIndex++;
                thisSpecialMission = thisMission.specialMission.mission.tasks[missionIndex];
                SetMission ();
            }

        }
    }
    /// <summary>
    /// With a special mission, only actions whose key matches the current task count, or any action
    /// when no task is set. Without one, every action counts.
    /// </summary>
    public void OnActionDone (string key, int value) {
        if (thisMission.specialMission.mission != null) {
            if (thisSpecialMission == null || thisSpecialMission.key == key) {
                ChangeMissionProgress (value);
            }
        } else
            ChangeMissionProgress (value);
    }

    public void ActivateMissionObjects () {
        ActivateMissionObjects (thisMission.objectsToActivate, thisMission.objectsToDeactivate);
        if (thisMission.specialMission.mission != null && thisSpecialMission != null)
            ActivateMissionObjects (thisSpecialMission.objectsToActivate.ToArray (), thisSpecialMission.objectsToDeactivateStart.ToArray ());
    }
    public void DeactivateMissionObjects () {
        DeactivateMissionObjects (thisMission.objectsToActivate, thisMission.objectsToDeactivate);
        if (thisMission.specialMission.mission != null && thisSpecialMission != null)
            DeactivateMissionObjects (thisSpecialMission.objectsToDeactivate.ToArray (), thisSpecialMission.objectsToActivateFinish.ToArray ());
    }
    /// <summary>
    /// Enables the first list and disables the second. For special missions, maxProgress is the
    /// mission's progressToFinish when the task's progressToFinish reaches the task count, and the
    /// task count otherwise. For example, 3 tasks needing 1 each gives "Progress: 0 /3".
    /// </summary>
    public void ActivateMissionObjects (GameObject[] objectsToActivate, GameObject[] objectsToDeactivateStart) {
        int tasks = thisMission.specialMission.mission ? thisMission.specialMission.mission.tasks.Length : thisMission.progressToFinish;
        int count = objectsToActivate.Length;
        if (count > 0) {
            for (int i = 0; i < count; i++) {
                if (objectsToActivate[i] != null)
                    objectsToActivate[i].SetActive (true);
            }
        }
        if (thisMission.specialMission.mission && thisSpecialMission != null) {
            maxProgress = thisSpecialMission.progressToFinish >= tasks ? thisMission.progressToFinish : tasks;
            MissionProgress.text = ("Progress: 0 /" + maxProgress);
        }
        count = objectsToDeactivateStart.Length;
        if (count > 0) {
            for (int i = 0; i < count; i++) {
                if (objectsToDeactivateStart[i] != null)
                    objectsToDeactivateStart[i].SetActive (false);
            }
        }
    }

    /// <summary>
    /// Reverses ActivateMissionObjects: the first list is disabled and the second enabled. The
    /// mission-wide call passes objectsToActivate and objectsToDeactivate, so each is switched back
    /// the other way.
    /// </summary>
    public void DeactivateMissionObjects (GameObject[] objectsToDeactivate,
        GameObject[] objectsToActivateFinish) {
        int count = objectsToDeactivate.Length;
        if (count > 0) {
            for (int i = 0; i < count; i++) {
                if (objectsToDeactivate[i] != null)
                    objectsToDeactivate[i].SetActive (false);
            }
        }
        count = objectsToActivateFinish.Length;
        if (count > 0) {
            for (int i = 0; i < count; i++) {
                if (objectsToActivateFinish[i] != null)
                    objectsToActivateFinish[i].SetActive (true);
            }
        }
    }
    // Вызывается при проигрыше из-за перегруза
    public void CagroCrashed ()
    {
        // The coroutine is started by name, so renaming CrashAndLose breaks this call without a
        // compile error.
        StartCoroutine ("CrashAndLose");
    }

    /// <summary>
    /// Counts unscaled time so the one-second crash display still ends when Time.timeScale is zero,
    /// then hands over to LoseMission.
    /// </summary>
    IEnumerator CrashAndLose () {
        Managers.Game.guiController.SetCrash (true);

        float waitingTime = 0f;
        while (waitingTime < 1f) {
            waitingTime += Time.unscaledDeltaTime;
            yield return null;
        }

        Managers.Game.guiController.SetCrash (false);
        LoseMission ();
    }

    public void SetFinishCircle(Vector3 _pos,bool enable=true) {
        if (FinishCircle) {
            FinishCircle.gameObject.SetActive (enable);
            FinishCircle.position = _pos;
        }
    }

}
