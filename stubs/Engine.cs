// Stand-in for the Unity engine (UnityEngine, UnityEngine.UI, UnityEngine.SceneManagement): the frame
// loop, time, random numbers, logging, the cursor, box physics, camera, light, audio source, UI image
// and scene loading. No rendering, sound, gravity or collision response.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.InputSystem;

namespace UnityEngine
{
    /// <summary>
    /// For the host alone (the start and the tests): runs frames, empties the scene and sets
    /// serialized fields as a scene load would.
    /// </summary>
    public static class Engine
    {
        internal static readonly List<GameObject> scene = new List<GameObject>();
        internal static readonly List<GameObject> destroyQueue = new List<GameObject>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static int frame;
        private static float _fixedTime;

        /// <summary>The scene that SceneManager.LoadScene last asked for.</summary>
        public static string LoadedScene { get; internal set; }

        public static void Frame(float seconds)
        {
            frame++;
            InputAction.UpdateDevices();
            Time.deltaTime = Time.fixedDeltaTime;
            for (_fixedTime += seconds * Time.timeScale; _fixedTime >= Time.fixedDeltaTime; _fixedTime -= Time.fixedDeltaTime)
            {
                Send("FixedUpdate");
                Physics.Step();
            }
            Time.deltaTime = seconds * Time.timeScale;
            Time.time += Time.deltaTime;
            Send("Update");
            foreach (var c in coroutines.ToArray())
                if (coroutines.Contains(c) && c.frame < frame && Time.time >= c.wakeAt && !c.Step())
                    coroutines.Remove(c);
            Send("LateUpdate");
            foreach (var g in destroyQueue.ToArray())
                Kill(g);
            destroyQueue.Clear();
        }

        // Start runs once, before a behaviour's first other message of a frame.
        private static void Send(string message)
        {
            foreach (var b in scene.ToArray().SelectMany(g => g.components.OfType<MonoBehaviour>().ToArray()))
            {
                if (!b.isActiveAndEnabled)
                    continue;
                if (!b.started)
                {
                    b.started = true;
                    b.Send("Start");
                }
                b.Send(message);
            }
        }

        private static void Kill(GameObject g)
        {
            if (g.destroyed)
                return;
            if (g.activeInHierarchy)
                g.Propagate(false);
            foreach (var c in g.transform.GetComponentsInChildren<Component>(true))
            {
                if (c is Behaviour b && b.awake)
                    b.Send("OnDestroy");
                c.destroyed = c.gameObject.destroyed = true;
                scene.Remove(c.gameObject);
            }
            g.transform.parent?.children.Remove(g.transform);
        }

        /// <summary>Empties the scene and resets time, input and the cursor.</summary>
        public static void Reset()
        {
            foreach (var g in scene.ToArray())
                Kill(g);
            destroyQueue.Clear();
            coroutines.Clear();
            Physics.touching.Clear();
            InputAction.ResetDevices();
            _fixedTime = Time.time = Time.deltaTime = 0f;
            Time.timeScale = 1f;
            Cursor.lockState = CursorLockMode.None;
            Cursor.visible = true;
            LoadedScene = null;
        }

        public static void Set(object target, params (string field, object value)[] fields)
        {
            foreach (var (field, value) in fields)
            {
                FieldInfo f = target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
                if (f == null || !IsSerialized(f))
                    throw new ArgumentException($"{target.GetType().Name} has no serialized field {field}");
                f.SetValue(target, value);
            }
        }

        internal static bool IsSerialized(FieldInfo f) => f.IsPublic || f.IsDefined(typeof(SerializeField));

        internal static IEnumerable<T> Active<T>() =>
            scene.Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<T>()).ToArray();
    }

    public static class Time
    {
        public static float deltaTime { get; internal set; }
        public static float time { get; internal set; }
        public static float timeScale { get; set; } = 1f;
        public static float fixedDeltaTime { get; set; } = 0.02f;
    }

    public static class Random
    {
        private static System.Random _random = new System.Random();

        public static void InitState(int seed) => _random = new System.Random(seed);
        public static int Range(int minInclusive, int maxExclusive) => _random.Next(minInclusive, maxExclusive);
        /// <summary>
        /// NextDouble is below 1, so max is reached only through float rounding. Unity's float
        /// Range counts max as a possible result.
        /// </summary>
        public static float Range(float min, float max) => min + (float)_random.NextDouble() * (max - min);
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
        public static void LogWarning(object message) => Console.WriteLine("Warning: " + message);
        public static void LogError(object message) => Console.WriteLine("Error: " + message);
        /// <summary>
        /// Draws nothing and ignores all its arguments. Unity draws the ray as a line in the
        /// editor's Scene view for the given duration.
        /// </summary>
        public static void DrawRay(Vector3 start, Vector3 dir, Color color, float duration = 0f) { }
    }

    public enum CursorLockMode { None, Locked }

    public static class Cursor
    {
        public static CursorLockMode lockState { get; set; }
        public static bool visible { get; set; } = true;
    }

    public enum ForceMode { Impulse }

    public class Rigidbody : Component
    {
        public Vector3 linearVelocity { get; set; }
        public float mass { get; set; } = 1f;

        public void AddForce(Vector3 force, ForceMode mode) => linearVelocity += force / mass;
    }

    public class Collider : Component
    {
        public bool isTrigger { get; set; }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center { get; set; }
        public Vector3 size { get; set; } = new Vector3(1f, 1f, 1f);

        internal Vector3[] Corners()
        {
            var corners = new Vector3[8];
            for (int i = 0; i < 8; i++)
                corners[i] = transform.TransformPoint(center + new Vector3(
                    (i & 1) == 0 ? -size.x / 2f : size.x / 2f,
                    (i & 2) == 0 ? -size.y / 2f : size.y / 2f,
                    (i & 4) == 0 ? -size.z / 2f : size.z / 2f));
            return corners;
        }
    }

    public struct RaycastHit
    {
        public Collider collider { get; internal set; }
    }

    public static class Physics
    {
        internal static readonly HashSet<(BoxCollider body, BoxCollider trigger)> touching = new HashSet<(BoxCollider, BoxCollider)>();

        public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance) =>
            Raycast(new Ray(origin, direction), out _, maxDistance);

        // The nearest box along the ray, tested in the box's own space; a ray that starts inside a box
        // does not hit it.
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
        {
            hitInfo = default;
            float best = maxDistance;
            foreach (var box in Engine.Active<BoxCollider>())
            {
                Vector3 o = box.transform.InverseTransformPoint(ray.origin) - box.center;
                Vector3 d = box.transform.InverseTransformDirection(ray.direction);
                float near = 0f, far = best;
                bool inside = true;
                for (int i = 0; i < 3; i++)
                {
                    float half = box.size[i] / 2f;
                    inside &= MathF.Abs(o[i]) <= half;
                    if (MathF.Abs(d[i]) < 1e-6f)
                    {
                        if (MathF.Abs(o[i]) > half)
                            far = -1f;
                        continue;
                    }
                    float t1 = (-half - o[i]) / d[i], t2 = (half - o[i]) / d[i];
                    near = MathF.Max(near, MathF.Min(t1, t2));
                    far = MathF.Min(far, MathF.Max(t1, t2));
                }
                if (inside || near > far)
                    continue;
                best = near;
                hitInfo.collider = box;
            }
            return hitInfo.collider != null;
        }

        // One physics step: bodies move by their velocity, then a body's box that starts to overlap a
        // trigger box sends OnTriggerEnter to the trigger's scripts.
        internal static void Step()
        {
            foreach (var body in Engine.Active<Rigidbody>())
                body.transform.position += body.linearVelocity * Time.fixedDeltaTime;
            foreach (var box in Engine.Active<Rigidbody>().Select(b => b.GetComponent<BoxCollider>()).Where(b => b != null))
                foreach (var trigger in Engine.Active<BoxCollider>().Where(t => t.isTrigger && t.gameObject != box.gameObject))
                {
                    // Only the trigger's scripts receive OnTriggerEnter, and leaving or staying
                    // sends nothing. Unity also sends trigger messages to the other object's
                    // scripts and sends OnTriggerStay and OnTriggerExit.
                    if (!Overlap(box, trigger))
                        touching.Remove((box, trigger));
                    else if (touching.Add((box, trigger)))
                        foreach (var script in trigger.gameObject.components.OfType<MonoBehaviour>().ToArray())
                            script.Send("OnTriggerEnter", box);
                }
        }

        // Separating axis test of two boxes.
        private static bool Overlap(BoxCollider a, BoxCollider b)
        {
            Vector3[] pa = a.Corners(), pb = b.Corners();
            var axes = new List<Vector3> { a.transform.right, a.transform.up, a.transform.forward, b.transform.right, b.transform.up, b.transform.forward };
            for (int i = 0; i < 3; i++)
                for (int j = 3; j < 6; j++)
                    axes.Add(Vector3.Cross(axes[i], axes[j]));
            foreach (var axis in axes.Where(x => x.sqrMagnitude > 1e-6f))
            {
                if (pa.Max(p => Vector3.Dot(p, axis)) < pb.Min(p => Vector3.Dot(p, axis)) ||
                    pb.Max(p => Vector3.Dot(p, axis)) < pa.Min(p => Vector3.Dot(p, axis)))
                    return false;
            }
            return true;
        }
    }

    public class Camera : Behaviour
    {
        public static Camera main => Engine.scene.Where(g => g.CompareTag("MainCamera"))
            .Select(g => g.GetComponent<Camera>()).FirstOrDefault(c => c != null && c.isActiveAndEnabled);

        // A 60° vertical field of view at 16:9.
        public Ray ViewportPointToRay(Vector3 point)
        {
            float h = MathF.Tan(30f * Mathf.Deg2Rad);
            return new Ray(transform.position, transform.TransformDirection(
                new Vector3((point.x - 0.5f) * 2f * h * 16f / 9f, (point.y - 0.5f) * 2f * h, 1f)));
        }
    }

    public class Light : Behaviour { }

    // Plays nothing; a played source stays playing, as if its clip never ended.
    public class AudioSource : Behaviour
    {
        public bool isPlaying { get; private set; }

        public void Play() => isPlaying = true;
    }
}

namespace UnityEngine.UI
{
    public class Image : Behaviour
    {
        public Color color { get; set; } = new Color(1f, 1f, 1f);
        public RectTransform rectTransform => (RectTransform)transform;
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        // Destroys the current scene's objects at the end of the frame and records the name.
        public static void LoadScene(string sceneName)
        {
            Engine.destroyQueue.AddRange(Engine.scene);
            // Only the name is recorded and no objects of the named scene are created. In Unity,
            // loading a scene builds that scene's objects.
            Engine.LoadedScene = sceneName;
        }
    }
}
