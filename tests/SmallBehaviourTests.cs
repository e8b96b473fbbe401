/*
 * Frame-driven tests for small scene behaviours and tween demos. Add creates a component the way a
 * scene load does, with its inspector fields set first and an optional x position. Each test then
 * advances the engine by frames or seconds and checks transforms, materials, physics bodies or
 * console output. Several expectations are worked from Time.time after the run, and Near compares
 * vectors within a tolerance.
 */
using System;
using System.IO;
using System.Linq;
using DG.Tweening;
using EnumFlagsTest;
using UnityEngine;
using UnityEngine.UI;
using UnityStandardAssets.Water;
using Xunit;

// The small behaviours and demos, run on the frame.
public class SmallBehaviourTests : GameTest
{
    // Builds as a scene loads: Awake and OnEnable come after set has filled in the inspector values.
    static T Add<T>(Action<T> set = null, float x = 0f) where T : Component
    {
        // c is assigned inside the build callback, and the caller uses it only after Build has
        // returned.
        T c = null;
        Engine.Build(() =>
        {
            c = Scenes.Make<T>(typeof(T).Name);
            c.transform.position = new Vector3(x, 0f, 0f);
            set?.Invoke(c);
        });
        return c;
    }

    static Transform Point(float x, float z = 0f)
    {
        var t = Scenes.Make("Point").transform;
        t.position = new Vector3(x, 0f, z);
        return t;
    }

    static void Near(Vector3 expected, Vector3 actual, float eps = 0.01f)
    {
        // The default tolerance is 0.01, and tests with per-frame stepping pass a looser one.
        Assert.True(Vector3.Distance(expected, actual) < eps, expected + " != " + actual);
    }

    [Fact]
    public void ArrowFloatsAndSpins()
    {
        var arrow = Add<ArrowIsFloating>();
        Engine.Run(1f);
        // Height follows sin(Time.time). After one second the rotation is 60 degrees from a flip
        // about x.
        Near(new Vector3(0f, Mathf.Sin(Time.time), 0f), arrow.transform.position);
        Assert.Equal(60f, Quaternion.Angle(Quaternion.Euler(180f, 0f, 0f), arrow.transform.rotation), 1);
    }

    [Fact]
    public void BuzzerBobsByItsFactor()
    {
        var buzzer = Add<MoveBuzzer>(b => b.factor = 3, 2f);
        Engine.Run(0.5f);
        // With factor 3 the bob is 3·sin(t) on y, while x stays at the start value 2.
        Near(new Vector3(2f, 3f * Mathf.Sin(Time.time), 0f), buzzer.transform.position);
    }

    [Fact]
    public void MyRotationTurnsByItsRates()
    {
        var r = Add<MyRotation>(m => m.yRotation = 90f);
        Engine.Run(1f);
        // At 90 degrees per second, one second turns the object to 90 on y.
        Assert.Equal(90f, r.transform.eulerAngles.y, 1);
    }

    [Fact]
    public void ShipSailsForwardOnceEnabled()
    {
        var ship = Point(0f);
        // A yaw of 90 points forward along +x, so speed 3 for one second reaches x 3. The 0.1
        // tolerance covers frame steps.
        ship.rotation = Quaternion.Euler(0f, 90f, 0f);
        Add<MoveShip>(m => { m.trToMove = ship; m.speed = 3f; });
        Engine.Run(1f);
        Near(new Vector3(3f, 0f, 0f), ship.position, 0.1f);
    }

    [Fact]
    public void TargetLookFacesItsTarget()
    {
        var target = Point(5f, 5f);
        var look = Add<TargetLook>(t => t.target = target);
        Engine.Frame();
        // A target at (5, 0, 5) gives a forward of (1, 0, 1) normalized. Moving it to -x turns the
        // forward to the left on the next frame.
        Near(new Vector3(1f, 0f, 1f).normalized, look.transform.forward);
        target.position = new Vector3(-5f, 0f, 0f);
        Engine.Frame();
        Near(Vector3.left, look.transform.forward);
    }

    [Fact]
    public void TextTurnsAsTheMainCamera()
    {
        var cam = Scenes.Make<Camera>("Main Camera");
        cam.tag = "MainCamera";
        cam.transform.rotation = Quaternion.Euler(30f, 45f, 0f);
        var text = Add<TextLookInCamera>();
        Engine.Frame();
        Assert.True(cam.transform.rotation == text.transform.rotation);
    }

    [Fact]
    public void SmoothOnlyFollowClosesPartOfTheGapEachFrame()
    {
        var target = Point(60f);
        var follow = Add<SmoothOnlyFollow>(f => f.target = target);
        Engine.Frame();
        // One smoothed frame closes 1 of the 60 units. With smoothing off, the next frame lands on
        // the target.
        Near(new Vector3(1f, 0f, 0f), follow.transform.position);
        follow.isSmooth = false;
        Engine.Frame();
        Near(target.position, follow.transform.position);
    }

    [Fact]
    public void FollowPositionCopiesItsTargetOrTurnsOff()
    {
        var target = Point(4f);
        var follow = Add<FollowPosition>(f => f.target = target);
        var lost = Add<FollowPosition>();
        Engine.Frame();
        target.position = new Vector3(7f, 0f, 0f);
        Engine.Frame();
        Assert.Equal(target.position, follow.transform.position);
        // The follower without a target turns itself off rather than throwing.
        Assert.False(lost.enabled);
        NoExceptions();
    }

    [Fact]
    public void FollowTargetIsDestroyedPastThirtyUnits()
    {
        var target = Scenes.Make("Hook");
        // At exactly 30 units the follower survives, and at 31 it is destroyed. The destroyed
        // component then converts to false.
        var near = Add<FollowTarget>(f => f.target = target, 30f);
        var far = Add<FollowTarget>(f => f.target = target, 31f);
        Engine.Frame();
        Assert.True(near);
        Assert.False(far);
    }

    [Fact]
    public void PoliceLightsAlternateEveryInterval()
    {
        var blue = Scenes.Make("Blue");
        var red = Scenes.Make("Red");
        Add<PoliceCarLights>(p => { p.blueLight = blue; p.redLight = red; p.interval = 0.5f; });
        Engine.Frame();
        // Red is shown first. Colours swap only after the 0.5 s interval, so 0.45 s still shows
        // red and 0.55 s shows blue.
        Assert.True(red.activeSelf && !blue.activeSelf);
        Engine.Run(0.45f);
        Assert.True(red.activeSelf);
        Engine.Run(0.1f);
        Assert.True(blue.activeSelf && !red.activeSelf);
    }

    [Fact]
    public void DynamicGridSizesSquareCellsFromItsRect()
    {
        Engine.Build(() =>
        {
            var go = new GameObject("Grid", typeof(RectTransform), typeof(GridLayoutGroup));
            ((RectTransform)go.transform).sizeDelta = new Vector2(600f, 500f);
            go.GetComponent<GridLayoutGroup>().constraintCount = 3;
            go.AddComponent<DynamicGrid>().rows = 4;
        });
        Engine.Frame();
        var grid = Find("Grid").GetComponent<GridLayoutGroup>();
        // A 600 by 500 rect with 3 columns and 4 rows gives square 100 cells with a spacing of 16.
        Assert.Equal(new Vector2(100f, 100f), grid.cellSize);
        Assert.Equal(new Vector2(16f, 16f), grid.spacing);
    }

    [Fact]
    public void KostilBodyDampsSuddenVelocityAndTurning()
    {
        var body = Scenes.Make<Rigidbody>("Trailer");
        body.velocity = new Vector3(0f, 0f, 10f);
        body.angularVelocity = new Vector3(0f, 2f, 0f);
        Add<KostilBody>(k => k.SelfRigidbody = body);
        Engine.Run(0.1f);
        // After 0.1 s the sudden forward velocity is removed, and the y turning rate drops from 2
        // to about 0.1.
        Assert.Equal(Vector3.zero, body.velocity);
        Assert.InRange(body.angularVelocity.y, 0.09f, 0.1f);
    }

    [Fact]
    public void RemoveColliderAtStartDropsTheCollider()
    {
        var go = Add<RemoveColliderAtStart>(r => r.gameObject.AddComponent<BoxCollider>()).gameObject;
        Engine.Frame();
        Assert.Null(go.GetComponent<Collider>());
    }

    [Fact]
    public void AddWayPointToTSpawnsFourCorners()
    {
        var prefab = Engine.MakePrefab(Scenes.Make("WP"));
        Add<AddWayPointToT>(a => a.Waypoint = prefab, 10f);
        Engine.Frame();
        var spawned = UnityEngine.Object.FindObjectsOfType<Transform>().Where(t => t.name == "WP(Clone)").Select(t => t.position);
        // Four copies are placed at the corners 2 units from x 10, in the order (8, -2), (8, 2),
        // (12, 2), (12, -2).
        Assert.Equal(new[] { 8f, 8f, 12f, 12f }, spawned.Select(p => p.x));
        Assert.Equal(new[] { -2f, 2f, 2f, -2f }, spawned.Select(p => p.z));
    }

    [Fact]
    public void AddForceToSpherePushesItLeft()
    {
        var sphere = Add<Rigidbody>(r => r.gameObject.AddComponent<AddForceToSphere>());
        Engine.Run(0.1f);
        // After 0.1 s the push gives an x velocity of -2e7, and the body has moved left.
        Assert.Equal(-2e7f, sphere.velocity.x, 1);
        Assert.True(sphere.transform.position.x < 0f);
    }

    [Fact]
    public void AlphaChengerFadesBackAndForth()
    {
        var mat = new Material((Shader)null);
        var alpha = Add<AlphaChenger>(a => a.mat = mat);
        // Alpha starts at 0.6, reaches 0.1 at 1.5 s and is back at 0.6 at 2.5 s.
        Assert.Equal(0.6f, mat.color.a, 3);
        Engine.Run(1.5f);
        Assert.Equal(0.1f, mat.color.a, 1);
        Engine.Run(1f);
        Assert.Equal(0.6f, mat.color.a, 1);
        alpha.enabled = false;
        alpha.enabled = true;
        Engine.Run(1f);
        // After a re-enable, killing the material's tweens stops exactly one, so re-enabling does
        // not leave a second tween running.
        Assert.Equal(1, DOTween.Kill(mat));
    }

    [Fact]
    public void WaterTilePassesItselfAndTheCameraToItsWater()
    {
        var water = Scenes.Make<PlanarReflection>("Water");
        var waterBase = water.gameObject.AddComponent<WaterBase>();
        var cam = Scenes.Make<Camera>("Main Camera");
        cam.tag = "MainCamera";
        // The tile is a child of the water so it can find its PlanarReflection and WaterBase. The
        // renderer lets it take part in rendering, counted three times in 0.05 s.
        var tile = Scenes.Make<WaterTile>("Tile", water.transform);
        tile.gameObject.AddComponent<MeshRenderer>();
        Engine.Run(0.05f);
        Assert.Same(tile.transform, water.lastTile);
        Assert.Same(cam, waterBase.lastCamera);
        Assert.Equal(3, water.renderCount);
    }

    [Fact]
    public void EnumFlagsExampleLogsTheFlagsThatAreAllSet()
    {
        var output = new StringWriter();
        var console = Console.Out;
        // Console output is captured and restored before asserting, so a failing assertion does
        // not leave the writer swapped.
        Console.SetOut(output);
        Add<EnumFlagsExample>(e => e.Animal = AnimalType.Cat);
        Add<EnumFlagsExample>(e => e.Animal = AnimalType.Cat | AnimalType.Fish);
        Engine.Frame();
        Console.SetOut(console);
        // Cat alone logs one line, and Cat with Fish logs both the Cat line and the combined line.
        Assert.Equal(new[] { "Cat flag is set", "Cat flag is set", "Cat & Fish flags are set" },
            output.ToString().Split(Environment.NewLine, StringSplitOptions.RemoveEmptyEntries));
    }

    [Fact]
    public void BasicsMovesBothCubesThereAndBack()
    {
        var a = Point(0f);
        var b = Point(4f);
        Add<Basics>(s => { s.cubeA = a; s.cubeB = b; });
        Engine.Run(0.5f);
        // After 0.5 s both cubes are raised by 1 and shifted left by 1. By 2 s cube A is back at
        // the origin.
        Near(new Vector3(-1f, 1f, 0f), a.position);
        Near(new Vector3(3f, 1f, 0f), b.position);
        Engine.Run(1.5f);
        Near(Vector3.zero, a.position);
    }

    [Fact]
    public void SequencesRunTheStepsInTheirOrder()
    {
        var target = Point(1f);
        Add<Sequences>(s => s.target = target);
        Engine.Run(1f);
        // After 1 s the target has moved to (3, 2) with y scale 1. After 2 s it is at x 5 with y
        // scale 0.2 and turned 135 degrees on y.
        Near(new Vector3(3f, 2f, 0f), target.position);
        Assert.Equal(1f, target.localScale.y, 2);
        Engine.Run(1f);
        Near(new Vector3(5f, 2f, 0f), target.position);
        Assert.Equal(0.2f, target.localScale.y, 2);
        Assert.Equal(135f, target.eulerAngles.y, 1);
    }
}
