// The mission triggers: zones, breakables, the shuttle launch and the explosion
// cameras, in the Game scene as the example builds it.
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Xunit tests that build small scenes with the MachineTest helpers, move bodies by setting their
/// positions, advance time in short slices with Engine.Run, and assert mission progress,
/// activation, rewards and camera state. Objects the level needs are created inside the callback
/// given to Game, and the scene is stepped between moves so the triggers see each entry and exit.
/// The brick field is shared by the two breakable tests, and Breakables must run first to assign
/// it. Each test ends with NoExceptions.
/// </summary>
public class ZoneTests : MachineTest
{
    /// <summary>
    /// Makes a tagged 1-unit box with a kinematic Rigidbody, so physics does not move it and a test
    /// can place it just by setting its transform.
    /// </summary>
    static GameObject Body(string name, float x, float z, string tag)
    {
        var go = Box(Make(name, null, x, 0f, z), 1f, false, tag);
        go.AddComponent<Rigidbody>().isKinematic = true;
        return go;
    }

    [Fact]
    public void ZonesCountFilledHolesGoafsDeliveredItemsAndAStop()
    {
        GameObject liquid = null, drainer = null, goafA = null, goafB = null, item = null, platform = null;
        var material = new Material((Shader)null);
        // The 9 passed with the mission key is the total that later shows in the "Progress: 3/9"
        // label.
        Game("FILL", 9, () =>
        {
            var hole = Box(Make("Hole", null, 20f), 4f, true).AddComponent<FillHole>();
            hole.needToFill = 2;
            hole.missionKey = "FILL";
            drainer = Body("Drainer", 40f, 0f, "Drainer");
            liquid = Make("Liquid", drainer);
            liquid.SetActive(false);
            Box(Make("FillZone", null, 20f, 0f, 40f), 4f, true).AddComponent<GoafFillZone>().missionKey = "FILL";
            Box(Make("CleanZone", null, 20f, 0f, -40f), 4f, true).AddComponent<GoafCleanZone>().missionKey = "FILL";
            goafA = Body("GoafA", 20f, -40f, "Goaf");
            goafB = Body("GoafB", 40f, 40f, "Goaf");
            platform = Box(Make("Platform", null, -20f, 0f, -40f), 4f, true);
            platform.AddComponent<MeshRenderer>();
            platform.AddComponent<ChangeMaterial>().newMaterial = material;
            Set(platform.AddComponent<ItemDelivered>(), "itemTag", "Item", "selfDectruction", true, "changeMaterial", true);
            item = Body("Item", -40f, -40f, "Item");
            var zone = FindAny("Zone 1").GetComponent<FinishReached>();
            zone.missionKey = "FILL";
            zone.stopPlayer = true;
        });
        // Puts the drainer into the hole at x = 20. The checks at 1.9 s and at 2.2 s bracket the
        // moment the hole counts as filled: the liquid is on and progress is still 0 before it,
        // then progress is 1 and the liquid is off.
        drainer.transform.position = new Vector3(20f, 0f, 0f);
        Engine.Run(1.9f);
        Assert.True(liquid.activeSelf);
        Assert.Equal(0, Managers.Missions.currentProgress);
        Engine.Run(0.3f);
        Assert.Equal(1, Managers.Missions.currentProgress);
        Assert.False(liquid.activeSelf);

        // GoafA starts inside the clean zone and is moved out of it. GoafB enters the fill zone,
        // leaves and enters again, yet progress goes only from 1 to 3, so the re-entry is not
        // counted twice.
        goafA.transform.position = new Vector3(30f, 0f, -40f);
        goafB.transform.position = new Vector3(20f, 0f, 40f);
        Engine.Run(0.1f);
        goafB.transform.position = new Vector3(40f, 0f, 40f);
        Engine.Run(0.1f);
        goafB.transform.position = new Vector3(20f, 0f, 40f);
        Engine.Run(0.1f);
        Assert.Equal(3, Managers.Missions.currentProgress);
        Assert.Equal("Progress: 3/9", Find("MissionProgress").GetComponent<Text>().text);

        // Dropping the item onto the platform should raise progress to 4, remove the item or the
        // platform, and swap the platform's material for the one set on ChangeMaterial.
        item.transform.position = platform.transform.position;
        Engine.Run(0.1f);
        Assert.Equal(4, Managers.Missions.currentProgress);
        // Unity's bool conversion is false for a destroyed object, so this passes if the item is
        // gone or the platform is inactive.
        Assert.False(item && platform.activeSelf);
        Assert.Same(material, platform.GetComponent<Renderer>().sharedMaterial);

        // While the player still moves at 1 unit/s, progress stays at 4 and the mission does not
        // change. Only after the velocity is zeroed does the mission move on to ZONE_2, which is
        // how stopPlayer shows its effect.
        var player = Managers.Player.player;
        player.transform.position = new Vector3(0f, 0f, 20f);
        player.GetComponent<Rigidbody>().velocity = Vector3.right;
        Engine.Run(0.5f);
        Assert.Equal(4, Managers.Missions.currentProgress);
        player.GetComponent<Rigidbody>().velocity = Vector3.zero;
        Engine.Run(0.2f);
        Assert.Equal("ZONE_2", Managers.Missions.thisMission.key);
        NoExceptions();
    }

    [Fact]
    public void AttachCargoAndPlatformObjectsAnswerOnlyTheirTagAndKey()
    {
        // Three zones stand at x = 0, 10 and 20. Only kept and gone are given the Cargo tag, and
        // only gone is set to destroy itself.
        var kept = Box(Make("Kept"), 2f, true).AddComponent<AttachCargo>();
        var gone = Box(Make("Gone", null, 10f), 2f, true).AddComponent<AttachCargo>();
        var deaf = Box(Make("Deaf", null, 20f), 2f, true).AddComponent<AttachCargo>();
        Set(kept, "tagOfEnteredCollider", "Cargo");
        Set(gone, "tagOfEnteredCollider", "Cargo", "selfDestruction", true);
        GameObject a = Make("A"), b = Make("B");
        a.SetActive(false);
        b.SetActive(false);
        Set(Make("Platform").AddComponent<ActivatePlatformObjects>(), "objects", new[] { a, b }, "keyObjects", "FLOOR");
        var cargo = Body("Cargo", 30f, 0f, "Cargo");
        // The untagged body starts inside gone, and gone staying active after the first step shows
        // that a wrong tag is ignored.
        var other = Body("Other", 10f, 0f, "Untagged");
        Engine.Run(0.1f);
        Assert.True(gone.gameObject.activeSelf);
        // The cargo visits each zone in turn. Only gone reacts by deactivating, while kept, which
        // has the tag but no self-destruction, stays active.
        foreach (var x in new[] { 0f, 10f, 20f })
        {
            cargo.transform.position = new Vector3(x, 0f, 0f);
            Engine.Run(0.1f);
        }
        Assert.True(kept.gameObject.activeSelf && deaf.gameObject.activeSelf);
        Assert.False(gone.gameObject.activeSelf);

        // WALL does not match keyObjects and is ignored. The first FLOOR activates a but not b,
        // and b is active only after two more FLOOR broadcasts.
        foreach (var key in new[] { "WALL", "FLOOR" })
            Messenger<string, int>.Broadcast("ACTION_DONE", key, 1);
        Assert.True(a.activeSelf);
        Assert.False(b.activeSelf);
        Messenger<string, int>.Broadcast("ACTION_DONE", "FLOOR", 1);
        Messenger<string, int>.Broadcast("ACTION_DONE", "FLOOR", 1);
        Assert.True(b.activeSelf);
        NoExceptions();
    }

    /// <summary>
    /// Set by Breakables and read by the breakable tests that follow it.
    /// </summary>
    GameObject brick;

    // A wall holding one breakable brick, on the level given the component T; the stored game has the
    // caution bonus and a reward of 100.
    void Breakables<T>() where T : MonoBehaviour
    {
        // These prefs are written before Game so that the game it starts reads them.
        PlayerPrefs.SetInt("FirstRun", 0);
        PlayerPrefs.SetInt("BonusMission", (int)MenuMission.BonusTaskType.Caution);
        PlayerPrefs.SetInt("Reward", 100);
        PlayerPrefs.SetString("SteeringType", "Arrows");
        Game(null, 1, () =>
        {
            var wall = Make("Wall", null, 30f);
            brick = Body("Brick", 30f, 0f, "Untagged");
            brick.transform.SetParent(wall.transform);
            brick.AddComponent<MeshFilter>().sharedMesh = new Mesh();
            brick.AddComponent<Meshinator>();
            Set(brick.AddComponent<gDestroyObj>(), "breakObjTag", "Destroyer", "force", 2f);
            var level = FindAny("Level 1").AddComponent<T>();
            Set(level, "Objects", new[] { wall });
            // Only AddLighting has a Lighting object. It is made a prefab so that the level can
            // place a "Lighting(Clone)" under the brick.
            if (level is AddLighting add)
            {
                add.Lighting = Make("Lighting");
                add.Lighting.AddComponent<MeshFilter>();
                Engine.MakePrefab(add.Lighting);
            }
        });
        // The Destroyer ball starts at x = 20 and moves at 10 units/s toward the brick at x = 30,
        // so it reaches the brick within the first simulated second.
        var ball = Box(Make("Ball", null, 20f), 1f, false, "Destroyer");
        ball.AddComponent<Rigidbody>().velocity = new Vector3(10f, 0f, 0f);
    }

    [Fact]
    public void QuestBreakableHitHardBreaksReportsAndCostsTheCautionBonus()
    {
        Breakables<AddLighting>();
        var target = brick.GetComponent<gDestroyObj>();
        Assert.True(target.isQuestTarget);
        // The lighting clone must share the brick's mesh instance, not a copy of it.
        Assert.Same(brick.GetComponent<MeshFilter>().sharedMesh, brick.transform.Find("Lighting(Clone)").GetComponent<MeshFilter>().sharedMesh);
        Engine.Run(1f);
        var body = brick.GetComponent<Rigidbody>();
        Assert.False(body.isKinematic);
        // After the hit, the brick is released from kinematic, moves at 50 along x, is retagged,
        // and the reward drops from 100 to 75 with the bonus informer shown. The "destroy" key is
        // recorded only after a further 0.5 s.
        Assert.Equal(50f, body.velocity.x, 3);
        Assert.Equal("destrbrick", brick.tag);
        Assert.Equal(75, Managers.Data.curReward);
        Assert.True(FindAny("BonusInformer").activeSelf);
        Assert.Empty(keys);
        Engine.Run(0.5f);
        Assert.Equal(new[] { "destroy" }, keys);
        NoExceptions();
    }

    [Fact]
    public void LevelWithDeactivateDestroyLeavesItsBreakablesInert()
    {
        // The breakable component is already disabled and the Meshinator removed before any time
        // passes.
        Breakables<DeactivateDestroy>();
        Assert.False(brick.GetComponent<gDestroyObj>().enabled);
        Assert.Null(brick.GetComponent<Meshinator>());
        Engine.Run(2f);
        // After 2 s the ball has reached the brick, yet the brick stays kinematic and the reward
        // stays at 100.
        Assert.True(brick.GetComponent<Rigidbody>().isKinematic);
        Assert.Equal(100, Managers.Data.curReward);
        Assert.Empty(keys);
        NoExceptions();
    }

    [Fact]
    public void LaunchPadCountsDownFromTenAndLaunchesTheShuttle()
    {
        GameObject shuttle = null, fire = null, shuttleUI = null, driveUI = null;
        Text label = null;
        Game(null, 1, () =>
        {
            shuttle = Make("Shuttle", null, 0f, 0f, 80f);
            shuttle.AddComponent<Rigidbody>();
            fire = Make("Fire", shuttle);
            fire.SetActive(false);
            label = Make("Countdown").AddComponent<Text>();
            label.gameObject.SetActive(false);
            shuttleUI = Make("ShuttleUI");
            shuttleUI.SetActive(false);
            driveUI = Make("DriveUI");
            var pad = FindAny("Level 1").AddComponent<LaunchPad>();
            pad.shuttle = shuttle;
            pad.particles = new[] { fire };
            pad.countdownLabel = label;
            pad.ShuttleUI = shuttleUI;
            pad.DriveUI = driveUI;
        });
        var cam = Camera.main;
        // Setup alone switches the UI and moves the camera from the car rig to an orbit around the
        // shuttle at distance 40, with a far clip of 2000.
        Assert.True(shuttleUI.activeSelf && !driveUI.activeSelf);
        Assert.False(cam.GetComponent<RCCCarCamera>().enabled);
        var orbit = cam.GetComponent<RCCCameraOrbit>();
        Assert.True(orbit.enabled && orbit.target == shuttle.transform && orbit.distance == 40f && cam.farClipPlane == 2000f);
        Assert.Equal("Player", shuttle.tag);
        FindAny("Level 1").GetComponent<LaunchPad>().StartCountdown();
        Assert.True(label.gameObject.activeSelf);
        // At 1.05 s the label reads "9", and at 10.25 s it reads "0" with the fire still off. By
        // 11.45 s the label is disabled, the fire is on and the shuttle is above y = 1000.
        Engine.Run(1.05f);
        Assert.Equal("9", label.text);
        Engine.Run(9.2f);
        Assert.Equal("0", label.text);
        Assert.True(label.enabled && !fire.activeSelf);
        Engine.Run(1.2f);
        Assert.False(label.enabled);
        Assert.True(fire.activeSelf);
        Assert.True(shuttle.transform.position.y > 1000f);
        NoExceptions();
    }

    [Fact]
    public void ExplosionCameraShowsEachTargetSetsOffItsExplosionsAndReportsAfterTheLast()
    {
        Game("Explosion");
        var targets = new[] { Make("House", null, 50f), Make("Tower", null, -50f) };
        var blasts = new[] { Make("Blast1", targets[0]), Make("Blast2", targets[1]) };
        var show = Make("Show");
        show.SetActive(false);
        var setCamera = show.AddComponent<SetCamera>();
        setCamera.pointsToLook = new SetCamera.CameraSetup[2];
        for (int i = 0; i < 2; i++)
        {
            blasts[i].SetActive(false);
            setCamera.pointsToLook[i] = new SetCamera.CameraSetup { target = targets[i].transform, explosions = new[] { blasts[i] }, timeBeforeExplosion = 1f, timeAfterExplosion = 1f, height = 30f };
        }
        show.SetActive(true);
        var car = Camera.main.GetComponent<RCCCarCamera>();
        Assert.True(car.enabled && !Camera.main.GetComponent<RCCCameraOrbit>().enabled);
        Assert.True(car.playerCar == targets[0].transform && car.height == 30f);
        // Each target gets 1 s before and 1 s after its explosion. Blast1 fires near 1 s, the
        // camera moves to the tower near 2 s and blast2 fires before 3.95 s. The mission still
        // reads Explosion then, and it has moved on to ZONE_2 by 4.15 s.
        Engine.Run(1.05f);
        Assert.True(blasts[0].activeSelf && !blasts[1].activeSelf);
        Engine.Run(1f);
        Assert.Same(targets[1].transform, car.playerCar);
        Engine.Run(1.9f);
        Assert.True(blasts[1].activeSelf);
        Assert.Equal("Explosion", Managers.Missions.thisMission.key);
        Engine.Run(0.2f);
        Assert.Equal("ZONE_2", Managers.Missions.thisMission.key);
        NoExceptions();
    }
}
