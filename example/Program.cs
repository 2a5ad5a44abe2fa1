// The start: it does the engine's part and no more. It builds the logo intro and then the level from
// the game's own classes, sets their serialized fields as a scene load would, runs frames at 60 per
// second of game time and feeds keyboard and mouse from typed commands. Blank objects stand for art.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class Program
{
    /// <summary>
    /// One host frame: 1/60 ≈ 0.0167 s. Engine.Frame adds it, times Time.timeScale, to a fixed-step
    /// store and runs FixedUpdate every Time.fixedDeltaTime (0.02 s), so six frames of 0.1 s give
    /// five fixed steps.
    /// </summary>
    public const float Step = 1f / 60f;

    public static void Run(float seconds)
    {
        // Whole frames are counted from the real seconds asked for. For example, "wait 1" runs 60
        // frames, 0.01 rounds 0.6 up to 1 frame, 0.005 rounds to 0 and runs none, and a negative
        // value runs none. Game time moves Step × Time.timeScale per frame, so at timeScale 0
        // frames still run but Time.time stands still.
        for (int i = (int)MathF.Round(seconds / Step); i > 0; i--)
            Engine.Frame(Step);
    }

    // Down for one frame, then up.
    public static void Press(string key)
    {
        // Engine.Frame reads the devices at its start, so the first frame sees the key down
        // (wasPressedThisFrame true) and the second sees it up. Without the second frame, the
        // release would only show at the next command's frame.
        Keyboard.current.Set(key, true);
        Engine.Frame(Step);
        Keyboard.current.Set(key, false);
        Engine.Frame(Step);
    }

    public static void Look(float dx, float dy)
    {
        // The delta waits in the mouse until the next frame's device update, lasts that one frame,
        // and is then cleared. Two Look calls therefore give two separate one-frame deltas, not
        // one summed delta.
        Mouse.current.Move(new Vector2(dx, dy));
        Engine.Frame(Step);
    }

    public static void Main()
    {
        // Makes float.Parse read "0.5" and every :F2 print with a dot, whatever the machine's
        // locale.
        CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
        var intro = Intro.Play();
        Console.WriteLine($"intro: Menu loaded at t={intro.Seconds:F2}; sounds: {string.Join(" ", intro.Played)}");
        foreach (var part in intro.Parts)
            Console.WriteLine($"  {part.name} at {part.anchoredPosition.x:F2},{part.anchoredPosition.y:F2}");
        foreach (var image in intro.Images)
            Console.WriteLine($"  {image.name} alpha {image.color.a:F2}");

        // The Menu scene's ButtonsManager holds no behaviour yet, so the start goes on to the level.
        new GameObject("Buttons").AddComponent<ButtonsManager>();
        // Queues every object now in the scene for destruction, including the intro's canvas and
        // the Buttons object. The frame at 52 carries that out, so Level.Build starts on an empty
        // scene and the level's objects are not caught by the queue.
        SceneManager.LoadScene("Level");
        Engine.Frame(Step);
        var level = Level.Build();

        for (string line; (line = Console.ReadLine()) != null;)
        {
            // Extra spaces are dropped. A blank line gives an empty array, so words[0] throws
            // IndexOutOfRangeException and the catch below reports it.
            string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            try
            {
                switch (words[0])
                {
                    // The key stays as set across later commands, and the change shows at the next
                    // frame that runs. A key name the stub keyboard lacks makes its indexer throw
                    // KeyNotFoundException.
                    case "hold": Keyboard.current.Set(words[1], true); break;
                    case "release": Keyboard.current.Set(words[1], false); break;
                    case "press": Press(words[1]); break;
                    // A missing number throws IndexOutOfRangeException, and unreadable text throws
                    // FormatException; both are reported as unreadable.
                    case "mouse": Look(float.Parse(words[1]), float.Parse(words[2])); break;
                    case "wait": Run(float.Parse(words[1])); Console.WriteLine(level.Status()); break;
                    default: throw new FormatException();
                }
            }
            catch (Exception e) when (e is FormatException || e is KeyNotFoundException || e is IndexOutOfRangeException)
            {
                // Only these three exception kinds are reported and skipped; any other exception
                // leaves Main.
                Console.WriteLine($"can't read: {line}");
            }
        }
    }
}

public class Intro
{
    /// <summary>
    /// Sound field names in the order each was first seen playing. The Contains check keeps each
    /// name once, since a played stub source stays playing.
    /// </summary>
    public readonly List<string> Played = new List<string>();
    public RectTransform[] Parts;
    public Image[] Images;
    public float Seconds;

    // Runs the logo intro until it loads the Menu scene, noting the sounds in the order they start.
    public static Intro Play()
    {
        var intro = new Intro();
        var canvas = new GameObject("Logo");
        // The canvas stays inactive while LogoAnim's fields are filled, so they are set before its
        // scripts first run; activation at 105 starts them.
        canvas.SetActive(false);
        var logo = canvas.AddComponent<LogoAnim>();
        // Each part name gives two field names. For example, "line" fills _line with the
        // GameObject and _lineRectTransform with its RectTransform, and that RectTransform is a
        // child of the canvas.
        intro.Parts = new[] { "gay", "asters", "MMM", "line", "pyramid", "light" }.Select(part =>
        {
            var rect = new GameObject(part).AddComponent<RectTransform>();
            rect.parent = canvas.transform;
            Engine.Set(logo, ("_" + part, rect.gameObject), ("_" + part + "RectTransform", rect));
            return rect;
        }).ToArray();
        // Skip(4) leaves the last two parts, pyramid and light, so Images[0] is the pyramid image
        // and Images[1] the light image, matching the fields set on the next line.
        intro.Images = intro.Parts.Skip(4).Select(part => part.gameObject.AddComponent<Image>()).ToArray();
        Engine.Set(logo, ("PyramidImage", intro.Images[0]), ("_lightImage", intro.Images[1]));
        // One AudioSource per sound field, all on the canvas, keyed by the field name that
        // receives it.
        var sounds = new[] { "_1", "_2", "_3", "_4", "_5", "_lightsound" }.ToDictionary(field => field, field => canvas.AddComponent<AudioSource>());
        foreach (var sound in sounds)
            Engine.Set(logo, (sound.Key, sound.Value));

        canvas.SetActive(true);
        // Frames run until LogoAnim asks for the Menu scene, or until 60 s of game time if it
        // never does. A Seconds value of 60 therefore means Menu was never loaded.
        while (Engine.LoadedScene != "Menu" && Time.time < 60f)
        {
            Engine.Frame(Program.Step);
            // Checked after every frame, so a sound's place in Played reflects the frame in which
            // it started.
            intro.Played.AddRange(sounds.Keys.Where(field => sounds[field].isPlaying && !intro.Played.Contains(field)));
        }
        intro.Seconds = Time.time;
        return intro;
    }
}

public class Level
{
    public GameObject Player, Menu, Canvas, Shown, Hidden;
    public Transform Camera, Needle, Door, Lever, Bird;
    public Light Lamp;
    public AnomalyManager Spawner;
    /// <summary>
    /// Parentless objects made by Make, kept inactive until the end of Build, when they are
    /// activated in creation order.
    /// </summary>
    private readonly List<GameObject> _roots = new List<GameObject>();

    // Roots wait inactive, so their fields are set before Awake.
    private GameObject Make(string name, Vector3 position, Transform parent = null, Vector3? box = null)
    {
        var go = new GameObject(name);
        // Only root objects are deactivated; a child follows its root's activeInHierarchy, so it
        // wakes with it.
        if (parent == null)
        {
            go.SetActive(false);
            _roots.Add(go);
        }
        // The parent is set before localPosition, so the position is relative to the parent; for a
        // root it is the world position.
        go.transform.parent = parent;
        go.transform.localPosition = position;
        if (box != null)
            go.AddComponent<BoxCollider>().size = box.Value;
        return go;
    }

    public static Level Build()
    {
        var level = new Level();
        // The floor's box spans y −1 to 0. The player's 2 m box centred at y 1 therefore stands
        // with its base on y 0.
        level.Make("Floor", new Vector3(0f, -0.5f, 0f), box: new Vector3(40f, 1f, 40f));

        level.Player = level.Make("Player", new Vector3(0f, 1f, 0f), box: new Vector3(1f, 2f, 1f));
        level.Player.tag = "Player";
        level.Player.AddComponent<Rigidbody>();
        var input = level.Player.AddComponent<PlayerInputManager>();
        var controller = level.Player.AddComponent<PlayerController>();
        var look = level.Player.AddComponent<PlayerCameraController>();
        level.Player.AddComponent<PlayerInteraction>();
        // The camera sits 0.6 above the player's centre, at world y 1.6. The needle below is a
        // child of the camera at the same point.
        var camera = level.Make("Camera", new Vector3(0f, 0.6f, 0f), level.Player.transform);
        camera.tag = "MainCamera";
        camera.AddComponent<Camera>();
        level.Camera = camera.transform;
        level.Needle = level.Make("Needle", Vector3.zero, level.Camera).transform;
        Engine.Set(look, ("_cameraTransform", level.Camera));
        Engine.Set(camera.AddComponent<CompassController>(), ("_needle", level.Needle));

        // The door itself has no collider; its Panel child at 162 carries the 1 × 2 × 0.1 box.
        level.Door = level.Make("Door", new Vector3(0f, 1f, 3f)).transform;
        level.Door.gameObject.AddComponent<LeanDoorController>();
        level.Make("Panel", Vector3.zero, level.Door, new Vector3(1f, 2f, 0.1f));

        var lightSwitch = level.Make("Switch", new Vector3(3f, 1.6f, 0f), box: new Vector3(0.1f, 0.3f, 0.2f));
        level.Lever = level.Make("Lever", new Vector3(0f, 0f, -0.05f), lightSwitch.transform).transform;
        level.Lamp = level.Make("Lamp", new Vector3(3f, 3f, 0f)).AddComponent<Light>();
        // The lamp starts disabled, so Status first shows light=off.
        level.Lamp.enabled = false;
        // Field names are used exactly as LightSwitcher declares them. Engine.Set throws
        // ArgumentException if any name is not a serialized field there.
        Engine.Set(lightSwitch.AddComponent<LightSwitcher>(), ("_light", level.Lamp), ("_ligthSwitch", level.Lever.gameObject),
            ("_duration", 0.2f), ("_delayMin", 0.5f), ("_delayMax", 1.5f), ("_ZStartPosition", 0.05f), ("_ZEndPosition", -0.05f));

        // A prefab: kept out of the scene, so its scripts never run.
        var ghost = new GameObject("Ghost");
        // The ghost stays inactive and is not in _roots, so activating the level at 201 never
        // turns it on.
        ghost.SetActive(false);
        ghost.AddComponent<DangerObject>();
        level.Spawner = level.Make("Anomalies", Vector3.zero).AddComponent<AnomalyManager>();
        level.Spawner.anomalyPrefabs = new[] { ghost };
        level.Spawner.spawnPoints = new[]
        {
            level.Make("Spawn A", new Vector3(8f, 1f, 8f)).transform,
            level.Make("Spawn B", new Vector3(-8f, 1f, 12f)).transform,
        };

        level.Bird = level.Make("Bird", new Vector3(0f, 6f, 15f)).transform;
        level.Bird.gameObject.AddComponent<Birds>();

        var pause = level.Make("Pause", Vector3.zero);
        level.Menu = level.Make("Menu", Vector3.zero, pause.transform);
        // Menu is a child, not a root, so it stays inactive when the roots are switched on.
        level.Menu.SetActive(false);
        Engine.Set(pause.AddComponent<PauseMenu>(), ("_pauseMenu", level.Menu), ("_playerController", controller),
            ("_cameraController", look), ("_playerInputManager", input));

        // The trigger box spans x −2 to 2 and z −6 to −4. With the player facing straight ahead
        // (half-depth 0.5), the overlap starts once the player's centre z falls below −3.5 with
        // |x| under 2.5; that sends OnTriggerEnter to TriggerHandler.
        var zone = level.Make("Zone", new Vector3(0f, 1f, -5f), box: new Vector3(4f, 2f, 2f));
        zone.GetComponent<BoxCollider>().isTrigger = true;
        var trigger = zone.AddComponent<TriggerHandler>();
        trigger.firstArray = new[] { level.Shown = level.Make("Shown", Vector3.zero, zone.transform) };
        trigger.secondArray = new[] { level.Hidden = level.Make("Hidden", Vector3.zero, zone.transform) };
        trigger.targetCanvas = level.Canvas = level.Make("Canvas", Vector3.zero, zone.transform);
        // The start state is Shown and Canvas inactive and Hidden active, so Status first prints
        // canvas=off.
        level.Shown.SetActive(false);
        level.Canvas.SetActive(false);

        foreach (var root in level._roots)
            root.SetActive(true);
        return level;
    }

    public string Status()
    {
        GameObject anomaly = Spawner.currentActiveAnomaly;
        // Angles go through Signed so they print around zero. The anomaly part prints "none" while
        // Spawner.currentActiveAnomaly is null.
        return $"t={Time.time:F2} pos={Format(Player.transform.position)} yaw={Player.transform.localEulerAngles.y:F1} " +
            $"pitch={Signed(Camera.localEulerAngles.x):F1} vel={Format(Player.GetComponent<Rigidbody>().linearVelocity)} " +
            $"door={Signed(Door.localEulerAngles.y):F1} light={OnOff(Lamp.enabled)} lever={Lever.localPosition.z:F2} " +
            $"needle={Needle.forward.x:F2},{Needle.forward.z:F2} " +
            $"anomaly={(anomaly != null ? anomaly.name + "@" + Format(anomaly.transform.position) : "none")} " +
            $"bird={Bird.localPosition.x:F2} time={Time.timeScale} cursor={Cursor.lockState} menu={OnOff(Menu.activeSelf)} canvas={OnOff(Canvas.activeSelf)}";
    }

    private static string Format(Vector3 v) => $"{v.x:F2},{v.y:F2},{v.z:F2}";
    /// <summary>
    /// Folds Euler angles from 0–360 into −180–180. For example, 350 becomes −10, 90 stays 90, and
    /// 180 stays 180.
    /// </summary>
    private static float Signed(float angle) => angle > 180f ? angle - 360f : angle;
    private static string OnOff(bool on) => on ? "on" : "off";
}
