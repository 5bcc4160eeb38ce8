// Stands in for the Unity engine, which no registry serves: only the members that the scripts in src/
// and the start (example/) call, doing their work in plain C#. No renderer, speaker or physics solver.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class HeaderAttribute : Attribute
    {
        public HeaderAttribute(string header) { }
    }

    public class SerializeField : Attribute { }

    public enum RigidbodyType2D { Dynamic, Kinematic, Static }

    public struct Vector2
    {
        public float x, y;
        public Vector2(float x, float y) { this.x = x; this.y = y; }
        public static Vector2 up => new Vector2(0, 1);
        public static Vector2 down => new Vector2(0, -1);
        public static Vector2 operator *(Vector2 v, float d) => new Vector2(v.x * d, v.y * d);
        public static implicit operator Vector3(Vector2 v) => new Vector3(v.x, v.y, 0);
    }

    public struct Vector3
    {
        public float x, y, z;
        public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
        public static Vector3 zero => new Vector3(0, 0, 0);
    }

    public struct Quaternion
    {
        public static Quaternion identity => new Quaternion();
    }

    public static class Time
    {
        public static float deltaTime, time;
    }

    public static class Mathf
    {
        public static float Max(float a, float b) => System.Math.Max(a, b);
    }

    public static class Random
    {
        private static readonly System.Random random = new System.Random();
        public static float Range(float min, float max) => min + (float)random.NextDouble() * (max - min);
    }

    public static class Application
    {
        public static bool quitRequested;
        public static void Quit() => quitRequested = true;
    }

    public class GameObject
    {
        public string name;
        public string tag = "Untagged";
        public bool activeSelf = true;
        internal readonly List<Component> components = new List<Component>();
        internal bool destroyed;

        /// <summary>A new object joins the active scene; a prefab stays out of it.</summary>
        public GameObject(string name, bool prefab = false)
        {
            this.name = name;
            AddComponent<Transform>();
            if (!prefab)
                Engine.objects.Add(this);
        }
        public Transform transform => (Transform)components[0];
        public T AddComponent<T>() where T : Component, new()
        {
            T component = new T { gameObject = this };
            components.Add(component);
            return component;
        }
        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
        public void SetActive(bool value) => activeSelf = value;
        /// <summary>Calls the method of that name, private ones too, on each behaviour of the object.</summary>
        public void SendMessage(string methodName, params object[] args)
        {
            // A method missing on every behaviour is skipped silently in this stub. Unity's
            // SendMessage defaults to requiring a receiver and logs an error.
            foreach (MonoBehaviour behaviour in components.OfType<MonoBehaviour>().ToList())
                Engine.Send(behaviour, methodName, args);
        }
        public static GameObject FindWithTag(string tag) => FindGameObjectsWithTag(tag).FirstOrDefault();
        public static GameObject[] FindGameObjectsWithTag(string tag) => Engine.objects.Where(o => o.activeSelf && o.tag == tag).ToArray();
    }

    public class Component
    {
        public GameObject gameObject;
        public Transform transform => gameObject.transform;
        public T GetComponent<T>() => gameObject.GetComponent<T>();
        /// <summary>Sets a serialized field by name, as the scene loader does.</summary>
        public void Set(string field, object value) => GetType().GetField(field, Engine.Members).SetValue(this, value);
        internal virtual Component Clone() => (Component)MemberwiseClone();
    }

    public class Transform : Component
    {
        public Vector3 position;
        public void Translate(Vector3 translation) => position = new Vector3(position.x + translation.x, position.y + translation.y, position.z + translation.z);
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    public class Collider2D : Behaviour { }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = new Vector2(1, 1);
    }

    public class Rigidbody2D : Component
    {
        public Vector2 velocity;
        public RigidbodyType2D bodyType;
    }

    public class AudioSource : Behaviour
    {
        /// <summary>The clips played, in place of a speaker.</summary>
        public static readonly List<string> played = new List<string>();
        public string clip;
        public void Play() => played.Add(clip);
    }

    public class Animator : Behaviour
    {
        /// <summary>Each trigger's clip: its length and the animation events sent when it ends. Clones share it.</summary>
        public Dictionary<string, (float length, string[] events)> clips = new Dictionary<string, (float, string[])>();
        public Dictionary<string, int> parameters = new Dictionary<string, int>();
        public List<string> triggers = new List<string>();
        internal string clip;
        internal float clipEnd;

        public void SetInteger(string name, int value) => parameters[name] = value;
        public void SetTrigger(string name)
        {
            // Triggers pile up here and are never consumed. Unity resets a trigger once a
            // transition uses it.
            triggers.Add(name);
            if (clips.TryGetValue(name, out var played))
            {
                clip = name;
                clipEnd = Time.time + played.length;
            }
        }
        internal override Component Clone()
        {
            Animator animator = (Animator)base.Clone();
            animator.parameters = new Dictionary<string, int>(parameters);
            animator.triggers = new List<string>(triggers);
            return animator;
        }
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool started;

        public void InvokeRepeating(string methodName, float time, float repeatRate) => Engine.invokes.Add((this, methodName, Time.time + time, repeatRate));
        /// <summary>The object leaves the scene at the end of the frame.</summary>
        public static void Destroy(GameObject obj) => obj.destroyed = true;
        public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation)
        {
            GameObject clone = Instantiate(original);
            clone.transform.position = position;
            return clone;
        }
        /// <summary>Copies the object and its components into the scene; references within it point to the copy.</summary>
        public static GameObject Instantiate(GameObject original)
        {
            // The copy keeps the original's name and is always active. Unity appends "(Clone)" to
            // the name and copies the active state.
            GameObject clone = new GameObject(original.name) { tag = original.tag };
            clone.components.Clear();
            clone.components.AddRange(original.components.Select(c => c.Clone()));
            foreach (Component component in clone.components)
                for (Type type = component.GetType(); type != typeof(object); type = type.BaseType)
                    foreach (FieldInfo field in type.GetFields(Engine.Members | BindingFlags.DeclaredOnly))
                    {
                        object value = field.GetValue(component);
                        if (ReferenceEquals(value, original))
                            field.SetValue(component, clone);
                        else if (value is Component other && other.gameObject == original)
                            field.SetValue(component, clone.components[original.components.IndexOf(other)]);
                    }
            return clone;
        }
    }

    /// <summary>The host's side of the engine: the active scene's objects and the frame loop.</summary>
    public static class Engine
    {
        internal const BindingFlags Members = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
        public static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<(MonoBehaviour target, string method, float next, float rate)> invokes = new List<(MonoBehaviour, string, float, float)>();
        private static HashSet<(BoxCollider2D, BoxCollider2D)> touching = new HashSet<(BoxCollider2D, BoxCollider2D)>();

        public static void Frame(float deltaTime)
        {
            Time.deltaTime = deltaTime;
            Time.time += deltaTime;
            List<GameObject> live = objects.Where(o => o.activeSelf).ToList();
            List<MonoBehaviour> behaviours = live.SelectMany(o => o.components.OfType<MonoBehaviour>()).ToList();
            foreach (MonoBehaviour behaviour in behaviours.Where(b => !b.started))
            {
                behaviour.started = true;
                Send(behaviour, "Start");
            }
            // Every started behaviour gets Update even when its enabled flag is false. Unity skips
            // disabled behaviours.
            foreach (MonoBehaviour behaviour in behaviours)
                Send(behaviour, "Update");
            for (int i = 0; i < invokes.Count; i++)
                while (invokes[i].next <= Time.time)
                {
                    var invoke = invokes[i];
                    invokes[i] = (invoke.target, invoke.method, invoke.next + invoke.rate, invoke.rate);
                    Send(invoke.target, invoke.method);
                }
            // Bodies move only by their set velocity, with no gravity. In Unity a Dynamic body
            // also falls under gravity.
            foreach (Rigidbody2D body in live.Select(o => o.GetComponent<Rigidbody2D>()).Where(b => b != null && b.bodyType != RigidbodyType2D.Static))
                body.transform.Translate(body.velocity * deltaTime);

            List<BoxCollider2D> boxes = live.Select(o => o.GetComponent<BoxCollider2D>()).Where(b => b != null).ToList();
            var now = new HashSet<(BoxCollider2D, BoxCollider2D)>();
            for (int i = 0; i < boxes.Count; i++)
                for (int j = i + 1; j < boxes.Count; j++)
                {
                    BoxCollider2D a = boxes[i], b = boxes[j];
                    if (!a.enabled || !b.enabled || !Overlap(a, b))
                        continue;
                    now.Add((a, b));
                    if (touching.Contains((a, b)))
                        continue;
                    // Any two overlapping enabled boxes get OnTriggerEnter2D here, whatever their
                    // trigger flag or bodies. Unity needs a Rigidbody2D and a trigger collider in
                    // the pair.
                    a.gameObject.SendMessage("OnTriggerEnter2D", b);
                    b.gameObject.SendMessage("OnTriggerEnter2D", a);
                }
            touching = now;

            foreach (Animator animator in live.Select(o => o.GetComponent<Animator>()).Where(a => a != null && a.clip != null && a.clipEnd <= Time.time))
            {
                string[] events = animator.clips[animator.clip].events;
                animator.clip = null;
                foreach (string animationEvent in events)
                    animator.gameObject.SendMessage(animationEvent);
            }
            objects.RemoveAll(o => o.destroyed);
            invokes.RemoveAll(invoke => invoke.target.gameObject.destroyed);
        }

        internal static void Clear()
        {
            objects.Clear();
            invokes.Clear();
            touching.Clear();
        }

        internal static void Send(Component target, string methodName, params object[] args) =>
            target.GetType().GetMethod(methodName, Members)?.Invoke(target, args);

        private static bool Overlap(BoxCollider2D a, BoxCollider2D b) =>
            Math.Abs(a.transform.position.x - b.transform.position.x) < (a.size.x + b.size.x) / 2 &&
            Math.Abs(a.transform.position.y - b.transform.position.y) < (a.size.y + b.size.y) / 2;
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name;
        public int buildIndex;
    }

    public static class SceneManager
    {
        /// <summary>The build list, given by the host: each scene's name and the code that builds it.</summary>
        public static List<(string name, Action build)> scenes = new List<(string, Action)>();
        private static Scene active;

        public static Scene GetActiveScene() => active;
        public static void LoadScene(string sceneName) => LoadScene(scenes.FindIndex(s => s.name == sceneName));
        /// <summary>Removes every object of the current scene, with its schedules, and builds the new one.</summary>
        public static void LoadScene(int sceneBuildIndex)
        {
            // The new scene is built at once, inside the caller. Unity's LoadScene finishes only
            // in the next frame.
            Engine.Clear();
            active = new Scene { name = scenes[sceneBuildIndex].name, buildIndex = sceneBuildIndex };
            scenes[sceneBuildIndex].build();
        }
    }
}

namespace UnityEngine.InputSystem
{
    /// <summary>The value of an input action, as PlayerInput sends it in its messages.</summary>
    public class InputValue
    {
        private readonly object value;
        public InputValue(object value) { this.value = value; }
        public T Get<T>() => (T)value;
        public bool isPressed => Get<float>() >= 0.5f;
    }
}
