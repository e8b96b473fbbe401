/*
 * Plays the Game scene through the menu and checks panels, texts, audio, time scale, the car, the
 * camera and stored progress. The constructor re-registers Game so each load builds the example
 * scene plus padding levels. Play enters a level through the Menu scene's MenuManager, as the task
 * window does, and steps a frame after each load. Engine.Run and Engine.Frame advance simulated
 * time, so most timing checks bracket a threshold with one run just short of it and one just past
 * it. The helpers look things up by name, and Click sends the message a UI button would.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CnControls;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class GameSceneTests : GameTest
{
    // The example's Game scene with its start point moved, both steering flags of the car on, and
    // eleven more one-step levels.
    public GameSceneTests()
    {
        // This replaces the Game registration made by the base constructor, which runs first.
        Engine.RegisterScene("Game", BuildLevels);
    }

    static void BuildLevels()
    {
        Scenes.BuildGame();
        Find("StartPoint").transform.position = new Vector3(1f, 0f, -5f);
        var car = Find("Excavator").GetComponent<RCCCarControllerV2>();
        car.useAccelerometerForSteer = car.steeringWheelControl = true;
        var managers = Find("Managers");
        var missions = managers.GetComponent<MissionManager>();
        var text = managers.GetComponent<TextManager>();
        // The mission and text arrays are read with Get and written back with Scenes.Set. They
        // grow together so every added level has a text entry.
        var levels = Get<MultiMission[]>(missions, "missions").ToList();
        var texts = Get<TextList[]>(text, "missionText").ToList();
        var none = new GameObject[0];
        // Pads to 12 levels. Each added level has one step keyed DONE that needs one unit of
        // progress, every object array is set to an empty one, and the level reuses the first
        // level's text.
        while (levels.Count < 12)
        {
            var level = Scenes.Make<MultiMission>("Level " + (levels.Count + 1));
            level.bases = new MultiMission.Bases[0];
            level.multiMission = new[] { new Mission { key = "DONE", progressToFinish = 1, objectsToActivate = none, objectsToDeactivateStart = none, objectsToDeactivate = none, objectsToActivateFinish = none } };
            levels.Add(level);
            texts.Add(texts[0]);
        }
        Scenes.Set(missions, "missions", levels.ToArray());
        Scenes.Set(text, "missionText", texts.ToArray());
    }

    // Starts a level from the menu as the map's task window does, for a reward of 100.
    static void Play(int level, MenuMission.BonusTaskType bonus = MenuMission.BonusTaskType.None, int minutes = 0)
    {
        Engine.LoadScene("Menu");
        Engine.Frame();
        // The level index, bonus kind, bonus minutes and reward of 100 are passed as listed. The
        // extra frame lets the Game scene load.
        UnityEngine.Object.FindObjectOfType<MenuManager>().LoadGame(level, 0, bonus, minutes, 100);
        Engine.Frame();
    }

    static bool Active(string name) { return FindAny(name).activeInHierarchy; }
    static string Text(string name) { return FindAny(name).GetComponent<Text>().text; }
    static Rigidbody Car() { return Find("Excavator").GetComponent<Rigidbody>(); }
    static AudioSource[] Sources() { return Find("AudioSources2D").GetComponentsInChildren<AudioSource>(); }
    static bool Playing(string clip) { return Sources().Any(s => s.isPlaying && s.clip != null && s.clip.name == clip); }
    static void Click<T>(string name) where T : Component { Find(name).GetComponent<T>().SendMessage("Click"); }

    [Fact]
    public void LevelStartsAtTheFirstStep()
    {
        Play(0, MenuMission.BonusTaskType.Time, 1);

        Assert.Equal(new Vector3(1f, 0f, -5f), Car().transform.position);
        Assert.True(Active("DrivePanel"));
        Assert.False(Active("WorkPanel"));
        Assert.Equal("Drive to the first zone", Text("MissionInfoText"));
        Assert.Equal("Progress: 0 /2", Text("MissionProgress"));
        var arrow = Find("WayPointArrow(Clone)").transform.position;
        // The waypoint arrow starts over the first zone, at x 0 and z 20.
        Assert.Equal(new Vector2(0f, 20f), new Vector2(arrow.x, arrow.z));
        Engine.Run(1.9f);
        // GMHZ_Show's counter goes from 0 to 1 between 1.9 and 2.1 seconds after the level starts.
        Assert.Equal(0, GMHZ_Show.ShowCount);
        Engine.Run(0.2f);
        Assert.Equal(1, GMHZ_Show.ShowCount);

        var gui = Managers.Game.guiController;
        gui.ShowNextSlide();
        Assert.Equal("Then drive on to the second", Text("MissionInfoText"));
        Assert.Equal("Time: 1:00", Text("BonusText"));
        // The last slide hides the mission text, and right after it the bonus timer already reads
        // 0:59.
        gui.ShowNextSlide();
        Assert.False(Active("MissionText"));
        Assert.Equal("Time: 0:59", Text("BonusText"));
        NoExceptions();
    }

    [Fact]
    public void DrivingThroughBothZonesWinsTheLevel()
    {
        Play(0);
        // At 10 units a second from z -5, the car passes the first zone at z 20 within 3 seconds
        // and the second at z 40 within 5.
        Car().velocity = new Vector3(0f, 0f, 10f);
        Engine.Run(3f);
        Assert.False(Active("Zone 1"));
        Assert.True(Active("Zone 2"));
        Assert.Equal(40f, Find("WayPointArrow(Clone)").transform.position.z);
        Assert.Equal(1f, Time.timeScale);

        Engine.Run(2f);
        // Winning stops time, swaps the ambience for the win clip, raises MaxLevel to 2 and adds
        // the reward of 100 to Cash. This level does not bring up the rating prompt.
        Assert.Equal(0f, Time.timeScale);
        Assert.True(Active("WinPanel"));
        Assert.True(Playing("Win"));
        Assert.False(Playing("City"));
        Assert.Equal(2, PlayerPrefs.GetInt("MaxLevel"));
        Assert.Equal(100, PlayerPrefs.GetInt("Cash"));
        Assert.Equal(0, AppAdvisory.VSRATE.RateUsManager.ShowCount);
        NoExceptions();
    }

    [Fact]
    public void CargoCrashShowsTheSignThenLoses()
    {
        Play(0);
        Managers.Missions.CagroCrashed();
        Assert.True(Active("CargoCrash"));
        // The crash sign stays for about a second: it is still up at 0.9 and replaced by the lose
        // panel by 1.1.
        Engine.Run(0.9f);
        Assert.True(Active("CargoCrash"));
        Assert.False(Active("LosePanel"));

        Engine.Run(0.2f);
        Assert.False(Active("CargoCrash"));
        Assert.True(Active("LosePanel"));
        Assert.True(Playing("Fail"));
        Assert.Equal(0f, Time.timeScale);
        NoExceptions();
    }

    [Fact]
    public void ButtonsPauseResumeRestartAndLeave()
    {
        Play(0);
        // Pausing stops time and the ambience and hides All Audio Sources, while the button click
        // sound still plays.
        Click<PauseButton>("PauseButton");
        Assert.True(Active("PausePanel"));
        Assert.Equal(0f, Time.timeScale);
        Assert.False(Playing("City"));
        Assert.True(Playing("Button"));
        Assert.False(Active("All Audio Sources"));

        Click<PlayButton>("PlayButton");
        Assert.False(Active("PausePanel"));
        Assert.Equal(1f, Time.timeScale);
        Assert.True(Playing("City"));
        Assert.True(Playing("Button"));
        Assert.True(Active("All Audio Sources"));

        var data = Managers.Data;
        // A restart shows the loading panel and reloads on the next frame, so Managers.Data is a
        // new instance afterwards.
        Click<Restart>("RestartButton");
        Assert.True(Active("LoadingPanel"));
        Assert.True(Playing("Button"));
        Engine.Frame();
        Assert.NotSame(data, Managers.Data);
        Assert.False(Active("LoadingPanel"));

        data = Managers.Data;
        // With only the first level unlocked, next level goes back to level 0, which is named
        // Level 1.
        Click<NextLevelButton>("NextLevelButton");
        Assert.True(Active("LoadingPanel"));
        Engine.Frame();
        Assert.NotSame(data, Managers.Data);
        Assert.Equal("Level 1", Managers.Missions.thisMultiMission.name);

        // The Menu scene loads on the next frame, and the game's Managers object is gone after
        // that.
        Click<MenuButton>("MenuButton");
        Assert.True(Playing("Button"));
        Engine.Frame();
        Assert.NotNull(Find("MenuManager"));
        Assert.Null(Find("Managers"));
        NoExceptions();
    }

    [Fact]
    public void SwitchRegimeTogglesInterfaceBodyAndCamera()
    {
        Play(0);
        var cam = Managers.Game.mainCamera;
        // Each call toggles the regime. Work mode makes the car kinematic and hands the camera
        // from the chase script to the orbit script, aimed at the car. The second call undoes all
        // of it.
        Managers.Game.guiController.SwitchRegime(0);
        Assert.Equal(PlayerManager.PlayerState.NonDrive, Managers.Player.driveRegime);
        Assert.True(Active("WorkPanel"));
        Assert.False(Active("DrivePanel"));
        Assert.True(Car().isKinematic);
        Assert.True(cam.GetComponent<RCCCameraOrbit>().enabled);
        Assert.Same(Car().transform, cam.GetComponent<RCCCameraOrbit>().target);
        Assert.False(cam.GetComponent<RCCCarCamera>().enabled);

        Managers.Game.guiController.SwitchRegime(0);
        Assert.Equal(PlayerManager.PlayerState.Drive, Managers.Player.driveRegime);
        Assert.True(Active("DrivePanel"));
        Assert.False(Active("WorkPanel"));
        Assert.False(Car().isKinematic);
        Assert.False(cam.GetComponent<RCCCameraOrbit>().enabled);
        Assert.True(cam.GetComponent<RCCCarCamera>().enabled);
        NoExceptions();
    }

    [Fact]
    public void MissingTheTimeLimitCutsTheReward()
    {
        Play(0, MenuMission.BonusTaskType.Time, 1);
        Assert.Equal("Time: 1:00", Text("BonusText"));
        Managers.Game.guiController.ShowNextSlide();
        Managers.Game.guiController.ShowNextSlide();
        // Once both slides are shown, the one-minute timer runs. At 59.5 seconds the reward is
        // still 100; past 60 it drops to 75.
        Engine.Run(59.5f);
        Assert.Equal(100, Managers.Data.curReward);

        Engine.Run(3f);
        Assert.Equal("<color=#FF0000FF>You haven't finished in time</color>", Text("BonusText"));
        Assert.Equal(75, Managers.Data.curReward);
        NoExceptions();
    }

    // Two hits fast enough to break a brick cost a quarter each; the one too slow costs nothing.
    [Fact]
    public void CautionBonusCutsTheRewardPerBreakingHit()
    {
        Play(0, MenuMission.BonusTaskType.Caution);
        // The bricks sit 4 apart from z 2 in the car's path. The middle one needs force 50, the
        // other two force 5.
        var forces = new[] { 5f, 50f, 5f };
        for (int i = 0; i < forces.Length; i++)
        {
            var brick = Scenes.Make("Brick" + i);
            brick.transform.position = new Vector3(1f, 0f, 2f + 4f * i);
            brick.AddComponent<BoxCollider>();
            brick.AddComponent<Rigidbody>().isKinematic = true;
            var destroy = brick.AddComponent<gDestroyObj>();
            destroy.breakObjTag = "Player";
            destroy.force = forces[i];
        }
        Engine.Frame();
        Assert.False(Active("BonusInformer"));
        Car().velocity = new Vector3(0f, 0f, 10f);
        Engine.Run(1.4f);

        Assert.Equal(57, Managers.Data.curReward);
        // Brick1 needs more force than the hit delivers and stays kinematic. Brick2 breaks and
        // turns dynamic.
        Assert.True(Find("Brick1").GetComponent<Rigidbody>().isKinematic);
        Assert.False(Find("Brick2").GetComponent<Rigidbody>().isKinematic);
        Assert.Equal("<color=#FF0000FF>You have damaged surrounding objects</color>", Text("BonusText"));
        NoExceptions();
    }

    [Fact]
    public void StoredSteeringTypeSetsTheCarFlags()
    {
        Engine.LoadScene("Game");
        foreach (var (type, accelerometer, wheel) in new[] { ("Accelerometer", true, false), ("Wheel", false, true), ("Arrows", false, false) })
        {
            Managers.Data.SetSteeringType(type);
            Engine.LoadScene("Game");
            var car = Find("Excavator").GetComponent<RCCCarControllerV2>();
            Assert.Equal(accelerometer, car.useAccelerometerForSteer);
            Assert.Equal(wheel, car.steeringWheelControl);
        }
        NoExceptions();
    }

    [Fact]
    public void CamerasFollowConfigTouchPadAndPinch()
    {
        Play(0);
        var cam = Managers.Game.mainCamera.transform;
        // The config is created inactive and filled in first, so its values are already set when
        // it is switched on.
        var config = Scenes.Make<RCCCarCameraConfig>("CameraConfig", null, false);
        config.distance = 8f;
        config.height = 3f;
        config.gameObject.SetActive(true);
        Engine.Frame();
        // Eight behind and three above the car at (1, 0, -5) puts the camera at (1, 3, -13).
        Assert.Equal(new Vector3(1f, 3f, -13f), cam.position);

        Managers.Game.guiController.SwitchRegime(0);
        var orbit = cam.GetComponent<RCCCameraOrbit>();
        try
        {
            Input.mouseButtons[0] = true;
            CnInputManager.SetAxis("HorizontalTouch", 1f);
            // The first frame with the button held starts the drag. The next frame turns the
            // camera 5 degrees for a full horizontal axis.
            Engine.Frame();
            float yaw = cam.eulerAngles.y;
            Engine.Frame();
            Assert.Equal(yaw + 5f, cam.eulerAngles.y, 3);

            // Fingers closing from 300 to 280 pixels move the camera 10 further out, up to 50.
            Input.touches.Add(new Touch { position = Vector2.zero });
            Input.touches.Add(new Touch { position = new Vector2(280f, 0f), deltaPosition = new Vector2(-20f, 0f) });
            Engine.Frame();
            Assert.Equal(20f, orbit.distance);
            Assert.Equal(yaw + 5f, cam.eulerAngles.y, 3);
            // Holding the pinch another 0.1 seconds keeps pushing the camera out until it stops at
            // the cap of 50. That distance is measured from a point 2 above the car.
            Engine.Run(0.1f);
            Assert.Equal(50f, orbit.distance);
            Assert.Equal(50f, Vector3.Distance(cam.position, Car().transform.position + Vector3.up * 2f), 3);
        }
        finally
        {
            // The axis is static input state, so it is cleared even if an assertion fails.
            CnInputManager.SetAxis("HorizontalTouch", 0f);
        }
        NoExceptions();
    }

    [Fact]
    public void AmbienceLoopsAndButtonSoundsGrowThePool()
    {
        Play(0);
        Engine.Run(11f);
        // The ambience is still playing 11 seconds in.
        Assert.True(Playing("City"));
        var pool = Find("AudioSources2D").transform;

        Managers.Audio.PlayButtonSound();
        // The pool starts with the ambience source. The first button sound adds a second source,
        // and another sound while that one plays adds a VacantAudio clone.
        Assert.Equal(2, pool.childCount);
        Assert.Equal("Button", pool.GetChild(1).GetComponent<AudioSource>().clip.name);
        Managers.Audio.PlayButtonSound();
        Assert.Equal(3, pool.childCount);
        Assert.Equal("VacantAudio(Clone)", pool.GetChild(2).name);
        Assert.True(pool.GetChild(2).GetComponent<AudioSource>().isPlaying);

        Engine.Run(0.2f);
        Managers.Audio.PlayButtonSound();
        // After 0.2 seconds a source is free again and gets reused, so the pool stays at three.
        Assert.Equal(3, pool.childCount);
        Managers.Audio.StopAllMusic();
        Assert.DoesNotContain(Sources(), s => s.isPlaying);
        NoExceptions();
    }

    // The horn replays its clip while held and stops on release; a destruction sound does not
    // start again before its clip has ended.
    [Fact]
    public void HornSoundsWhileHeldAndDestroySoundsDoNotOverlap()
    {
        Play(0);
        // 22050 samples at 44100 Hz make a half-second clip.
        var clip = AudioClip.Create("Half", 22050, 1, 44100, false);
        var hornSource = Scenes.Make<AudioSource>("Horn");
        hornSource.clip = clip;
        var horn = hornSource.gameObject.AddComponent<HornButton>();
        horn.OnPointerDown(null);
        Engine.Run(1f);
        // One second is longer than the clip, so the horn is still playing only because holding it
        // replays the clip.
        Assert.True(hornSource.isPlaying);
        horn.OnPointerUp(null);
        Engine.Frame();
        Assert.False(hornSource.isPlaying);

        var source = Scenes.Make<AudioSource>("Debris");
        var sounds = source.gameObject.AddComponent<DestroyAudio>();
        sounds.clips = new[] { clip };
        sounds.Play();
        source.Stop();
        sounds.Play();
        // Stopping the source by hand does not lift the block. A Play within the clip's half
        // second is ignored, while one after 0.6 seconds starts it again.
        Assert.False(source.isPlaying);
        Engine.Run(0.6f);
        sounds.Play();
        Assert.True(source.isPlaying);
        NoExceptions();
    }

    // Every level won as the last one unlocked raises the max level, up to the number of levels;
    // the rate-us prompt comes on levels 7, 9 and 11 only.
    [Fact]
    public void WinsUnlockTheNextLevelAndAskForRatingOnSomeLevels()
    {
        var asked = new List<int>();
        for (int level = 0; level < 12; level++)
        {
            // Each pass stores the level to play, loads the scene and completes that level
            // directly.
            PlayerPrefs.SetInt("CurrentLevel", level);
            Engine.LoadScene("Game");
            int before = AppAdvisory.VSRATE.RateUsManager.ShowCount;
            Managers.Missions.CompleteMission();
            if (AppAdvisory.VSRATE.RateUsManager.ShowCount > before)
                asked.Add(level);
            // Winning level n as the last unlocked one sets maxLevel to n + 2, capped at 12. Level
            // 11 therefore leaves it at 12.
            Assert.Equal(Math.Min(level + 2, 12), Managers.Data.maxLevel);
        }
        Assert.Equal(new[] { 7, 9, 11 }, asked);
        NoExceptions();
    }

    // The next level follows an unlocked one; past the max level play goes back to level 1.
    [Fact]
    public void NextLevelAdvancesOrResets()
    {
        Engine.LoadScene("Game");
        foreach (var (level, next) in new[] { (0, 1), (3, 0) })
        {
            // With a max of 2, level 0 is unlocked and next goes to 1. Level 3 is past the max, so
            // next goes back to 0.
            Managers.Data.maxLevel = 2;
            Managers.Data.currentLevel = level;
            Managers.Data.Save();
            Engine.LoadScene("Game");
            Click<NextLevelButton>("NextLevelButton");
            Engine.Frame();
            Assert.Equal(next, Managers.Data.currentLevel);
            Assert.Equal("Level " + (next + 1), Managers.Missions.thisMultiMission.name);
        }
        NoExceptions();
    }

    // Level 2 drives the excavator, then a truck, then the excavator again, so the GUI is initialized once per machine; a
    // restart leaves the old GUI behind. Next level still goes on by one.
    [Fact]
    public void NextLevelStepsByOneAfterAMachineChangeAndARestart()
    {
        // After its DONE step, Level 2 gains a truck step keyed HAUL and then an excavator step
        // keyed DIG. The truck is also added to the game manager's vehicles.
        Engine.RegisterScene("Game", () =>
        {
            BuildLevels();
            var truck = Scenes.Make<Vehicle>("Truck");
            truck.typeOfVehicle = VehicleType.Truck;
            truck.gameObject.AddComponent<Rigidbody>();
            var game = Find("Managers").GetComponent<GameManager>();
            game.vehicles = game.vehicles.Append(truck).ToArray();
            var level = Find("Level 2").GetComponent<MultiMission>();
            var none = new GameObject[0];
            foreach (var (type, key) in new[] { (MissionManager.MissionType.Truck, "HAUL"), (MissionManager.MissionType.Excavator, "DIG") })
                level.multiMission = level.multiMission.Append(new Mission { missionType = type, key = key, progressToFinish = 1, objectsToActivate = none, objectsToDeactivateStart = none, objectsToDeactivate = none, objectsToActivateFinish = none }).ToArray();
        });
        Engine.LoadScene("Game");
        foreach (var restart in new[] { false, true })
        {
            Managers.Data.maxLevel = 3;
            Managers.Data.currentLevel = 1;
            Managers.Data.Save();
            Engine.LoadScene("Game");
            // Finishing DONE brings in the truck. Finishing HAUL switches back to the excavator
            // and removes the truck.
            Messenger<string, int>.Broadcast("ACTION_DONE", "DONE", 1);
            Assert.True(Find("Truck").activeSelf);
            Messenger<string, int>.Broadcast("ACTION_DONE", "HAUL", 1);
            Assert.True(Find("Excavator") != null && Find("Truck") == null);
            if (restart)
            {
                Click<Restart>("RestartButton");
                Engine.Frame();
            }
            Click<NextLevelButton>("NextLevelButton");
            Engine.Frame();
            // With or without the restart, next level goes from index 1 to 2, which is named Level
            // 3.
            Assert.Equal(2, Managers.Data.currentLevel);
            Assert.Equal("Level 3", Managers.Missions.thisMultiMission.name);
        }
        NoExceptions();
    }
}
