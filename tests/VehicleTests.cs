// The machines: each built on the Game scene as a scene holds it, driven by
// the axes, scrollbars and buttons a player uses and by the physics stand-in.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UnityStandardAssets.CrossPlatformInput;
using Xunit;

/// <summary>
/// Records the key of every ACTION_DONE message into keys, in arrival order, and remembers each
/// input axis a test sets. Each test can then compare the keys it caused and start from neutral
/// controls.
/// </summary>
public abstract class MachineTest : GameTest, IDisposable
{
    protected readonly List<string> keys = new List<string>();
    readonly List<string> axes = new List<string>();

    protected MachineTest() { Messenger<string, int>.AddListener("ACTION_DONE", Heard); }

    void Heard(string key, int value) { keys.Add(key); }

    /// <summary>
    /// The listener is removed first, then every axis set through Axis goes back to zero, then
    /// Dispose runs. That last call binds to a Dispose other than this explicit interface member,
    /// so it does not recurse.
    /// </summary>
    void IDisposable.Dispose()
    {
        Messenger<string, int>.RemoveListener("ACTION_DONE", Heard);
        foreach (var a in axes)
            CrossPlatformInputManager.SetAxis(a, 0f);
        Dispose();
    }

    /// <summary>
    /// Every axis goes through here so teardown can zero it; a name set twice is listed twice and
    /// only zeroed twice.
    /// </summary>
    protected void Axis(string name, float value)
    {
        axes.Add(name);
        CrossPlatformInputManager.SetAxis(name, value);
    }

    // The Game scene as the example builds it, its first step keyed and counted as given, and more
    // objects built with it.
    protected static void Game(string key = null, int count = 1, Action build = null)
    {
        // Each load of Game runs Scenes.BuildGame and then adjusts the first step of Level 1.
        Engine.RegisterScene("Game", () =>
        {
            Scenes.BuildGame();
            var step = FindAny("Level 1").GetComponent<MultiMission>().multiMission[0];
            // The key changes only when one is given, but the count is always set, so Game() alone
            // keeps the built key and sets the count to 1.
            step.key = key ?? step.key;
            step.progressToFinish = count;
            // build runs last, after the level exists, so extra objects can look up scene objects
            // such as the Excavator.
            build?.Invoke();
        });
        Engine.LoadScene("Game");
        // One frame passes after loading so the scene's components have run once before the test
        // acts.
        Engine.Frame();
    }

    /// <summary>
    /// pairs alternate field name and value, as in Set(c, "tower", t, "holeArm", a); an odd count
    /// reads past the end and throws IndexOutOfRangeException.
    /// </summary>
    protected static void Set(object target, params object[] pairs)
    {
        for (int i = 0; i < pairs.Length; i += 2)
            Scenes.Set(target, (string)pairs[i], pairs[i + 1]);
    }

    protected static GameObject Make(string name, GameObject parent = null, float x = 0f, float y = 0f, float z = 0f)
    {
        // A null parent makes a root object, so the position given is then in world space.
        var go = Scenes.Make(name, parent != null ? parent.transform : null);
        go.transform.localPosition = new Vector3(x, y, z);
        return go;
    }

    /// <summary>
    /// Adds a cube collider of the given edge; a null tag keeps the object's current tag.
    /// </summary>
    protected static GameObject Box(GameObject go, float size, bool trigger = false, string tag = null)
    {
        var box = go.AddComponent<BoxCollider>();
        box.size = Vector3.one * size;
        box.isTrigger = trigger;
        go.tag = tag ?? go.tag;
        return go;
    }

    /// <summary>
    /// The tests set 0.5 to leave a linked part still and 0 or 1 to move it one way or the other.
    /// </summary>
    protected static Scrollbar Bar(float value = 0.5f)
    {
        var bar = Scenes.Make<Scrollbar>("Bar");
        bar.value = value;
        return bar;
    }

    protected static AudioSource Sound(GameObject go)
    {
        var s = go.AddComponent<AudioSource>();
        // 44100 samples of one channel at 44100 Hz make one second; looping keeps it from ending
        // by itself during runs longer than that.
        s.clip = AudioClip.Create("Hydraulic", 44100, 1, 44100, false);
        s.loop = true;
        return s;
    }

    /// <summary>
    /// A Plane primitive is flat at the given height, so Lowest reads exactly that height until
    /// something deforms it.
    /// </summary>
    protected static GameObject Ground(float x, float y, float z)
    {
        var g = GameObject.CreatePrimitive(PrimitiveType.Plane);
        g.tag = "Ground";
        g.transform.position = new Vector3(x, y, z);
        return g;
    }

    // The lowest vertex of a mesh in world space.
    protected static float Lowest(GameObject go)
    {
        // Maps each shared-mesh vertex to world space and takes the smallest y: an untouched plane
        // at -4 gives -4, and one dug 0.3 below y 0 gives about -0.3.
        return go.GetComponent<MeshFilter>().sharedMesh.vertices.Min(v => go.transform.TransformPoint(v).y);
    }

    /// <summary>
    /// Calls SwitchRegime(0) on the game's GUI controller; the tests do this after building and
    /// before driving a machine.
    /// </summary>
    protected static void Work() { Managers.Game.guiController.SwitchRegime(0); }
}

/// <summary>
/// Each test wires a machine by field name, drives it through axes, scrollbars or button calls, and
/// checks the positions, angles, sounds and keys that follow from the speeds and limits it set.
/// </summary>
public class VehicleTests : MachineTest
{
    [Fact]
    public void ExcavatorTurnsTowerMovesArmsWithinLimitsAndScrollsTracks()
    {
        Game();
        var ex = Find("Excavator");
        var c = ex.AddComponent<ExcavatorController>();
        var tower = Make("Tower", ex);
        var arm = Make("HoleArm", tower);
        var bar = Bar();
        var left = new Material((Shader)null);
        var sound = Sound(ex);
        Set(c, "tower", tower.transform, "holeArm", arm.transform, "smallArm", Make("SmallArm", arm).transform, "scoop", Make("Scoop", arm).transform,
            "holeArmControls", bar, "smallArmControls", Bar(), "scoopControls", Bar(), "leftTrack", left, "rightTrack", new Material((Shader)null), "hydraulicSound", sound);
        // The crawler is a separate body 50 units along x, moved by ExcavatorMoving from the
        // moving axes.
        var crawler = Make("Crawler", null, 50f).AddComponent<Rigidbody>();
        crawler.gameObject.AddComponent<ExcavatorMoving>();
        Work();
        Axis("ExcavatorHorizontal", 1f);
        Axis("ExcavatorMovingVertical", 1f);
        Engine.Run(1f);
        // One second at full axis is expected to turn the tower about 10 degrees and move the
        // crawler forward at about 5 units per second.
        Assert.InRange(tower.transform.eulerAngles.y, 9.5f, 10.5f);
        Assert.True(sound.isPlaying);
        Assert.InRange(crawler.velocity.z, 4.5f, 5.5f);
        Axis("ExcavatorHorizontal", 0f);
        Axis("ExcavatorMovingVertical", 0f);
        Axis("ExcavatorMovingHorizontal", 1f);
        bar.value = 1f;
        Engine.Run(4f);
        // Four seconds of turning are expected to leave the crawler spinning and more than 10
        // degrees round, while the hole arm, with its bar at 1, stops near 30 degrees.
        Assert.True(crawler.angularVelocity.y > 1f && crawler.transform.eulerAngles.y > 10f);
        Assert.InRange(arm.transform.localEulerAngles.z, 30f, 30.2f);
        bar.value = 0f;
        Engine.Run(7f);
        // Seven seconds with the bar at 0 take the arm back through 0 to 330, which is 30 below
        // its start, so the limit is 30 degrees each way.
        Assert.InRange(arm.transform.localEulerAngles.z, 329.8f, 330f);
        bar.value = 0.5f;
        Engine.Frame();
        // With the bar back at 0.5 and no axis held, the hydraulic sound is expected to stop
        // within a frame.
        Assert.False(sound.isPlaying);

        Work();
        Axis("ExcavatorMovingHorizontal", 0f);
        // Moving forward at 2 units per second for one second is expected to shift the left track
        // texture by about -2 in y.
        ex.GetComponent<Rigidbody>().velocity = ex.transform.forward * 2f;
        Engine.Run(1f);
        Assert.InRange(left.mainTextureOffset.y, -2.05f, -1.95f);
        NoExceptions();
    }

    [Fact]
    public void ExcavatorArmLimitsCountFromTheArmsStartAngle()
    {
        Game();
        var ex = Find("Excavator");
        var arm = Make("HoleArm", ex);
        // The arm starts at 20 degrees; with the bar at 1 it stops near 50, the same 30 above its
        // start, so the limit is counted from the start angle.
        arm.transform.localEulerAngles = new Vector3(0f, 0f, 20f);
        Set(ex.AddComponent<ExcavatorController>(), "tower", Make("Tower", ex).transform, "holeArm", arm.transform, "smallArm", Make("SmallArm", arm).transform,
            "scoop", Make("Scoop", arm).transform, "holeArmControls", Bar(1f), "smallArmControls", Bar(), "scoopControls", Bar(), "hydraulicSound", Sound(ex));
        Work();
        Engine.Run(4f);
        Assert.InRange(arm.transform.localEulerAngles.z, 50f, 50.2f);
        NoExceptions();
    }

    [Fact]
    public void QuarryExcavatorMovesSmallArmAndTiltsScoopWithinLimitsByTweens()
    {
        Game();
        // The quarry machine sits at x -50, away from the scene's Excavator, with its own body and
        // vehicle type.
        var q = Make("Quarry", null, -50f);
        q.AddComponent<Rigidbody>();
        q.AddComponent<Vehicle>().typeOfVehicle = VehicleType.ExcavatorQuarry;
        var c = q.AddComponent<ExcavatorQuarryController>();
        var arm = Make("SmallArm", q);
        var scoop = Make("Scoop", arm);
        Scrollbar armBar = Bar(1f), scoopBar = Bar(1f);
        var sound = Sound(q);
        // smallArmMinDist -2 stops the arm near local y -2, and scoop angles 250 and 290 are the
        // two ends the scoop tilts between.
        Set(c, "smallArm", arm.transform, "scoop", scoop.transform, "smallArmControls", armBar, "scoopControls", scoopBar, "tower", Make("Tower", q).transform,
            "hydraulicSound", sound, "smallArmMinDist", -2f, "scoopMinAngle", 250f, "scoopMaxAngle", 290f);
        Work();
        Engine.Run(0.5f);
        // Half a second in, the arm has started down and the sound plays; ten seconds let both
        // parts reach their limits.
        Assert.True(sound.isPlaying && arm.transform.localPosition.y < -0.1f);
        Engine.Run(10f);
        Assert.InRange(arm.transform.localPosition.y, -2.2f, -2f);
        // With the bar at 1 the scoop is expected at 250 degrees about x; with the bar at 0 it is
        // expected at 290, with y at 270 in both cases.
        Assert.InRange(Quaternion.Angle(scoop.transform.localRotation, Quaternion.Euler(250f, 270f, 0f)), 0f, 1f);
        // Bar 0.5 leaves the arm where it stopped, while the scoop bar at 0 tilts the scoop to its
        // other end.
        armBar.value = 0.5f;
        scoopBar.value = 0f;
        Engine.Run(3f);
        Assert.InRange(arm.transform.localPosition.y, -2.2f, -2f);
        Assert.InRange(Quaternion.Angle(scoop.transform.localRotation, Quaternion.Euler(290f, 270f, 0f)), 0f, 1f);
        scoopBar.value = 0.5f;
        Engine.Run(0.2f);
        // With both bars at 0.5, the sound is expected to stop within 0.2 seconds.
        Assert.False(sound.isPlaying);
        NoExceptions();
    }

    [Fact]
    public void ScoopFillsInItsZoneAndEmptiesOverTheTruckOnce()
    {
        // These are filled inside the build callback, which runs when the scene loads, so they are
        // declared outside it.
        GameObject scoop = null, fill = null, door = null, ground = null;
        ScoopController sc = null;
        Game(build: () =>
        {
            var ex = Find("Excavator");
            // The scoop trigger sits at y -0.3, inside the zone at z 10 and below the ground plane
            // at height 0.
            scoop = Box(Make("Scoop", ex, 0f, -0.3f, 10f), 1f, true, "Scoop");
            scoop.AddComponent<Deformer>().canDeform = false;
            fill = Make("Earth", scoop);
            fill.SetActive(false);
            door = Make("Door", scoop);
            sc = ex.AddComponent<ScoopController>();
            sc.keyEmptyScoop = "EMPTY";
            sc.keyOverTruckGround = "OVER_TRUCK";
            Set(sc, "scoop", scoop, "excavator", ex.transform, "ground", fill, "groundEffect", scoop.AddComponent<ParticleSystem>(), "scoopDoor", door.transform);
            Set(scoop.AddComponent<ScoopTrigger>(), "scoopController", sc);
            Box(Make("Zone", null, 0f, 0f, 10f), 4f, true, "CorrectZone");
            ground = Ground(0f, 0f, 10f);
            // The truck trigger stands 10 units along x from the zone, and EarthDelivered reacts
            // to the Scoop tag given above.
            var truck = Box(Make("Truck", null, 10f, 0f, 10f), 3f, true);
            Set(truck.AddComponent<EarthDelivered>(), "scoopController", sc, "tagOfCollider", "Scoop");
        });
        Engine.Run(0.2f);
        // Inside the zone the scoop is expected to fill and the plane to sink to the scoop's -0.3.
        Assert.True(fill.activeSelf);
        Assert.InRange(Lowest(ground), -0.31f, -0.29f);
        scoop.transform.position = new Vector3(10f, 1.5f, 10f);
        Engine.Run(0.2f);
        Assert.True(fill.activeSelf);
        // Over the truck nothing is reported and the earth stays in until the door is opened.
        Assert.Empty(keys);
        sc.OnOpenScoopDoorButton();
        Engine.Run(0.5f);
        // Opening the door over the truck is expected to report OVER_TRUCK and then EMPTY, hide
        // the earth, and swing the door to 60 degrees about x; a second press closes it.
        Assert.Equal(new[] { "OVER_TRUCK", "EMPTY" }, keys);
        Assert.False(fill.activeSelf);
        Assert.InRange(Quaternion.Angle(door.transform.localRotation, Quaternion.Euler(60f, 0f, 0f)), 0f, 0.1f);
        sc.OnOpenScoopDoorButton();
        Engine.Run(0.5f);
        Assert.InRange(Quaternion.Angle(door.transform.localRotation, Quaternion.identity), 0f, 0.1f);
        NoExceptions();
    }

    /// <summary>
    /// PileDriver's build callback fills these and the pile driver tests read them; xUnit makes a
    /// new instance per test, so each test gets its own bars.
    /// </summary>
    GameObject drill, tower, tube, ground, anchor;
    Scrollbar drillBar = Bar(), tubeBar = Bar();
    Button button;

    // A pile driver whose drill (with its Deformer and InCorrectZone) stands in a CorrectZone over
    // the ground; the zone reports PILE_ZONE, the driver listens for the key given.
    void PileDriver(string key)
    {
        Game(build: () =>
        {
            // The body sits at y -150 with parts at local y 150 and above, so the drill starts at
            // world height 0, 4 above the ground at -4.
            var pd = Make("PileDriver", null, 30f, -150f, 0f);
            pd.AddComponent<Rigidbody>();
            tower = Make("Tower", pd);
            drill = Box(Make("Drill", pd, 0f, 150f, 0f), 1f, true);
            drill.GetComponent<BoxCollider>().size = new Vector3(1f, 10f, 1f);
            drill.AddComponent<Deformer>();
            Set(drill.AddComponent<InCorrectZone>(), "messageInZone", "PILE_ZONE");
            tube = Make("Tube", pd, 0f, 160f, 0f);
            var tross = Make("Tross", pd, 0f, 170f, 0f);
            Make("End", tross, 0f, -1f, 0f);
            anchor = Box(Make("TubeAnchor", pd, 3f, 150f, 0f), 1f, false, "TubeAnchor");
            var mat = new Material((Shader)null);
            // At speedDrill 5 the drill covers its 130 to 150 range in 4 seconds; at
            // speedMovTubing 5 the tube covers 155 to 170 in 3. One material serves both tracks.
            Set(pd.AddComponent<PileDriverController>(), "tower", tower.transform, "drill", drill.transform, "leftTrack", mat, "rightTrack", mat,
                "hook", Make("Hook", pd).transform, "trossAnchor", tross.transform, "tross", tross.transform, "tube", tube.transform,
                "speedTower", 10f, "speedDrill", 5f, "speedRotDrill", 90f, "minDrillPosition", 130f, "maxDrillPosition", 150f, "maxTrosLength", 20f,
                "minTubePosition", 155f, "maxTubePosition", 170f, "speedMovTubing", 5f, "drillControls", drillBar, "tubeControls", tubeBar,
                "hookCraneControl", Bar(), "hydraulicSound", Sound(pd), "keyInCorrectZone", key);
            Box(Make("Zone", null, 30f, -4f, 0f), 4f, true, "CorrectZone");
            ground = Ground(30f, -4f, 0f);
            button = Scenes.Make<Button>("DrillButton");
            button.gameObject.AddComponent<ButtonSettings>();
        });
        Work();
    }

    [Fact]
    public void PileDriverDrillsInItsZoneLocksTowerAndButtonsUnderGroundAndTakesTheTube()
    {
        // PILE_ZONE matches the drill's InCorrectZone messageInZone, so the driver takes the zone
        // as its own.
        PileDriver("PILE_ZONE");
        Axis("PileDriverHorizontal", 1f);
        drillBar.value = 0f;
        Engine.Run(0.5f);
        // After 0.5 s the tower has turned 10 × 0.5 = 5 degrees and the drill has dropped to 150 −
        // 2.5 = 147.5. The drill's 90 × 0.5 = 45 degree turn reads backwards as about 315.
        Assert.InRange(tower.transform.eulerAngles.y, 4.5f, 5.5f);
        Assert.InRange(drill.transform.localPosition.y, 147f, 148f);
        Assert.InRange(drill.transform.localEulerAngles.y, 300f, 320f);
        Assert.True(button.interactable);
        Engine.Run(1f);
        // At 1.5 s the tower has turned about 15 degrees; while the drill is down it is expected
        // to stay at exactly that angle, with the button off.
        float turned = tower.transform.eulerAngles.y;
        Engine.Run(4f);
        Assert.False(button.interactable);
        Assert.Equal(turned, tower.transform.eulerAngles.y);
        // After four seconds at 5 per second the drill rests at 130, which is world height -20 and
        // 16 below the ground, so the ground is expected dug below -5.
        Assert.InRange(drill.transform.localPosition.y, 129.9f, 130f);
        Assert.True(Lowest(ground) < -5f);
        drillBar.value = 1f;
        Engine.Run(5f);
        // Five seconds at 5 per second bring the drill back to 150 and make the button usable
        // again.
        Assert.True(button.interactable);
        Assert.InRange(drill.transform.localPosition.y, 150f, 150.1f);

        var pile = Box(Make("Pile", null, 40f), 1f, true);
        pile.AddComponent<CargoSettings>().key = "TUBE_SET";
        pile.AddComponent<TubeController>().tagToAttachCargo = "TubeAnchor";
        Engine.Frame();
        // The pile moves onto the anchor after one frame, and TubeController is expected to parent
        // it to the object tagged TubeAnchor.
        pile.transform.position = anchor.transform.position;
        Engine.Run(0.1f);
        Assert.Same(anchor.transform, pile.transform.parent);
        // Broadcasting the pile's own key TUBE_SET is expected to release it from the anchor and
        // stop it moving.
        Messenger<string, int>.Broadcast("ACTION_DONE", "TUBE_SET", 1);
        Assert.Null(pile.transform.parent);
        Assert.False(pile.GetComponent<CargoSettings>().canMove);
        NoExceptions();
    }

    [Fact]
    public void PileDriverOutOfItsZoneLeavesTheGroundAndTheTubeBoundsTheDrill()
    {
        // OTHER_ZONE differs from PILE_ZONE: the drill still reaches 130, but the ground is
        // expected to stay at -4.
        PileDriver("OTHER_ZONE");
        drillBar.value = 0f;
        tubeBar.value = 0f;
        Engine.Run(5f);
        Assert.InRange(drill.transform.localPosition.y, 129.9f, 130f);
        Assert.Equal(-4f, Lowest(ground));
        // At 5 per second the tube takes one second to fall from 160 to its 155 minimum.
        Assert.InRange(tube.transform.localPosition.y, 154.9f, 155f);
        drillBar.value = 1f;
        Engine.Run(5f);
        // At 5 per second the drill would pass 145 after 3 seconds and reach 150 after 4. With the
        // tube held at 155 it is expected to stop near 145, 10 below the tube.
        Assert.InRange(drill.transform.localPosition.y, 144.8f, 145.1f);
        drillBar.value = 0.5f;
        tubeBar.value = 1f;
        Engine.Run(4f);
        // Climbing from 155 to 170 at 5 per second takes 3 of the 4 seconds given.
        Assert.InRange(tube.transform.localPosition.y, 170f, 170.1f);
        NoExceptions();
    }

    [Fact]
    public void PileDriverAndTrackedMachineScrollTheirTracksBackWhileReversing()
    {
        // The pile driver serves here as a second tracked machine; it and the car both move back
        // at 2 units per second.
        PileDriver("PILE_ZONE");
        Work();
        var pd = Find("PileDriver");
        var car = Make("Car", null, 0f, 0f, 60f).AddComponent<Rigidbody>();
        var track = new Material((Shader)null);
        Set(car.gameObject.AddComponent<TracksMachinesController>(), "leftTrack", track, "rightTrack", new Material((Shader)null));
        car.velocity = pd.GetComponent<Rigidbody>().velocity = new Vector3(0f, 0f, -2f);
        Axis("PileDriverMovingVertical", -1f);
        Axis("ExcavatorMovingVertical", -1f);
        Engine.Run(1f);
        // After one second of reversing, the pile driver's left track is expected near 4 in y and
        // the car's near 2 in x.
        Assert.InRange(Get<Material>(pd.GetComponent<PileDriverController>(), "leftTrack").mainTextureOffset.y, 3.9f, 4.1f);
        Assert.InRange(track.mainTextureOffset.x, 1.9f, 2.1f);
        NoExceptions();
    }

    [Fact]
    public void PumpTurnsBendsArmWithinLimitsStopsOnHitAndPoursThroughTheHose()
    {
        GameObject tower = null, arm = null, hose = null, obstacle = null, spray = null;
        Scrollbar bar = Bar(1f);
        ConcreteFill fill = null;
        Game(build: () =>
        {
            var pump = Make("Pump", null, -30f, 0f, 30f);
            pump.AddComponent<Rigidbody>();
            tower = Make("Tower", pump);
            arm = Make("Arm", tower, 0f, 2f, 0f);
            // DetectCollision sits on the sensor 3 units up the arm; the test expects it to stop
            // the arm when the wall is placed on it.
            Set(Box(Make("Sensor", arm, 0f, 3f, 0f), 1f, true).AddComponent<DetectCollision>(), "arm", arm);
            hose = Make("Hose", arm, 0f, 5f, 0f);
            hose.transform.localRotation = Quaternion.Euler(0f, 0f, 90f);
            spray = Make("Spray", hose);
            spray.SetActive(false);
            // The arm bends about x between -20 and 40 degrees at 30 degrees per second, which
            // gives the traces below.
            var input = new ArmInput { arm = arm.transform, parent = tower.transform, input = bar, xRotAxis = true, minAngle = -20f, maxAngle = 40f, speed = 30f };
            // The form's layer 8 is the one bit set in objectOnConcreteLayer.
            Set(pump.AddComponent<PumpController>(), "tower", tower.transform, "concreteSpray", spray, "concreteHose", hose.transform, "hoseEnd", Make("End", hose, 0f, -2f, 0f).transform,
                "speedTower", 10f, "speedHose", 5f, "armsInputs", new[] { input }, "objectOnConcreteLayer", (LayerMask)(1 << 8), "hydraulicSound", Sound(pump));
            var form = Box(Make("Form", null, -30f, 0f, 30f), 6f);
            form.layer = 8;
            fill = form.AddComponent<ConcreteFill>();
            fill.needToFill = 10;
            fill.missionKey = "POURED";
            // The wall starts 50 units up, out of the arm's reach.
            obstacle = Box(Make("Wall", null, 0f, 50f, 0f), 1f);
        });
        Work();
        Axis("ConcretePumpHorizontal", 1f);
        Engine.Run(1f);
        Assert.InRange(tower.transform.eulerAngles.y, 9.5f, 10.5f);
        Axis("ConcretePumpHorizontal", 0f);
        Engine.Run(2f);
        // Two seconds at 30 per second would give 60 degrees, so the arm stops at its 40 maximum.
        Assert.InRange(arm.transform.localEulerAngles.x, 39f, 40f);
        bar.value = 0f;
        Engine.Run(1f);
        // One second down from 40 at 30 per second gives 10.
        Assert.InRange(arm.transform.localEulerAngles.x, 9f, 11f);
        obstacle.transform.position = arm.transform.TransformPoint(0f, 3f, 0f);
        Engine.Frame();
        float angle = arm.transform.localEulerAngles.x;
        Engine.Run(0.5f);
        // With the wall on the sensor, the arm keeps its angle for 0.5 s even though the bar still
        // points down.
        Assert.Equal(angle, arm.transform.localEulerAngles.x);
        bar.value = 1f;
        Engine.Run(0.5f);
        // Raising is still allowed: half a second at 30 per second adds 15.
        Assert.InRange(arm.transform.localEulerAngles.x, angle + 14f, angle + 16f);
        bar.value = 0.5f;

        FindAny("Canvas").AddComponent<HoseButton>().Click();
        Engine.Run(2f);
        Assert.InRange(Quaternion.Angle(hose.transform.rotation, Quaternion.Euler(Vector3.down)), 0f, 1f);
        // Aiming the hose sends no key; pouring starts only with the concrete button.
        Assert.Empty(keys);
        FindAny("Canvas").AddComponent<ConcreteButton>().Click();
        Engine.Run(1f);
        Assert.True(spray.activeSelf);
        // Pouring into the form is expected to report its mission key POURED within a second.
        Assert.Equal(new[] { "POURED" }, keys);
        NoExceptions();
    }

    [Fact]
    public void HookLiftsACopyOfTheCargoPlacedByItsKindAndTheRopeJoinsIt()
    {
        // The hook is expected to lift a copy of this prefab, named by the attach point's
        // cargoType, and not the Cargo object itself.
        var prefab = Box(Make("Tube"), 1f, true);
        prefab.AddComponent<MeshRenderer>();
        prefab.AddComponent<CargoSettings>().cargoType = CargoSettings.CargoType.Tube;
        Engine.MakePrefab(prefab);
        var hook = Box(Make("Hook", null, 0f, 10f, 0f), 1f, true);
        hook.AddComponent<Rigidbody>().isKinematic = true;
        var crane = hook.AddComponent<HookController>();
        Set(crane, "hook", hook);
        Set(hook.AddComponent<HookTrigger>(), "hookController", crane, "keyHooked", "HOOKED");
        var rope = Make("Rope", null, 0f, 20f, 0f);
        var line = rope.AddComponent<LineRenderer>();
        Set(rope.AddComponent<TrosController>(), "hook", hook.transform, "tross", rope.transform, "trossRenderer", line);
        Box(Make("Cargo"), 2f, true, "CargoAttach").AddComponent<AttachCargo>().cargoType = prefab;
        Engine.Run(0.1f);
        Assert.Empty(keys);
        // Lowered to y 1, the hook's trigger overlaps the 2-unit cargo trigger at the origin, and
        // HOOKED is expected once.
        hook.transform.position = new Vector3(0f, 1f, 0f);
        Engine.Run(0.1f);
        Assert.Equal(new[] { "HOOKED" }, keys);
        var copy = crane.objectAttached;
        Assert.Same(hook.transform, copy.transform.parent);
        // The copy is expected to be solid and non-kinematic, on layer 25, and to follow the hook.
        Assert.True(copy.layer == 25 && !copy.GetComponent<Collider>().isTrigger && !copy.GetComponent<Rigidbody>().isKinematic);
        Assert.Same(hook, copy.GetComponent<FollowTarget>().target);
        Assert.InRange(Quaternion.Angle(copy.transform.rotation, Quaternion.Euler(270f, 0f, 0f)), 0f, 0.1f);
        hook.transform.position = new Vector3(5f, 6f, 0f);
        Engine.Frame();
        // One frame after the hook moves to (5, 6, 0), the copy is expected at (5, 5.1, -1.5) and
        // the line to run from the rope to the hook.
        Assert.InRange(Vector3.Distance(copy.transform.position, new Vector3(5f, 5.1f, -1.5f)), 0f, 0.01f);
        Assert.Equal(rope.transform.position, line.GetPosition(0));
        Assert.Equal(hook.transform.position, line.GetPosition(1));
        NoExceptions();
    }

    /// <summary>
    /// The Truck builder fills these, and TipUntilEmptied and the truck tests read them.
    /// </summary>
    ParticleSystem earth;
    GameObject contains;

    // A dump truck of the given type, its container at rest at the given angle and full of earth,
    // standing on a drop place or beside it, in a level whose first step has the given key.
    Scrollbar Truck(VehicleType type, float rest, float min, float max, bool onDropPlace, string key)
    {
        // Made outside the callback so it can be returned; it starts at the neutral 0.5.
        var bar = Bar();
        Game(key, 1, () =>
        {
            var truck = Box(Make("Dumper", null, 0f, 0f, -40f), 2f, false, "Dumper");
            truck.AddComponent<Rigidbody>();
            truck.AddComponent<Vehicle>().typeOfVehicle = type;
            var container = Make("Container", truck);
            container.transform.localEulerAngles = new Vector3(rest, 0f, type == VehicleType.TruckBig ? 180f : 0f);
            contains = Make("Contains", container);
            earth = Make("Earth", contains).AddComponent<ParticleSystem>();
            var c = truck.AddComponent<TruckBigContainerController>();
            c.ContainerControls = bar;
            c.Container_t = container.transform;
            c.Container_door_t = Make("Door", container).transform;
            c.Contains = contains;
            c.minAngle = min;
            c.maxAngle = max;
            // The drop place sits under the truck at x 0, or 20 units aside when onDropPlace is
            // false.
            var drop = Box(Make("DropPlace", null, onDropPlace ? 0f : 20f, 0f, -40f), 4f, true);
            Set(drop.AddComponent<GroundDrop>(), "truckController", c, "tagOfCollider", "Dumper");
        });
        return bar;
    }

    /// <summary>
    /// Waits up to 900 frames for the earth to start pouring, then checks the timing: the load is
    /// still there 1.1 seconds later and gone by 1.3.
    /// </summary>
    void TipUntilEmptied(Scrollbar bar, float value)
    {
        bar.value = value;
        // The loop ends as soon as the earth plays; if it never does, the following assert fails.
        for (int i = 0; i < 900 && !earth.isPlaying; i++)
            Engine.Frame();
        Assert.True(earth.isPlaying);
        Engine.Run(1.1f);
        Assert.True(contains.activeSelf);
        Engine.Run(0.2f);
        Assert.False(contains.activeSelf);
    }

    [Fact]
    public void BigTruckTipsItsContainerAndEmptiesOnTheDropPlace()
    {
        // Bar 1 tips the container up from its rest at 85. Emptying is expected to finish the step
        // keyed "empty container 1" and move on to ZONE_2.
        var bar = Truck(VehicleType.TruckBig, 85f, 45f, 90f, true, "empty container 1");
        Engine.Run(1f);
        Assert.True(contains.activeSelf && !earth.isPlaying);
        TipUntilEmptied(bar, 1f);
        var angle = FindAny("Container").transform.localEulerAngles.x;
        // The container is expected to rest between its 45 minimum and 70.
        Assert.InRange(angle, 45f, 70f);
        Assert.Equal("ZONE_2", Managers.Missions.thisMission.key);
        Assert.False(FindAny("LosePanel").activeSelf);
        NoExceptions();
    }

    [Fact]
    public void BelazTipsByItsOwnAnglesAndLosesOutsideAnEmptyContainerStep()
    {
        // A null key keeps the first step's built key; the Belaz rests at 355 and tips with bar 0
        // toward its 300 minimum.
        var bar = Truck(VehicleType.Belaz, 355f, 300f, 356f, true, null);
        TipUntilEmptied(bar, 0f);
        Assert.InRange(FindAny("Container").transform.localEulerAngles.x, 300f, 325f);
        // Emptying when the step's key does not match is expected to show the lose panel and leave
        // the mission at ZONE_1.
        Assert.True(FindAny("LosePanel").activeSelf);
        Assert.Equal("ZONE_1", Managers.Missions.thisMission.key);
        NoExceptions();
    }

    [Fact]
    public void DiggingMachineScoopDigsTheGroundAndItsDigZoneReportsOnlyWhileOn()
    {
        GameObject kdm = null, scoop = null, ground = null;
        Game(build: () =>
        {
            kdm = Box(Make("KDM"), 2f, false, "Player");
            kdm.AddComponent<Rigidbody>();
            kdm.AddComponent<Vehicle>().typeOfVehicle = VehicleType.KruppDiggingMachine;
            scoop = Box(Make("Scoop", kdm, 0f, 0f, 3f), 1f);
            var teeth = Box(Make("Teeth", scoop, 0f, -0.3f, 0f), 1f, true);
            teeth.AddComponent<Deformer>().enabled = false;
            teeth.AddComponent<KDMScoopTrigger>();
            var control = kdm.AddComponent<KDMScoopControl>();
            control.Scoop = scoop.transform;
            control.ScoopeCollider = scoop.GetComponent<Collider>();
            control.speed = 10f;
            var game = FindAny("Managers").GetComponent<GameManager>();
            // The machine joins the game manager's vehicles and every step becomes a
            // digging-machine mission; the test then expects it to be the player.
            game.vehicles = game.vehicles.Append(kdm.GetComponent<Vehicle>()).ToArray();
            foreach (var step in FindAny("Level 1").GetComponent<MultiMission>().multiMission)
                step.missionType = MissionManager.MissionType.KruppDiggingMachine;
            FindAny("Zone 1").GetComponent<FinishReached>().isDigTypeMission = true;
            ground = Ground(0f, 0f, 20f);
        });
        Assert.Same(kdm, Managers.Player.player);
        Box(Make("Rock", null, 0f, 0f, 20f), 1f).AddComponent<Rigidbody>().isKinematic = true;
        // ActivateScope toggles: on here, then off 0.05 seconds later, so the scoop is off when
        // the machine moves.
        kdm.GetComponent<KDMScoopControl>().ActivateScope();
        Engine.Run(0.05f);
        kdm.GetComponent<KDMScoopControl>().ActivateScope();
        Assert.Empty(keys);
        // At z 17 the scoop, 3 units ahead, is over the ground at z 20; while it is off nothing is
        // reported and the ground stays at 0.
        kdm.transform.position = new Vector3(0f, 0f, 17f);
        Engine.Run(0.5f);
        Assert.Empty(keys);
        Assert.Equal(0f, Lowest(ground));
        // Switched on again, the scoop is expected to drop its collider and tip to about 355
        // degrees. The ground should dig to the teeth's -0.3, with ZONE_1 reported and the mission
        // moving to ZONE_2.
        kdm.GetComponent<KDMScoopControl>().ActivateScope();
        Engine.Run(0.5f);
        Assert.False(scoop.GetComponent<Collider>().enabled);
        Assert.InRange(scoop.transform.localEulerAngles.x, 354f, 356f);
        Assert.InRange(Lowest(ground), -0.31f, -0.29f);
        Assert.Contains("ZONE_1", keys);
        Assert.Equal("ZONE_2", Managers.Missions.thisMission.key);
        NoExceptions();
    }

    [Fact]
    public void DiggingMachineScoopSwitchedOffInTheGroundDigsNoMore()
    {
        var kdm = Make("KDM");
        kdm.AddComponent<Rigidbody>();
        var control = kdm.AddComponent<KDMScoopControl>();
        control.Scoop = Box(Make("Scoop", kdm), 1f).transform;
        control.ScoopeCollider = control.Scoop.GetComponent<Collider>();
        var teeth = Box(Make("Teeth", control.Scoop.gameObject, 0f, -0.3f, 0f), 1f, true);
        teeth.AddComponent<Deformer>().enabled = false;
        teeth.AddComponent<KDMScoopTrigger>();
        var ground = Ground(0f, 0f, 0f);
        // On for 0.5 s at y 0 the teeth dig to -0.3; then the scoop is switched off and the
        // machine lowered 0.1, which would put the teeth at -0.4.
        control.ActivateScope();
        Engine.Run(0.5f);
        control.ActivateScope();
        Engine.Run(0.1f);
        kdm.transform.position = new Vector3(0f, -0.1f, 0f);
        Engine.Run(0.5f);
        // The ground stays at the -0.3 dug while the scoop was on.
        Assert.InRange(Lowest(ground), -0.31f, -0.29f);
        NoExceptions();
    }

    [Fact]
    public void DozerLowersTheGroundAndGroundSmoothReportsOnce()
    {
        var plane = Ground(0f, 0f, 0f);
        plane.AddComponent<GroundSmooth>().key = "SMOOTH";
        var dozer = Make("Dozer", null, -10f).AddComponent<Rigidbody>();
        Box(Make("Blade", dozer.gameObject, 0f, -0.2f, 0f), 1f, true).AddComponent<Deformer>().radius = 4.5f;
        // Starting from x -10 at 5 per second, the dozer reaches x -2.5 after 1.5 s. The plane is
        // then expected lowered to the blade's -0.2, with no report yet.
        dozer.velocity = new Vector3(5f, 0f, 0f);
        Engine.Run(1.5f);
        Assert.InRange(Lowest(plane), -0.21f, -0.19f);
        Assert.Empty(keys);
        Engine.Run(4f);
        // Four more seconds cross the plane, and SMOOTH is expected exactly once.
        Assert.Equal(new[] { "SMOOTH" }, keys);
        NoExceptions();
    }

    [Fact]
    public void HitTreeFallsAsABodySmallObjectsGetPhysicsTreesComeBackAndTracksScroll()
    {
        var prefab = Box(Make("TreeBody"), 1f);
        Engine.MakePrefab(prefab);
        var data = new TerrainData { size = new Vector3(100f, 10f, 100f), treePrototypes = new[] { new TreePrototype { prefab = prefab } } };
        // The terrain is 100 wide and placed at (-50, 0, -50), so the normalized 0.5 puts the tree
        // at the world origin, the same spot as the Tree collider at local (50, 0, 50).
        data.treeInstances = new[] { new TreeInstance { position = new Vector3(0.5f, 0f, 0.5f), widthScale = 1f, heightScale = 1f, rotation = 30f } };
        var terrain = Make("Terrain", null, -50f, 0f, -50f);
        terrain.AddComponent<Terrain>().terrainData = data;
        terrain.AddComponent<TerrainCollider>().terrainData = data;
        var tree = Box(Make("Tree", terrain, 50f, 0f, 50f), 1f, false, "Terrain");
        tree.AddComponent<TreeIds>();
        var stone = Box(Make("Stone", null, 5f), 1f);
        stone.layer = LayerMask.NameToLayer("SmallObjects");
        var car = Box(Make("Car", null, -5f), 1f);
        // Starting at x -5 and moving at 5 per second, the car reaches the tree near one second in
        // and the stone at x 5 near two.
        car.AddComponent<Rigidbody>().velocity = new Vector3(5f, 0f, 0f);
        car.AddComponent<ObjectsPhysicsAdd>().terrain = terrain.GetComponent<Terrain>();
        Material left = new Material((Shader)null), right = new Material((Shader)null);
        Set(car.AddComponent<TracksMachinesController>(), "leftTrack", left, "rightTrack", right);
        Axis("ExcavatorMovingHorizontal", 1f);
        Engine.Run(0.5f);
        // After 0.5 s the car is at x -2.5, short of the tree, so the tree is still intact.
        Assert.True(tree.GetComponent<Collider>().enabled);
        Assert.Equal(1f, data.GetTreeInstance(0).heightScale);
        Engine.Run(1f);
        // By 1.5 s the tree collider is off and the instance flattened. A body is spawned at the
        // origin with a 30 degree heading and frozen rotation.
        Assert.False(tree.GetComponent<Collider>().enabled);
        Assert.Equal(0f, data.GetTreeInstance(0).heightScale);
        var fallen = terrain.transform.Find("TreeBody(Clone)");
        Assert.Equal(Vector3.zero, fallen.position);
        Assert.Equal(30f, fallen.eulerAngles.y, 3);
        Assert.True(fallen.GetComponent<Rigidbody>().freezeRotation);
        Assert.Null(stone.GetComponent<Rigidbody>());
        Engine.Run(0.5f);
        // Once the car reaches it, the stone on the SmallObjects layer is expected to have a
        // non-kinematic Rigidbody.
        Assert.False(stone.GetComponent<Rigidbody>().isKinematic);
        // Moving with the horizontal axis held, the tracks are expected to end at offsets -16 and
        // -4 in x.
        Assert.Equal(-16f, left.mainTextureOffset.x, 1);
        Assert.Equal(-4f, right.mainTextureOffset.x, 1);
        UnityEngine.Object.Destroy(car);
        Engine.Frame();
        // Destroying the car is expected to restore the tree instance's height within a frame.
        Assert.Equal(1f, data.GetTreeInstance(0).heightScale);
        NoExceptions();
    }
}
