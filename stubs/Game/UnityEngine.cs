// Stand-in for the Unity engine's core (UnityEngine): objects and Unity's null, game objects,
// components and their messages, the frame loop, coroutines and time. Not the engine: a plain
// loop on one machine, with only what the plugin, the other stand-ins and the host call.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        internal bool destroyed;

        public string name { get; set; }

        /// <summary>Destroyed objects compare equal to null, as in Unity.</summary>
        public static bool operator ==(Object left, Object right)
        {
            return ReferenceEquals(Alive(left), Alive(right));
        }

        public static bool operator !=(Object left, Object right)
        {
            return !(left == right);
        }

        public override bool Equals(object other)
        {
            return other is Object obj && this == obj;
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        private static Object Alive(Object obj)
        {
            return ReferenceEquals(obj, null) || obj.destroyed ? null : obj;
        }

        public static void Destroy(Object obj)
        {
            if (obj != null)
            {
                // Destruction happens at once here; Unity destroys the object only after the
                // current Update loop, so until then it still compares non-null.
                obj.DestroyNow();
            }
        }

        public static void Destroy(Object obj, float seconds)
        {
            Engine.timers.Add(new KeyValuePair<float, Object>(Time.time + seconds, obj));
        }

        public static void DestroyImmediate(Object obj)
        {
            Destroy(obj);
        }

        public static T[] FindObjectsOfType<T>() where T : Component
        {
            return Engine.objects.Where(obj => obj.activeInHierarchy)
                .SelectMany(obj => obj.GetComponents<T>()).ToArray();
        }

        internal virtual void DestroyNow()
        {
            destroyed = true;
        }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        private bool activeSelf = true;

        public GameObject(string name = "New Game Object")
        {
            this.name = name;
            Transform own = new Transform();
            own.gameObject = this;
            components.Add(own);
            transform = own;
            Engine.objects.Add(this);
        }

        public Transform transform { get; }

        public bool activeInHierarchy => !destroyed && activeSelf
            && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public void SetActive(bool value)
        {
            bool wasActive = activeInHierarchy;
            activeSelf = value;
            if (wasActive && !activeInHierarchy)
            {
                foreach (Behaviour behaviour in GetComponentsInChildren<Behaviour>(true))
                {
                    if (behaviour.enabled)
                    {
                        Engine.Send(behaviour, "OnDisable");
                    }
                }
            }
        }

        public T AddComponent<T>() where T : Component
        {
            T component = (T)Activator.CreateInstance(typeof(T), true);
            component.gameObject = this;
            components.Add(component);
            // Unity adds the renderer that every particle system needs.
            if (component is ParticleSystem)
            {
                AddComponent<ParticleSystemRenderer>();
            }
            // Awake runs at once even on an inactive object, as when BuildCard adds components;
            // Unity defers Awake until the object becomes active and then also sends OnEnable,
            // which this stub never sends.
            Engine.Send(component, "Awake");
            return component;
        }

        public T GetComponent<T>()
        {
            return GetComponents<T>().FirstOrDefault();
        }

        public T[] GetComponents<T>()
        {
            return components.Where(component => !component.destroyed).OfType<T>().ToArray();
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            if (!includeInactive && !activeInHierarchy)
            {
                return new T[0];
            }
            return GetComponents<T>().Concat(transform.children.ToArray()
                .SelectMany(child => child.gameObject.GetComponentsInChildren<T>(includeInactive))).ToArray();
        }

        internal override void DestroyNow()
        {
            foreach (Transform child in transform.children.ToArray())
            {
                child.gameObject.DestroyNow();
            }
            foreach (Component component in components.ToArray())
            {
                component.DestroyNow();
            }
            transform.SetParent(null, true);
            Engine.objects.Remove(this);
            base.DestroyNow();
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }

        public Transform transform => gameObject.transform;

        public T GetComponent<T>()
        {
            return gameObject.GetComponent<T>();
        }

        public T[] GetComponents<T>()
        {
            return gameObject.GetComponents<T>();
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            return gameObject.GetComponentsInChildren<T>(includeInactive);
        }

        internal override void DestroyNow()
        {
            if (destroyed)
            {
                return;
            }
            if (this is Behaviour behaviour && behaviour.enabled && gameObject.activeInHierarchy)
            {
                Engine.Send(this, "OnDisable");
            }
            // OnDestroy is sent even to a component whose object was never active; Unity sends it
            // only to objects that have been active.
            Engine.Send(this, "OnDestroy");
            base.DestroyNow();
        }
    }

    public class Behaviour : Component
    {
        private bool isEnabled = true;
        internal bool started;

        public bool enabled
        {
            get => isEnabled;
            set
            {
                bool disabling = isEnabled && !value;
                isEnabled = value;
                if (disabling && gameObject.activeInHierarchy)
                {
                    Engine.Send(this, "OnDisable");
                }
            }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            // On an inactive object Unity logs an error and starts nothing; here the first step
            // still runs, and Step drops the coroutine while the object stays inactive.
            Coroutine coroutine = new Coroutine { owner = this, routine = routine };
            // The first step runs at once, as in Unity.
            if (Engine.Advance(coroutine))
            {
                Engine.coroutines.Add(coroutine);
            }
            return coroutine;
        }
    }

    public sealed class Transform : Component
    {
        internal readonly List<Transform> children = new List<Transform>();
        private Vector3 localPosition;

        public Transform parent { get; private set; }

        public Vector3 position
        {
            // Only the parents' offsets are added; Unity also applies their rotation and scale.
            get => parent == null ? localPosition : parent.position + localPosition;
            set => localPosition = parent == null ? value : value - parent.position;
        }

        /// <summary>Where the object points; a gun shoots along it.</summary>
        public Vector3 forward { get; set; } = new Vector3(0f, 0f, 1f);

        public void SetParent(Transform newParent, bool worldPositionStays)
        {
            Vector3 world = position;
            parent?.children.Remove(this);
            parent = newParent;
            parent?.children.Add(this);
            if (worldPositionStays)
            {
                position = world;
            }
        }

        public Transform Find(string childName)
        {
            // Matches only a direct child by exact name; Unity's Find also takes a slash-separated
            // path.
            return children.FirstOrDefault(child => child != null && child.gameObject.name == childName);
        }
    }

    public sealed class Coroutine
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal float resumeAt;
        internal int resumeFrame;
    }

    public sealed class WaitForSeconds
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute
    {
    }

    public static class Time
    {
        public static float deltaTime { get; internal set; }

        public static float time { get; internal set; }
    }

    /// <summary>
    /// The stand-in's own player loop, run by the host: each frame runs Start where due, Update,
    /// LateUpdate, timed destroys, then coroutines.
    /// </summary>
    public static class Engine
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly List<KeyValuePair<float, Object>> timers = new List<KeyValuePair<float, Object>>();
        private static readonly Dictionary<string, MethodInfo> messages = new Dictionary<string, MethodInfo>();
        private static int frameCount;

        public static void Step(float deltaTime)
        {
            Time.deltaTime = deltaTime;
            Time.time += deltaTime;
            frameCount++;
            TimeHandler.deltaTime = deltaTime * TimeHandler.timeScale;
            GameObject[] frame = objects.ToArray();
            foreach (GameObject obj in frame)
            {
                foreach (Behaviour behaviour in obj.GetComponents<Behaviour>())
                {
                    if (behaviour.destroyed || !behaviour.enabled || !obj.activeInHierarchy)
                    {
                        continue;
                    }
                    if (!behaviour.started)
                    {
                        behaviour.started = true;
                        Send(behaviour, "Start");
                    }
                    Send(behaviour, "Update");
                }
            }
            foreach (GameObject obj in frame)
            {
                foreach (Behaviour behaviour in obj.GetComponents<Behaviour>())
                {
                    if (behaviour.started && !behaviour.destroyed && behaviour.enabled && obj.activeInHierarchy)
                    {
                        Send(behaviour, "LateUpdate");
                    }
                }
            }
            foreach (KeyValuePair<float, Object> timer in timers.Where(timer => timer.Key <= Time.time).ToArray())
            {
                timers.Remove(timer);
                Object.Destroy(timer.Value);
            }
            // Coroutines resume after LateUpdate here; in Unity they resume after Update and
            // before LateUpdate.
            foreach (Coroutine coroutine in coroutines.ToArray())
            {
                if (coroutine.owner == null || !coroutine.owner.gameObject.activeInHierarchy)
                {
                    coroutines.Remove(coroutine);
                }
                else if (frameCount >= coroutine.resumeFrame && Time.time >= coroutine.resumeAt && !Advance(coroutine))
                {
                    coroutines.Remove(coroutine);
                }
            }
        }

        /// <summary>Destroys every object and starts the clock again, for a new session.</summary>
        public static void Reset()
        {
            foreach (GameObject obj in objects.ToArray())
            {
                Object.Destroy(obj);
            }
            coroutines.Clear();
            timers.Clear();
            Time.time = 0f;
        }

        internal static bool Advance(Coroutine coroutine)
        {
            if (!coroutine.routine.MoveNext())
            {
                return false;
            }
            WaitForSeconds wait = coroutine.routine.Current as WaitForSeconds;
            // Anything else, null included, waits for the next frame; the small margin absorbs
            // float drift.
            coroutine.resumeFrame = frameCount + 1;
            // Unity instead runs a yielded IEnumerator or Coroutine to completion before resuming.
            coroutine.resumeAt = wait != null ? Time.time + wait.seconds - 0.0001f : 0f;
            return true;
        }

        /// <summary>Messages are found by name, private or not, like Unity does.</summary>
        internal static void Send(Component target, string message)
        {
            string key = target.GetType().FullName + "." + message;
            if (!messages.TryGetValue(key, out MethodInfo method))
            {
                for (Type type = target.GetType(); type != null && method == null; type = type.BaseType)
                {
                    method = type.GetMethod(message, BindingFlags.Instance | BindingFlags.Public
                        | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
                }
                messages[key] = method;
            }
            try
            {
                method?.Invoke(target, null);
            }
            catch (TargetInvocationException error)
            {
                // Unity logs an exception thrown by a message and goes on with the frame.
                Console.Error.WriteLine($"{target.GetType().Name}.{message}: {error.InnerException}");
            }
        }
    }
}
