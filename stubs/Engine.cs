// Stand-in for the Unity engine's runtime, which can't run here. Engine is the host's side: it
// registers scenes, loads them at the start of a frame and runs frames of 1/60 s. UnityEngine's
// Object, GameObject, Component, Behaviour, MonoBehaviour and Transform carry the scripts: messages
// are found by name, as Unity does, and coroutines, invokes and delayed destroys wait on game time.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;

namespace Stubs
{
    public static class Engine
    {
        public const float FrameTime = 1f / 60;
        internal static readonly List<GameObject> objects = new List<GameObject>();
        static readonly List<Pending> pending = new List<Pending>();
        static readonly Dictionary<int, (string name, Action build)> scenes = new Dictionary<int, (string, Action)>();
        static (int index, AsyncOperation operation)? next;
        static bool loading;
        internal static double now;
        internal static long frame;
        internal static int loadedIndex;
        internal static KeyCode? held;

        class Pending
        {
            public GameObject owner;
            public MonoBehaviour invoker;
            public Func<bool> ready;
            public Action run;
        }

        public static IEnumerable<GameObject> Active => objects.Where(g => g.activeInHierarchy).ToArray();

        public static void Scene(int index, string name, Action build) => scenes[index] = (name, build);

        /// <summary>
        /// Runs one frame: a requested scene loads first, then Start for what has not started,
        /// Update, and whatever waits and is due. The key, when given, is held for this frame.
        /// </summary>
        public static void Frame(KeyCode? key = null)
        {
            held = key;
            if (next != null)
                LoadNext();
            frame++;
            // Every frame lasts exactly 1/60 s times the time scale, unlike Unity, where deltaTime
            // follows the real frame time.
            Time.deltaTime = FrameTime * Time.timeScale;
            now += Time.deltaTime;
            MonoBehaviour[] live = objects.SelectMany(g => g.components).OfType<MonoBehaviour>().Where(m => m.live).ToArray();
            foreach (MonoBehaviour m in live.Where(m => !m.started))
            {
                m.started = true;
                Send(m, "Start");
            }
            foreach (MonoBehaviour m in live.Where(m => m.live))
                Send(m, "Update");
            foreach (Pending p in pending.ToArray())
            {
                // A coroutine or delay ends early only when its object is destroyed; Unity also
                // stops an object's coroutines when it is deactivated, but here one on an inactive
                // object keeps running.
                if (pending.Contains(p) && (p.owner.destroyed || p.ready()))
                {
                    pending.Remove(p);
                    if (!p.owner.destroyed)
                        p.run();
                }
            }
            held = null;
        }

        public static void Run(float seconds)
        {
            for (int i = 0; i < Math.Round(seconds / FrameTime); i++)
                Frame();
        }

        /// <summary>
        /// Ends the running game: every object, kept ones too, every wait, and the saved prefs.
        /// </summary>
        public static void Reset()
        {
            foreach (GameObject g in objects)
                g.destroyed = true;
            Sync();
            pending.Clear();
            next = null;
            PlayerPrefs.DeleteAll();
            Time.timeScale = 1;
            AudioListener.pause = false;
        }

        internal static AsyncOperation Load(int index)
        {
            AsyncOperation operation = new AsyncOperation();
            next = (index, operation);
            return operation;
        }

        internal static AsyncOperation Load(string name) => Load(scenes.First(s => s.Value.name == name).Key);

        static void LoadNext()
        {
            (int index, AsyncOperation operation) = next.Value;
            next = null;
            foreach (GameObject g in objects.Where(g => !g.Root.kept))
                g.destroyed = true;
            Sync();
            loadedIndex = index;
            loading = true;
            scenes[index].build();
            loading = false;
            Sync();
            operation.progress = 1;
            operation.isDone = true;
        }

        /// <summary>
        /// Brings every script in line with its object: Awake once the object is first active, then
        /// OnEnable or OnDisable as it turns on or off, or is destroyed. Held while a scene builds.
        /// </summary>
        internal static void Sync()
        {
            if (loading)
                return;
            foreach (GameObject g in objects.ToArray())
            {
                foreach (MonoBehaviour m in g.components.OfType<MonoBehaviour>().ToArray())
                {
                    if (!m.awoken && g.activeInHierarchy)
                    {
                        m.awoken = true;
                        Send(m, "Awake");
                    }
                    bool on = m.awoken && g.activeInHierarchy && m.enabled;
                    if (on != m.live)
                    {
                        m.live = on;
                        Send(m, on ? "OnEnable" : "OnDisable");
                    }
                }
            }
            objects.RemoveAll(g => g.destroyed);
        }

        /// <summary>
        /// Calls the method of that name, private or public, if the script has one.
        /// </summary>
        internal static void Send(object target, string message, params object[] args)
        {
            MethodInfo method = target.GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            method?.Invoke(target, BindingFlags.DoNotWrapExceptions, null, args.Take(method.GetParameters().Length).ToArray(), null);
        }

        internal static void Wait(GameObject owner, Func<bool> ready, Action run, MonoBehaviour invoker = null) =>
            pending.Add(new Pending { owner = owner, ready = ready, run = run, invoker = invoker });

        /// <summary>
        /// Due after that much game time; nothing falls due in a frame that the time scale froze.
        /// </summary>
        internal static Func<bool> After(float seconds)
        {
            double due = now + seconds;
            return () => Time.deltaTime > 0 && now >= due - 1e-6;
        }

        /// <summary>
        /// Runs a coroutine to its next yield, then waits a frame, game time or a load.
        /// </summary>
        internal static void Step(MonoBehaviour owner, IEnumerator routine)
        {
            if (!routine.MoveNext())
                return;
            long started = frame;
            Func<bool> ready = routine.Current switch
            {
                WaitForSeconds wait => After(wait.seconds),
                AsyncOperation operation => () => operation.isDone,
                _ => () => frame > started,
            };
            Wait(owner.gameObject, ready, () => Step(owner, routine));
        }

        internal static void CancelInvokes(MonoBehaviour invoker) => pending.RemoveAll(p => p.invoker == invoker);
    }
}

namespace UnityEngine
{
    using Stubs;

    public class Object
    {
        public virtual string name { get; set; }
        internal virtual bool gone => false;

        public static implicit operator bool(Object o) => !ReferenceEquals(o, null) && !o.gone;
        // As in Unity, a destroyed object equals null.
        public static bool operator ==(Object a, Object b) => a ? ReferenceEquals(a, b) : !b;
        public static bool operator !=(Object a, Object b) => !(a == b);
        public override bool Equals(object o) => ReferenceEquals(this, o);
        public override int GetHashCode() => base.GetHashCode();

        public static void Destroy(Object obj)
        {
            // The object and its children go at once, unlike Unity, which destroys them at the end
            // of the frame.
            foreach (GameObject g in ((GameObject)obj).transform.Tree())
                g.destroyed = true;
            Engine.Sync();
        }

        public static void Destroy(Object obj, float t) => Engine.Wait((GameObject)obj, Engine.After(t), () => Destroy(obj));

        public static void DontDestroyOnLoad(Object target) => ((GameObject)target).kept = true;

        public static T FindObjectOfType<T>() where T : Object => FindObjectsOfType<T>().FirstOrDefault();

        public static T[] FindObjectsOfType<T>() where T : Object =>
            Engine.Active.SelectMany(g => g.components).OfType<T>().ToArray();

        /// <summary>
        /// The copy comes out active, as from a prefab asset, with its name, tag and place.
        /// </summary>
        public static Object Instantiate(GameObject original, Vector3 position, Quaternion rotation)
        {
            // Only the name with (Clone), the tag, the position and the rotation are copied, with
            // no components or children, unlike Unity, which clones the whole hierarchy with its
            // components.
            GameObject copy = new GameObject(original.name + "(Clone)") { tag = original.tag };
            copy.transform.position = position;
            copy.transform.rotation = rotation;
            return copy;
        }
    }

    public class GameObject : Object
    {
        public string tag = "Untagged";
        internal readonly List<Component> components = new List<Component>();
        internal bool destroyed, kept;

        public GameObject(string name)
        {
            this.name = name;
            transform = AddComponent<Transform>();
            Engine.objects.Add(this);
        }

        internal override bool gone => destroyed;
        internal GameObject Root => transform.parent is null ? this : transform.parent.gameObject.Root;
        public Transform transform { get; }
        public bool activeSelf { get; private set; } = true;
        public bool activeInHierarchy => !destroyed && activeSelf && (transform.parent is null || transform.parent.gameObject.activeInHierarchy);

        public void SetActive(bool value)
        {
            activeSelf = value;
            Engine.Sync();
        }

        public T AddComponent<T>() where T : Component
        {
            T component = (T)Activator.CreateInstance(typeof(T), true);
            component.gameObject = this;
            components.Add(component);
            Engine.Sync();
            return component;
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

        public bool CompareTag(string tag) => this.tag == tag;

        public static GameObject Find(string name) => Engine.Active.FirstOrDefault(g => g.name == name);

        /// <summary>
        /// A name that no script has is passed over in silence, whereas Unity's SendMessage by
        /// default logs an error when nothing receives it.
        /// </summary>
        public void SendMessage(string methodName, object value)
        {
            foreach (MonoBehaviour m in components.OfType<MonoBehaviour>().ToArray())
                Engine.Send(m, methodName, value);
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public override string name { get => gameObject.name; set => gameObject.name = value; }
        internal override bool gone => gameObject.destroyed;

        public T GetComponent<T>() => gameObject.GetComponent<T>();

        public bool CompareTag(string tag) => gameObject.CompareTag(tag);
    }

    public class Behaviour : Component
    {
        bool on = true;

        public bool enabled
        {
            get => on;
            set
            {
                on = value;
                Engine.Sync();
            }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, live, started;

        public static void print(object message) => Debug.Log(message);

        public void StartCoroutine(IEnumerator routine) => Engine.Step(this, routine);

        public void InvokeRepeating(string methodName, float time, float repeatRate) =>
            Engine.Wait(gameObject, Engine.After(time), () =>
            {
                InvokeRepeating(methodName, repeatRate, repeatRate);
                Engine.Send(this, methodName);
            }, this);

        public void CancelInvoke() => Engine.CancelInvokes(this);
    }

    public class Transform : Component
    {
        Transform up;
        readonly List<Transform> children = new List<Transform>();
        public Vector3 position;
        public Quaternion rotation = Quaternion.identity;

        public Vector3 forward => rotation * Vector3.forward;

        public Transform parent
        {
            get => up;
            set
            {
                up?.children.Remove(this);
                up = value;
                value?.children.Add(this);
            }
        }

        public Transform GetChild(int index) => children[index];

        internal IEnumerable<GameObject> Tree() => children.SelectMany(c => c.Tree()).Prepend(gameObject);
    }
}
