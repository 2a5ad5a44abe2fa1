/*
 * Runs the game without a window through Program and Engine. Each test starts from a reset engine
 * and a fixed random seed, builds a level, then drives it with key presses, held keys and mouse
 * moves while stepping fixed-length frames. It checks the results on transforms, rigidbody
 * velocities, active flags and console output. Because every test shares the engine's static
 * state, tests must not run side by side.
 */
using System;
using System.IO;
using UnityEngine;
using UnityEngine.InputSystem;
using Xunit;

// The engine's state is static: the tests run one at a time, each from an empty scene.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class GameTests
{
    /// <summary>
    /// A fresh scene and the same seed for every test make spawn choices repeat from run to run.
    /// </summary>
    public GameTests()
    {
        Engine.Reset();
        UnityEngine.Random.InitState(1);
    }

    /// <summary>
    /// Output is captured only for the duration of act. The finally block restores the console even
    /// if act throws, so later tests never write into a discarded StringWriter.
    /// </summary>
    private static string Log(Action act)
    {
        TextWriter console = Console.Out;
        var log = new StringWriter();
        Console.SetOut(log);
        try { act(); }
        finally { Console.SetOut(console); }
        return log.ToString();
    }

    /// <summary>
    /// The last done() call counts a condition that becomes true on the final frame. It also keeps
    /// a condition that was already true before the first frame from reporting false.
    /// </summary>
    private static bool RunUntil(Func<bool> done, float seconds)
    {
        for (float t = 0f; t < seconds && !done(); t += Program.Step)
            Engine.Frame(Program.Step);
        return done();
    }

    // The angle in the horizontal plane between the needle and the way to the target.
    private static float NeedleAngle(Level level, Transform target)
    {
        Vector3 a = level.Needle.forward, b = target.position - level.Needle.position;
        // Zeroing y keeps any height difference between needle and target from adding to the
        // angle. The clamp keeps a rounding excess over 1 from sending Acos to NaN.
        a.y = b.y = 0f;
        return MathF.Acos(Math.Clamp(Vector3.Dot(a.normalized, b.normalized), -1f, 1f)) * Mathf.Rad2Deg;
    }

    [Fact]
    public void HoldingWWalksAt8AndSprintAt16()
    {
        var level = Level.Build();
        var body = level.Player.GetComponent<Rigidbody>();
        Keyboard.current.Set("w", true);
        Program.Run(0.1f);
        // Reading z treats +z as the player's forward at the start of the level. The speed is
        // compared to 3 decimal places.
        Assert.Equal(8f, body.linearVelocity.z, 3);
        Keyboard.current.Set("leftShift", true);
        Program.Run(0.1f);
        Assert.Equal(16f, body.linearVelocity.z, 3);
    }

    [Fact]
    public void SpaceJumpsOnlyWhenGrounded()
    {
        var level = Level.Build();
        var body = level.Player.GetComponent<Rigidbody>();
        level.Player.transform.position = new Vector3(0f, 3f, 0f);
        Program.Run(0.1f);
        Program.Press("space");
        // The exact 0 shows that, while the player is placed at height 3, a press changes nothing.
        // Placed at height 1, the same press sets a vertical speed of 5.
        Assert.Equal(0f, body.linearVelocity.y);
        level.Player.transform.position = new Vector3(0f, 1f, 0f);
        Program.Run(0.1f);
        Program.Press("space");
        Assert.Equal(5f, body.linearVelocity.y, 3);
    }

    [Fact]
    public void MouseTurnsTheBodyAndPitchesTheCameraUpTo85()
    {
        var level = Level.Build();
        Program.Look(20f, 10f);
        // The assertions fix the scale and signs. An x move of 20 gives 10 degrees of yaw, and a y
        // move of 10 pitches up 5 degrees, which eulerAngles reports as 355 because it wraps into
        // 0 to 360. A y move of 1000 then stops at 275, that is -85, and -3000 stops at +85.
        Assert.Equal(10f, level.Player.transform.localEulerAngles.y, 2);
        Assert.Equal(355f, level.Camera.localEulerAngles.x, 2);
        Program.Look(0f, 1000f);
        Assert.Equal(275f, level.Camera.localEulerAngles.x, 2);
        Program.Look(0f, -3000f);
        Assert.Equal(85f, level.Camera.localEulerAngles.x, 2);
    }

    [Fact]
    public void EReachesTheDoorFromItsPanelAndFacingNothingDoesNothing()
    {
        var level = Level.Build();
        // Turning this far to the left points the ray at nothing. The next look turns back by the
        // same amount, so the player faces the door panel again.
        Program.Look(-180f, 0f);
        Assert.Contains("raycast missed", Log(() => Program.Press("e")));
        Program.Look(180f, 0f);
        Program.Press("e");
        Program.Run(0.6f);
        Assert.Equal(90f, level.Door.localEulerAngles.y, 2);
    }

    [Fact]
    public void DoorOpensAwayFromThePlayerAndTheNextUseClosesIt()
    {
        var level = Level.Build();
        Program.Press("e");
        Program.Run(0.2f);
        // A mid-range angle after 0.2 seconds shows that the door swings over time and does not
        // snap. It is fully open by 0.6 seconds.
        Assert.InRange(level.Door.localEulerAngles.y, 10f, 80f);
        Program.Run(0.4f);
        Assert.Equal(90f, level.Door.localEulerAngles.y, 2);
        Program.Press("e");
        Program.Run(0.6f);
        Assert.Equal(0f, level.Door.localEulerAngles.y, 2);

        // Standing on the far side and facing back makes the door open the other way, to 270
        // rather than 90.
        level.Player.transform.position = new Vector3(0f, 1f, 6f);
        level.Player.transform.localRotation = Quaternion.Euler(0f, 180f, 0f);
        Program.Press("e");
        Program.Run(0.6f);
        Assert.Equal(270f, level.Door.localEulerAngles.y, 2);
    }

    [Fact]
    public void LightSwitchTurnsOnAfterItsDelayCancelsWhileWaitingAndTurnsOff()
    {
        var level = Level.Build();
        Program.Look(180f, 0f);
        Program.Press("e");
        Program.Run(0.3f);
        Assert.False(level.Lamp.enabled);
        // The lever moves at once to +0.05, while the lamp stays off until its delay has passed,
        // somewhere between 0.3 and 1.6 seconds.
        Assert.Equal(0.05f, level.Lever.localPosition.z, 3);
        Program.Run(1.3f);
        Assert.True(level.Lamp.enabled);
        Program.Press("e");
        Assert.False(level.Lamp.enabled);

        // The second press comes before the delay ends. After it the lamp never lights, and the
        // lever is back at -0.05.
        Program.Press("e");
        Program.Press("e");
        Program.Run(2f);
        Assert.False(level.Lamp.enabled);
        Assert.Equal(-0.05f, level.Lever.localPosition.z, 3);
    }

    [Fact]
    public void CompassTurnsOnceWhenADangerAppearsThenPointsAtTheCloserOne()
    {
        var level = Level.Build();
        // One frame is enough for the spawner to place the first anomaly.
        Engine.Frame(Program.Step);
        Transform anomaly = level.Spawner.GetCurrentTarget();
        float widest = 0f;
        for (int i = 0; i < 60; i++, Engine.Frame(Program.Step))
            widest = MathF.Max(widest, NeedleAngle(level, anomaly));
        // Over 60 frames the needle passes more than 150 degrees from the target, which is its
        // turn when the danger appears. A second later it has settled within 2 degrees.
        Assert.True(widest > 150f);
        Program.Run(1f);
        Assert.True(NeedleAngle(level, anomaly) < 2f);
        // Switching the camera's object off and on runs the disable and enable path. The compass
        // must still track the danger afterwards.
        level.Camera.gameObject.SetActive(false);
        level.Camera.gameObject.SetActive(true);

        var near = new GameObject("Near");
        near.transform.position = new Vector3(-2f, 1f, 0f);
        near.AddComponent<DangerObject>();
        Program.Run(1f);
        Assert.True(NeedleAngle(level, near.transform) < 2f);
    }

    [Fact]
    public void CompassWithoutDangerSpinsOnOrPointsAtItsDefaultTarget()
    {
        var level = Level.Build();
        level.Spawner.gameObject.SetActive(false);
        Program.Run(0.5f);
        level.Camera.gameObject.SetActive(false);
        level.Camera.gameObject.SetActive(true);
        Vector3 before = level.Needle.forward;
        Program.Run(0.25f);
        // With no danger, the needle's direction changes by more than 60 degrees within 0.25
        // seconds.
        Assert.True(Vector3.Dot(before, level.Needle.forward) < 0.5f);

        Engine.Reset();
        var compass = new GameObject("Compass");
        // The compass is built inactive so that Engine.Set fills its fields before AddComponent's
        // delayed Awake and OnEnable run, which happens at SetActive(true).
        compass.SetActive(false);
        var needle = new GameObject("Needle").transform;
        needle.parent = compass.transform;
        var north = new GameObject("North").transform;
        north.position = new Vector3(5f, 0f, 0f);
        Engine.Set(compass.AddComponent<CompassController>(), ("_needle", needle), ("_defaultTarget", north));
        compass.SetActive(true);
        Program.Run(1f);
        // A forward x of 1 means the needle points from the origin straight at North, placed at
        // (5, 0, 0).
        Assert.Equal(1f, needle.forward.x, 3);
    }

    [Fact]
    public void SpawnerKeepsOneAnomalyAndReplacesItEveryInterval()
    {
        var level = Level.Build();
        Program.Run(0.1f);
        GameObject first = level.Spawner.currentActiveAnomaly;
        Assert.Equal("Ghost(Clone)", first.name);
        Assert.Contains(level.Spawner.spawnPoints, point => point.position == first.transform.position);
        Assert.Same(first.transform, level.Spawner.GetCurrentTarget());
        Program.Run(60f);
        // Comparing to null with == is true for an object that Destroy has removed.
        Assert.True(first == null);
        Assert.Same(level.Spawner.currentActiveAnomaly.transform, level.Spawner.GetCurrentTarget());
        // Exactly one danger stays registered after the replacement.
        Assert.Single(DangerObject.ActiveDangers);
    }

    [Fact]
    public void SpawnerWithEmptyArraysWarnsAndSpawnsNothing()
    {
        // A bare AddComponent gives the spawner empty serialized arrays, not null ones, so it
        // warns instead of failing.
        var spawner = new GameObject("Anomalies").AddComponent<AnomalyManager>();
        Assert.Contains("Warning:", Log(() => Program.Run(0.1f)));
        Assert.True(spawner.GetCurrentTarget() == null);
    }

    [Fact]
    public void BirdFliesToItsTargetAlongLocalXThenTurnsAround()
    {
        var level = Level.Build();
        // The exact comparison needs the bird to land exactly on x = 1, not only close to it.
        Assert.True(RunUntil(() => level.Bird.localPosition.x == 1f, 9.1f));
        Assert.Equal(0f, level.Bird.localEulerAngles.y);
        Assert.True(RunUntil(() => MathF.Abs(level.Bird.localEulerAngles.y - 180f) < 0.01f, 5.4f));
    }

    [Fact]
    public void TabPausesAndTabAgainResumes()
    {
        var level = Level.Build();
        Behaviour[] player = { level.Player.GetComponent<PlayerController>(), level.Player.GetComponent<PlayerCameraController>(), level.Player.GetComponent<PlayerInputManager>() };
        Program.Press("tab");
        Assert.Equal(0f, Time.timeScale);
        Assert.True(level.Menu.activeSelf);
        Assert.All(player, script => Assert.False(script.enabled));
        Assert.Equal(CursorLockMode.None, Cursor.lockState);
        Assert.True(Cursor.visible);
        Program.Press("tab");
        Assert.Equal(1f, Time.timeScale);
        Assert.False(level.Menu.activeSelf);
        Assert.All(player, script => Assert.True(script.enabled));
        Assert.Equal(CursorLockMode.Locked, Cursor.lockState);
    }

    [Fact]
    public void TriggerZoneSetsItsStatesAndShowsTheCanvasOnlyForThePlayer()
    {
        var level = Level.Build();
        var crate = new GameObject("Crate");
        crate.AddComponent<Rigidbody>();
        crate.AddComponent<BoxCollider>();
        // The crate has a body and a collider but is not the player. It sets the zone's states but
        // must leave the canvas hidden until the player walks backward into the zone.
        crate.transform.position = new Vector3(0f, 1f, -5f);
        Program.Run(0.1f);
        Assert.True(level.Shown.activeSelf);
        Assert.False(level.Hidden.activeSelf);
        Assert.False(level.Canvas.activeSelf);
        Keyboard.current.Set("s", true);
        Program.Run(0.6f);
        Assert.True(level.Canvas.activeSelf);
    }

    [Fact]
    public void LogoIntroPlaysItsSoundsInOrderThenLoadsTheMenu()
    {
        var intro = Intro.Play();
        Assert.Equal("Menu", Engine.LoadedScene);
        // The sounds must play in exactly this order, and Play returns only after the intro has
        // loaded the Menu scene.
        Assert.Equal(new[] { "_1", "_2", "_4", "_3", "_lightsound" }, intro.Played);
        Assert.Equal(-513.105f, intro.Parts[0].anchoredPosition.x, 3);
        Assert.All(intro.Images, image => Assert.Equal(1f, image.color.a));
    }
}
