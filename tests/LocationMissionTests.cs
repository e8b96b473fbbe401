/*
 * Tests for the location mission flow, from loading a stored level or starting one from the menu,
 * through progress to the win panel, prefs and positions. Base, Mission and Special build the
 * scene objects, and Locations builds the Game scene with locations of given sizes. Levels count
 * across locations in order: with locations of 5 and 4 missions, level 6 is past the first five
 * and lands on index 1 of location 1. Progress is fed only by broadcasting ACTION_DONE through
 * Done. The scene helpers run inside Engine.Build or a registered scene builder, and the engine is
 * run before any assertion.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// L1: the location missions, handed over from a MissionManager whose useNewMissionManager is set.
public class LocationMissionTests : GameTest
{
    /// <summary>
    /// Objects sit on the x axis only, so each point's x alone tells the tests which point a player
    /// or crate was moved to.
    /// </summary>
    static GameObject Make(string name, Transform parent, float x = 0f, bool active = true)
    {
        // Passing active as false lets a test see the mission activate the object later.
        var go = Scenes.Make(name, parent, active);
        go.transform.position = new Vector3(x, 0f, 0f);
        return go;
    }

    // A base with start points 0 and 1 (at x 30) and points "Points" (PlayerPoint at x 5, A, B).
    static BaseScript Base()
    {
        var b = Scenes.Make<BaseScript>("Base");
        // A mission with idPoint 1 picks S1, so the level-seven test expects the player at x 30.
        // An idPoint of 2 has no start point here.
        b.startPoint = new[] { Make("S0", b.transform).transform, Make("S1", b.transform, 30f).transform };
        // Empty finish points leave the start base with none. The fallback test gives its finish
        // base one point of its own.
        b.finishPoint = new Transform[0];
        b.StaticVehicles = new BaseScript.StaticVehicle[0];
        // The container name "Points" matches Special's keyPositions and the
        // customListPositionName given to Mission. PlayerPoint at x 5 and B at x 2 are the
        // positions the unloading test checks.
        var points = Make("Points", b.transform).transform;
        Make("PlayerPoint", points, 5f);
        Make("A", points, 1f);
        Make("B", points, 2f);
        return b;
    }

    /// <summary>
    /// By default this is one base at idPoint 1 for truck vehicles, with no buildings or objects.
    /// With progressToFinish 1, a single ACTION_DONE wins unless the test changes it.
    /// </summary>
    static NMultiMission.NMission Mission(BaseScript b, SpecialMission special = null, string points = "")
    {
        return new NMultiMission.NMission
        {
            bases = new[] { new NMultiMission.Bases { basePoint = b, idPoint = 1, currentTypes = VehicleType.Truck } },
            buildings = new NMultiMission.Building[0],
            specialMission = new NMultiMission.MissionSpecial { mission = special, customListPositionName = points },
            objectsToActivate = new GameObject[0],
            objectsToDeactivate = new GameObject[0],
            progressToFinish = 1,
        };
    }

    // The Game scene with the hand-over set, locations with the given numbers of missions and a
    // text for each level.
    static MultiMissionManager Locations(params int[] sizes)
    {
        // This must run while a scene is being built, inside Engine.Build or a registered scene,
        // because the managers it finds are made by BuildGame.
        Scenes.BuildGame();
        var m = GameObject.Find("Managers");
        // Both flags are set so the hand-over reaches MultiMissionManager and not the older loop.
        m.GetComponent<MissionManager>().useNewMissionManager = true;
        m.AddComponent<NewMissionManager>().useNewMissionManager = true;
        m.GetComponent<PlayerManager>().player = GameObject.Find("Excavator");
        var multi = m.AddComponent<MultiMissionManager>();
        multi.MissionProgress = GameObject.Find("MissionProgress").GetComponent<Text>();
        multi.FinishCircle = Scenes.Make("FinishCircle", null, false).transform;
        // Each location gets an array of the given length with empty entries. A test fills only
        // the entries it plays, as Load does with the second mission of the second location.
        multi.listLocation = sizes.Select(n => { var l = Scenes.Make<NMultiMission>("Location"); l.NMissions = new NMultiMission.NMission[n]; return l; }).ToArray();
        // There is one text per level over all locations, with level i reading "Level i+1" for a
        // zero-based i. Sizes 3 and 2 give five texts, "Level 1" to "Level 5".
        Scenes.Set(m.GetComponent<TextManager>(), "missionText", Enumerable.Range(1, sizes.Sum()).Select(i => new TextList { textPart = new[] { "Level " + i } }).ToArray());
        return multi;
    }

    // Locations of 5 and 4 missions; the mission given is the second of the second location.
    static MultiMissionManager Load(int level, NMultiMission.NMission mission)
    {
        // The prefs are written before Build so the game reads them while it starts. FirstRun 0
        // skips the first-run path, and CurrentLevel picks the mission.
        PlayerPrefs.SetInt("FirstRun", 0);
        PlayerPrefs.SetInt("CurrentLevel", level);
        MultiMissionManager multi = null;
        Engine.Build(() =>
        {
            multi = Locations(5, 4);
            multi.listLocation[1].NMissions[1] = mission;
        });
        // A tenth of a second lets start-up place the player and apply the mission before the test
        // asserts.
        Engine.Run(0.1f);
        return multi;
    }

    // Locations of 3 and 2 missions, each of which activates its object "Mission <level>"; the
    // level is started from the menu for a reward of 100.
    static void FromMenu(MenuMission.BonusTaskType bonus = MenuMission.BonusTaskType.None, int minutes = 0)
    {
        // The menu's LoadGame loads "Game", and this builder runs in its place. The shared counter
        // numbers the five mission objects 0 to 4 across both locations, in play order.
        Engine.RegisterScene("Game", () =>
        {
            int level = 0;
            foreach (var location in Locations(3, 2).listLocation)
                for (int i = 0; i < location.NMissions.Length; i++)
                {
                    location.NMissions[i] = Mission(Base());
                    // The post-increment gives the first mission "Mission 0", so object k belongs
                    // to the zero-based level k.
                    location.NMissions[i].objectsToActivate = new[] { Make("Mission " + level++, null, 0f, false) };
                }
        });
        Engine.LoadScene("Menu");
        Engine.Frame();
        // The last argument is the reward. It matches Cash rising by 100 per win in the tests that
        // use this helper.
        Object.FindObjectOfType<MenuManager>().LoadGame(0, 0, bonus, minutes, 100);
        Engine.Frame();
    }

    static string Text(string name) { return FindAny(name).GetComponent<Text>().text; }

    static void Done(string key)
    {
        // The amount is always 1. A mission with progressToFinish 2 needs two calls, as the
        // level-seven test shows.
        Messenger<string, int>.Broadcast("ACTION_DONE", key, 1);
    }

    /// <summary>
    /// Keys are templates filled with a 1-based index, so "Load {0}" becomes "Load 1", and
    /// descriptions go through the same filling. The tasks array starts empty, and the mission
    /// fills it on load.
    /// </summary>
    static SpecialMission Special(SpecialMission.TypeMission type, params string[] keys)
    {
        var s = Scenes.Make<SpecialMission>("Special");
        s.currentType = type;
        s.keyPositions = "Points";
        s.keys = keys;
        s.descriptions = keys.Select(k => "Task: " + k).ToArray();
        s.tasks = new SMission[0];
        // One container serves as both ObjectsToMove and ObjectsMoved. It holds hidden slots Slot1
        // and Slot2, each with a hidden Cargo1 or Cargo2 child, so tests can watch a slot or its
        // cargo toggle.
        s.ObjectsToMove = s.ObjectsMoved = Make("ToMove", null).transform;
        s.nameToMove = s.nameMoved = "Cargo";
        for (int i = 1; i <= 2; i++)
            Make("Cargo" + i, Make("Slot" + i, s.ObjectsToMove, 0f, false).transform, 0f, false);
        s.ObjectsPlaced = Make("Placed", null).transform;
        s.namePlacedPoint = "Point";
        s.namePlacedObject = "Done";
        // The placed points and done objects all start hidden. The unloading test expects Point1
        // after "Load 1" and both Done objects after the last task.
        foreach (var n in new[] { "Point1", "Point2", "Done1", "Done2" })
            Make(n, s.ObjectsPlaced, 0f, false);
        s.listObjects = new Transform[0];
        s.listPositionName = new string[0];
        return s;
    }

    [Fact]
    public void LevelSevenIsTheSecondMissionOfTheSecondLocation()
    {
        var b = Base();
        var truck = Make("TruckModel", b.transform);
        var crane = Make("CraneModel", b.transform);
        // Only the truck matches the base's currentTypes of Truck, so the test expects the truck
        // shown and the crane hidden.
        b.StaticVehicles = new[]
        {
            new BaseScript.StaticVehicle { prefab = truck, type = VehicleType.Truck },
            new BaseScript.StaticVehicle { prefab = crane, type = VehicleType.CraneAuto },
        };
        var house = Scenes.Make<BuildingScript>("House");
        var floor = Make("Floor", house.transform, 0f, false);
        var none = new GameObject[0];
        // Stage 1 activates the floor and the mission asks for stage 1, so the floor is already
        // shown at load.
        house.stages = new[]
        {
            new BuildingScript.Stage { objectsToActivate = none, objectsToDeactivate = none },
            new BuildingScript.Stage { objectsToActivate = new[] { floor }, objectsToDeactivate = none },
        };
        var mission = Mission(b);
        mission.buildings = new[] { new NMultiMission.Building { building = house, stage = 1 } };
        // With progressToFinish at 2, the first Done leaves the win panel hidden and the second
        // shows it and sets timeScale to 0.
        mission.progressToFinish = 2;

        var multi = Load(6, mission);

        Assert.Same(multi.listLocation[1], multi.currentLocation);
        Assert.Equal(new Vector3(30f, 0f, 0f), Managers.Player.player.transform.position);
        Assert.True(truck.activeSelf && floor.activeSelf);
        Assert.False(crane.activeSelf);
        Done("ANY");
        Assert.False(FindAny("WinPanel").activeSelf);
        Done("ANY");
        Assert.True(FindAny("WinPanel").activeSelf);
        Assert.Equal(0f, Time.timeScale);
        // PreviousStage still takes the building back to stage 0 after the win, hiding the floor.
        house.PreviousStage();
        Assert.False(floor.activeSelf);
        NoExceptions();
    }

    // A release build's first run: the five missions play in order, each win unlocks the next level
    // and pays the reward, and each level shows its own text.
    [Fact]
    public void LevelsFromTheFirstPlayAllLocationsInOrder()
    {
        FromMenu();
        // MaxLevel is the next level counted from 1, capped at five: 2 after the first win and
        // min(6, 5) = 5 after the fifth. Cash adds 100 each win.
        for (int level = 0; level < 5; level++)
        {
            Assert.True(FindAny("Mission " + level).activeSelf);
            Assert.Equal("Level " + (level + 1), Text("MissionInfoText"));
            Done("ANY");
            Assert.True(FindAny("WinPanel").activeSelf);
            Assert.Equal(System.Math.Min(level + 2, 5), PlayerPrefs.GetInt("MaxLevel"));
            Assert.Equal(100 * (level + 1), PlayerPrefs.GetInt("Cash"));
            Find("NextLevelButton").SendMessage("Click");
            Engine.Frame();
        }
        // Pressing next after the fifth and last level wraps back to level 0.
        Assert.Equal(0, Managers.Data.currentLevel);
        NoExceptions();
    }

    [Fact]
    public void TimeLimitBonusCountsDownAndCutsTheRewardOnce()
    {
        // With a one-minute limit the text starts at "Time: 1:00". The countdown is checked only
        // after ShowNextSlide.
        FromMenu(MenuMission.BonusTaskType.Time, 1);
        Assert.Equal("Time: 1:00", Text("BonusText"));
        Managers.Game.guiController.ShowNextSlide();
        Engine.Run(30.5f);
        // After 30.5 s, 29.5 s remain and the text reads 0:29, so partial seconds are dropped.
        Assert.Equal("Time: 0:29", Text("BonusText"));
        Engine.Run(40f);
        Assert.Equal("<color=#FF0000FF>You haven't finished in time</color>", Text("BonusText"));
        Done("ANY");
        // A win after the limit pays 75 instead of the reward of 100.
        Assert.Equal(75, PlayerPrefs.GetInt("Cash"));
        NoExceptions();
    }

    // NewMissionManager's own loop over the example's level: the stored level 0 plays it, and the
    // win pays the reward.
    [Fact]
    public void OwnLoopPlaysLevelZeroAndPaysTheReward()
    {
        // Reward is read from prefs here, since this loop is not started through the menu.
        PlayerPrefs.SetInt("FirstRun", 0);
        PlayerPrefs.SetInt("Reward", 100);
        Engine.Build(() =>
        {
            Scenes.BuildGame();
            var m = GameObject.Find("Managers");
            var missions = m.GetComponent<MissionManager>();
            missions.useNewMissionManager = true;
            m.GetComponent<PlayerManager>().player = GameObject.Find("Excavator");
            var own = m.AddComponent<NewMissionManager>();
            // NewMissionManager gets the same progress text, task controller and missions as
            // MissionManager, with the private fields copied by reflection.
            own.MissionProgress = missions.MissionProgress;
            Scenes.Set(own, "taskController", Get<TaskController>(missions, "taskController"));
            Scenes.Set(own, "missions", Get<MultiMission[]>(missions, "missions"));
        });
        Engine.Run(0.1f);
        // The example level has two tasks with keys ZONE_1 and ZONE_2. The win needs both.
        Done("ZONE_1");
        Done("ZONE_2");
        Assert.True(FindAny("WinPanel").activeSelf);
        Assert.Equal(100, PlayerPrefs.GetInt("Cash"));
        NoExceptions();
    }

    [Fact]
    public void UnloadingMissionRunsItsTasksInOrder()
    {
        // Each key template is applied to each object in listObjects, giving load then unload per
        // crate, so two crates make four tasks.
        var s = Special(SpecialMission.TypeMission.unloading, "Load {0}", "Unload {0}");
        s.listObjects = new[] { Make("CrateA", null).transform, Make("CrateB", null).transform };
        // "None" leaves CrateA at the origin, and "B" moves CrateB to point B at x 2.
        s.listPositionName = new[] { "None", "B" };

        var multi = Load(6, Mission(Base(), s, "Points"));

        Assert.Equal(new[] { "Load 1", "Unload 1", "Load 2", "Unload 2" }, s.tasks.Select(t => t.key));
        Assert.Equal("Task: Unload 2", s.tasks[3].description);
        Assert.Equal(new Vector3(5f, 0f, 0f), Managers.Player.player.transform.position);
        Assert.Equal(new Vector3(2f, 0f, 0f), s.listObjects[1].position);
        Assert.Equal(Vector3.zero, s.listObjects[0].position);
        Assert.True(FindAny("Cargo1").activeInHierarchy);
        Assert.Equal("Progress: 0 /4", Find("MissionProgress").GetComponent<Text>().text);
        // "Unload 1" before "Load 1" is out of order, so nothing changes and Cargo1 is still
        // shown.
        Done("Unload 1");
        Assert.True(FindAny("Cargo1").activeInHierarchy);
        // Loading hides the slot and shows its placed point.
        Done("Load 1");
        Assert.False(FindAny("Slot1").activeSelf);
        Assert.True(FindAny("Point1").activeSelf);
        Done("Unload 1");
        Done("Load 2");
        Assert.False(FindAny("WinPanel").activeSelf);
        Done("Unload 2");
        Assert.True(FindAny("Done1").activeSelf && FindAny("Done2").activeSelf);
        Assert.True(FindAny("WinPanel").activeSelf);
        NoExceptions();
    }

    [Fact]
    public void CopperMissionMakesFourTasksForEachCountedCargo()
    {
        // Four templates make four tasks per counted cargo. customCountTasks 1 counts one cargo,
        // so only Car1 is shown.
        var s = Special(SpecialMission.TypeMission.copper, "Dig {0}", "Tube {0}", "Pump {0}", "Back {0}");
        s.ObjectsDelivery = Make("Delivery", null).transform;
        s.nameDelivery = "Car";
        Make("Car1", s.ObjectsDelivery, 0f, false);
        Make("Car2", s.ObjectsDelivery, 0f, false);
        s.CopperTubeCollider = Make("Tube", null, 0f, false);
        var mission = Mission(Base(), s);
        mission.specialMission.customCountTasks = 1;

        Load(6, mission);

        Assert.Equal(new[] { "Dig 1", "Tube 1", "Pump 1", "Back 1" }, s.tasks.Select(t => t.key));
        Assert.True(FindAny("Car1").activeSelf);
        Assert.False(FindAny("Car2").activeSelf);
        Done("Dig 1");
        // Finishing the dig shows the tube collider. After the last task, both the tube collider
        // and Car1 are hidden again.
        Assert.True(s.CopperTubeCollider.activeSelf);
        Done("Tube 1");
        Done("Pump 1");
        Done("Back 1");
        Assert.False(s.CopperTubeCollider.activeSelf || FindAny("Car1").activeSelf);
        Assert.True(FindAny("WinPanel").activeSelf);
        NoExceptions();
    }

    // Both take the base's point of idPoint, and its first point when there is no such point.
    [Fact]
    public void StartAndFinishFallBackToTheFirstPoint()
    {
        var start = Base();
        var finish = Base();
        finish.finishPoint = new[] { Make("F0", finish.transform, 50f).transform };
        // The start base has no point for idPoint 2, so the player lands on S0 at the origin. The
        // finish base has only F0, so idPoint 1 falls back to F0 at x 50.
        var mission = Mission(start);
        mission.bases = new[]
        {
            new NMultiMission.Bases { basePoint = start, idPoint = 2 },
            new NMultiMission.Bases { basePoint = finish, idPoint = 1 },
        };

        var multi = Load(6, mission);

        NoExceptions();
        Assert.Equal(Vector3.zero, Managers.Player.player.transform.position);
        Assert.True(multi.FinishCircle.gameObject.activeSelf);
        Assert.Equal(new Vector3(50f, 0f, 0f), multi.FinishCircle.position);
    }

    [Fact]
    public void SpecialCargoShowsOnlyTheChosenCargo()
    {
        // The object starts inactive so cargos are assigned before its enable code runs.
        var go = Scenes.Make("Cargo", null, false);
        var cargo = go.AddComponent<SpecialCargo>();
        cargo.cargos = new[] { Make("Pipes", null), Make("Beams", null), Make("Boxes", null) };
        go.SetActive(true);
        // EnumCargo takes its values from the cargo names in order.
        Assert.Equal(new[] { "Pipes", "Beams", "Boxes" }, new NMultiMission.CargoSpecial { SpecialCargo = cargo }.EnumCargo.values);

        // Index 1 with a re-enable and SetCargo leaves only Beams shown.
        cargo.enumCargo.index = 1;
        go.SetActive(false);
        go.SetActive(true);
        cargo.SetCargo();

        Assert.Equal(new[] { false, true, false }, cargo.cargos.Select(c => c.activeSelf));
    }
}
