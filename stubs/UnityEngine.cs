// Stand-in for the Unity engine, which can't run on these machines: only the types and members that
// the scripts in src/ call, working for real, and Engine, which plays the engine's own part (the
// frame loop, Rigidbody2D motion, Invoke, key input). No collision detection, renderer or animation.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public struct Vector2
    {
        public float x, y;
        public Vector2(float x, float y) { this.x = x; this.y = y; }
        public static Vector2 zero => new Vector2(0, 0);
        public static Vector2 right => new Vector2(1, 0);
        public static Vector2 left => new Vector2(-1, 0);
        public float magnitude => MathF.Sqrt(x * x + y * y);
        public Vector2 normalized => magnitude > 1e-5f ? this * (1 / magnitude) : zero;
        public static float Angle(Vector2 a, Vector2 b)
        {
            float d = a.magnitude * b.magnitude;
            return d < 1e-15f ? 0 : MathF.Acos(Math.Clamp((a.x * b.x + a.y * b.y) / d, -1, 1)) * 180 / MathF.PI;
        }
        public static Vector2 operator +(Vector2 a, Vector2 b) => new Vector2(a.x + b.x, a.y + b.y);
        public static Vector2 operator -(Vector2 a, Vector2 b) => new Vector2(a.x - b.x, a.y - b.y);
        public static Vector2 operator -(Vector2 a) => new Vector2(-a.x, -a.y);
        public static Vector2 operator *(Vector2 a, float f) => new Vector2(a.x * f, a.y * f);
    }

    public struct Vector3
    {
        public float x, y, z;
        public Vector3(float x, float y, float z = 0) { this.x = x; this.y = y; this.z = z; }
        public static Vector3 forward => new Vector3(0, 0, 1);
        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
        public static Vector3 operator *(Vector3 a, float f) => new Vector3(a.x * f, a.y * f, a.z * f);
    }

    public class GameObject
    {
        internal static readonly List<GameObject> all = new List<GameObject>();
        internal readonly List<Component> components = new List<Component>();
        public string name;
        public string tag = "Untagged";
        public bool activeSelf { get; private set; } = true;
        public Transform transform { get; }

        public GameObject(string name = "GameObject")
        {
            this.name = name;
            transform = AddComponent<Transform>();
            all.Add(this);
        }

        /// <summary>
        /// SetActive only sets the flag here. Unity also calls OnEnable and OnDisable and
        /// deactivates children along with the parent, whereas Step here checks only each object's
        /// own flag.
        /// </summary>
        public void SetActive(bool value) => activeSelf = value;

        public T AddComponent<T>() where T : Component, new()
        {
            var c = new T { gameObject = this };
            components.Add(c);
            return c;
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

        // Calls the named method, private ones too, on every script of this object, as Unity does.
        public void SendMessage(string methodName, object value = null)
        {
            // A method that no script defines is skipped silently here. Unity, by default
            // (RequireReceiver), logs an error.
            foreach (var c in components.ToList()) {
                Engine.Call(c, methodName, value);
            }
        }
    }

    public class Component
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public string tag => gameObject.tag;
        public T GetComponent<T>() => gameObject.GetComponent<T>();
    }

    public class MonoBehaviour : Component
    {
        internal bool started;

        public void Invoke(string methodName, float time) => Engine.invokes.Add((Engine.time + time, this, methodName));
    }

    public class Transform : Component
    {
        /// <summary>
        /// Assigning parent here keeps the stored offset, so the world position becomes parent +
        /// old value. Unity's parent setter keeps the world position instead.
        /// </summary>
        private Vector3 local;
        // A child keeps its offset from its parent, so it moves with it.
        public Transform parent;
        public Vector3 position
        {
            get => parent == null ? local : parent.position + local;
            set => local = parent == null ? value : value - parent.position;
        }
        /// <summary>
        /// A plain field here, so -45 stays -45. Unity reads eulerAngles back in 0–360, which would
        /// give 315.
        /// </summary>
        public Vector3 eulerAngles;
    }

    public class Rigidbody2D : Component
    {
        public Vector2 velocity;
        public float gravityScale = 1;
    }

    public class Collider2D : Component { }

    public class Collision2D
    {
        public Collision2D(GameObject gameObject) { this.gameObject = gameObject; }
        public GameObject gameObject { get; }
    }

    public class Animator : Component
    {
        private readonly Dictionary<string, bool> parameters = new Dictionary<string, bool>();
        public void SetTrigger(string name) => parameters[name] = true;
        public void SetBool(string name, bool value) => parameters[name] = value;
        /// <summary>
        /// An unknown parameter gives false silently here. Unity also logs a warning.
        /// </summary>
        public bool GetBool(string name) => parameters.GetValueOrDefault(name);
    }

    public class AudioSource : Component
    {
        public float pitch = 1;
        public bool isPlaying;
        /// <summary>
        /// isPlaying never goes back to false here, unlike Unity, where it clears when the clip
        /// ends.
        /// </summary>
        public void Play() => isPlaying = true;
    }

    public enum KeyCode { Escape }

    public static class Input
    {
        internal static HashSet<string> down = new HashSet<string>(), up = new HashSet<string>();
        public static bool GetKeyDown(string name) => down.Contains(name);
        public static bool GetKeyUp(string name) => up.Contains(name);
        public static bool GetKeyDown(KeyCode key) => GetKeyDown(key.ToString().ToLowerInvariant());
    }

    public static class PlayerPrefs
    {
        internal static readonly Dictionary<string, int> ints = new Dictionary<string, int>();
        /// <summary>
        /// Values live only in memory and Engine.Reset clears them. Unity saves PlayerPrefs to
        /// disk.
        /// </summary>
        public static int GetInt(string key) => ints.GetValueOrDefault(key);
        public static void SetInt(string key, int value) => ints[key] = value;
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
    }

    public static class Random
    {
        private static System.Random random = new System.Random();
        public static void InitState(int seed) => random = new System.Random(seed);
        public static float Range(float min, float max) => min + (float)random.NextDouble() * (max - min);
    }

    public static class Time
    {
        public static float deltaTime;
    }

    public static class Application
    {
        public static event Action quitting;
        /// <summary>
        /// Quit here only raises quitting. Unity closes the player.
        /// </summary>
        public static void Quit() => quitting?.Invoke();
    }

    // The engine's part: what the host (example/, tests) calls to run frames on the stand-in.
    public static class Engine
    {
        public static Vector2 gravity = new Vector2(0, -9.81f);
        public static float time;
        internal static readonly List<(float at, MonoBehaviour target, string method)> invokes = new List<(float, MonoBehaviour, string)>();
        private static readonly HashSet<string> pressed = new HashSet<string>(), released = new HashSet<string>();

        // Empties the scene, keys, invokes, PlayerPrefs and time.
        public static void Reset()
        {
            GameObject.all.Clear();
            invokes.Clear();
            pressed.Clear();
            released.Clear();
            Input.down.Clear();
            Input.up.Clear();
            PlayerPrefs.ints.Clear();
            time = 0;
        }

        // A key pressed or released now is seen by GetKeyDown or GetKeyUp in the next step.
        public static void Press(string key) => pressed.Add(key);
        public static void Release(string key) => released.Add(key);

        // One frame: Start once, FixedUpdate, Rigidbody2D motion, Update, then the Invoke calls due.
        public static void Step(float dt = 0.02f)
        {
            Time.deltaTime = dt;
            (Input.down, Input.up) = (new HashSet<string>(pressed), new HashSet<string>(released));
            pressed.Clear();
            released.Clear();
            var active = GameObject.all.Where(g => g.activeSelf).ToList();
            var scripts = active.SelectMany(g => g.components.OfType<MonoBehaviour>()).ToList();
            foreach (var s in scripts.Where(s => !s.started)) {
                s.started = true;
                Call(s, "Start");
            }
            scripts.ForEach(s => Call(s, "FixedUpdate"));
            foreach (var rb in active.Select(g => g.GetComponent<Rigidbody2D>()).Where(rb => rb != null)) {
                rb.velocity += gravity * (rb.gravityScale * dt);
                rb.transform.position += new Vector3(rb.velocity.x, rb.velocity.y) * dt;
            }
            scripts.ForEach(s => Call(s, "Update"));
            time += dt;
            foreach (var due in invokes.Where(i => i.at <= time + 1e-4f).ToList()) {
                invokes.Remove(due);
                Call(due.target, due.method);
            }
        }

        internal static void Call(object target, string name, object arg = null)
        {
            var m = target.GetType().GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            m?.Invoke(target, m.GetParameters().Length == 0 ? null : new[] { arg });
        }
    }
}

namespace UnityEngine.UI
{
    public class Text : Component
    {
        public string text;
    }
}
