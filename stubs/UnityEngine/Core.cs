// Stand-in for the Unity engine (the host, which cannot run here): its object model, messages,
// coroutines and player loop, with only the members that src/, stubs/ and player/ call.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class SerializeField : Attribute { }
    public class HideInInspector : Attribute { }
    public class Header : Attribute { public Header(string header) { } }
    public class Space : Attribute { public Space(int height) { } }

    public class Object
    {
        static int count;
        internal int id = ++count;
        internal bool destroyed;
        public string name;

        // Unity's null: a destroyed object equals null.
        static bool Live(Object o) => !(o is null) && !o.destroyed;
        public static bool operator ==(Object a, Object b) => Live(a) == Live(b) && (!Live(a) || ReferenceEquals(a, b));
        public static bool operator !=(Object a, Object b) => !(a == b);
        public override bool Equals(object o) => base.Equals(o);
        public override int GetHashCode() => base.GetHashCode();

        /// <summary>
        /// Only GameObjects can be destroyed in this stub: a component passed in fails the cast,
        /// whereas Unity removes just that component.
        /// </summary>
        public static void Destroy(Object obj) => Engine.doomed.Add((GameObject)obj);
        public static void DontDestroyOnLoad(Object obj) => ((GameObject)obj).keep = true;

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            Dictionary<Object, Object> map = new Dictionary<Object, Object>();
            GameObject copy = Copy(original as GameObject, null, map);
            copy.name += "(Clone)";
            // References inside the copied hierarchy point at the copy, as in Unity.
            foreach (Component c in map.Values.OfType<Component>())
                for (Type t = c.GetType(); t != typeof(Component); t = t.BaseType)
                    foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        if (f.GetValue(c) is Object o && map.TryGetValue(o, out Object n)) f.SetValue(c, n);
            copy.transform.position = position;
            return copy as T;
        }

        static GameObject Copy(GameObject g, Transform parent, Dictionary<Object, Object> map)
        {
            GameObject n = new GameObject(g.name) { tag = g.tag, layer = g.layer, active = g.active };
            map[g] = n;
            map[g.transform] = n.transform;
            n.transform.SetParent(parent);
            n.transform.localPosition = g.transform.localPosition;
            foreach (Component c in g.components.Where(c => !(c is Transform)))
            {
                Component k = (Component)c.MemberwiseClone();
                k.id = ++count;
                k.gameObject = n;
                n.components.Add(k);
                map[c] = k;
            }
            foreach (Transform t in g.transform.children) Copy(t.gameObject, n.transform, map);
            return n;
        }
    }

    public class GameObject : Object
    {
        public string tag = "Untagged";
        public int layer;
        internal bool active = true, keep;
        internal List<Component> components = new List<Component>();
        public Transform transform;

        public GameObject() : this("New Game Object") { }
        public GameObject(string name)
        {
            this.name = name;
            transform = new Transform { gameObject = this };
            components.Add(transform);
            Engine.objects.Add(this);
        }

        public bool activeInHierarchy => active && (transform.parent is null || transform.parent.gameObject.activeInHierarchy);

        public void SetActive(bool value)
        {
            if (active == value) return;
            active = value;
            if (!Engine.playing) return;
            if (value)
            {
                foreach (GameObject g in Subtree().Where(g => g.activeInHierarchy)) g.Wake(g.components);
            }
            else
            {
                // Deactivating sends no OnDisable in this stub, unlike Unity; it only drops the
                // coroutines of objects that are now inactive.
                Engine.routines.RemoveAll(r => !r.owner.gameObject.activeInHierarchy);
            }
        }

        internal IEnumerable<GameObject> Subtree() => new[] { this }.Concat(transform.children.SelectMany(t => t.gameObject.Subtree()));

        internal void Wake(IEnumerable<Component> list)
        {
            foreach (Behaviour b in list.OfType<Behaviour>().ToList())
            {
                if (!b.awoken)
                {
                    b.awoken = true;
                    b.Call("Awake");
                }
                if (b.enabled && activeInHierarchy) b.Call("OnEnable");
            }
        }

        public T AddComponent<T>() where T : Component, new()
        {
            T c = new T { gameObject = this };
            components.Add(c);
            if (Engine.playing && activeInHierarchy) Wake(new[] { c });
            return c;
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

        public T GetComponentInChildren<T>()
        {
            if (!activeInHierarchy) return default;
            return new[] { GetComponent<T>() }.Concat(transform.children.Select(t => t.gameObject.GetComponentInChildren<T>())).FirstOrDefault(c => c != null);
        }

        public static GameObject Find(string name) => Engine.objects.FirstOrDefault(g => g.name == name && g.activeInHierarchy);

        public void SendMessage(string methodName, object value = null)
        {
            // A message that no behaviour handles is dropped silently, whereas Unity's SendMessage
            // logs an error by default.
            foreach (Behaviour b in components.OfType<Behaviour>().ToList()) b.Call(methodName, value);
        }
    }

    public class Component : Object
    {
        public GameObject gameObject;
        public Transform transform => gameObject.transform;
        public string tag => gameObject.tag;
        public T GetComponent<T>() => gameObject.GetComponent<T>();
        public T GetComponentInChildren<T>() => gameObject.GetComponentInChildren<T>();
    }

    public class Transform : Component
    {
        public Vector3 localPosition;
        internal List<Transform> children = new List<Transform>();
        public Transform parent { get; private set; }

        public Vector3 position
        {
            // Parent positions are simply added, with no rotation or scale, which Unity's
            // transforms do apply.
            get => parent is null ? localPosition : parent.position + localPosition;
            set => localPosition = parent is null ? value : value - parent.position;
        }

        public int childCount => children.Count;
        public Transform GetChild(int index) => children[index];

        public void SetParent(Transform p)
        {
            Vector3 world = position;
            parent?.children.Remove(this);
            parent = p;
            p?.children.Add(this);
            position = world;
        }

        public void Translate(Vector3 translation) => position += translation;
        public void Translate(float x, float y, float z) => Translate(new Vector3(x, y, z));
        /// <summary>
        /// Like position, these ignore rotation and scale, unlike Unity.
        /// </summary>
        public Vector3 TransformPoint(Vector3 point) => position + point;
        public Vector3 InverseTransformPoint(Vector3 point) => point - position;
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
        internal bool awoken, started;
        static Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

        // A message by reflection, public or private; an exception is logged and play goes on.
        internal void Call(string name, object arg = null)
        {
            if (!methods.TryGetValue((GetType(), name), out MethodInfo m))
                methods[(GetType(), name)] = m = GetType().GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            if (m is null) return;
            try
            {
                m.Invoke(this, BindingFlags.DoNotWrapExceptions, null, m.GetParameters().Length == 0 ? null : new[] { arg }, null);
            }
            catch (Exception e)
            {
                Debug.Log(e.GetType().Name + ": " + e.Message);
            }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        public void StartCoroutine(IEnumerator routine)
        {
            Routine r = new Routine { owner = this, it = routine, frame = Engine.frame };
            Engine.routines.Add(r);
            if (!Engine.Step(r)) Engine.routines.Remove(r);
        }
    }

    class Routine
    {
        public MonoBehaviour owner;
        public IEnumerator it;
        public float wait;
        public int frame;
    }

    public class WaitForSeconds
    {
        internal float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public static class Time
    {
        public static float timeScale = 1;
        public static float deltaTime;
    }

    // The player loop: scenes, frames of 0.02 s, and the order of messages within a frame.
    public static class Engine
    {
        public static List<GameObject> objects = new List<GameObject>();
        public static Action[] scenes;
        public static bool quit;
        internal static List<GameObject> doomed = new List<GameObject>();
        internal static List<Routine> routines = new List<Routine>();
        internal static bool playing = true;
        internal static int frame;
        internal static int? next;

        public static void Begin()
        {
            foreach (GameObject g in objects.ToList()) Kill(g);
            routines.Clear();
            Physics2D.Clear();
            Time.timeScale = 1;
            AudioListener.volume = 1;
            Random.rng = new System.Random(7);
            quit = false;
            Load(0);
        }

        static void Load(int index)
        {
            foreach (GameObject g in objects.Where(g => !Root(g).keep).ToList()) Kill(g);
            int first = objects.Count;
            playing = false;
            scenes[index]();
            playing = true;
            Console.WriteLine("scene " + index);
            foreach (GameObject g in objects.Skip(first).ToList().Where(g => g.activeInHierarchy)) g.Wake(g.components);
        }

        static GameObject Root(GameObject g) => g.transform.parent is null ? g : Root(g.transform.parent.gameObject);

        static void Kill(GameObject g)
        {
            foreach (GameObject k in g.Subtree().ToList())
            {
                k.destroyed = true;
                k.active = false;
                k.components.ForEach(c => c.destroyed = true);
                objects.Remove(k);
            }
            routines.RemoveAll(r => r.owner.destroyed);
        }

        internal static IEnumerable<T> Live<T>() where T : Behaviour =>
            objects.ToList().Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<T>().ToList()).Where(b => b.enabled && b.gameObject.activeInHierarchy);

        internal static bool Step(Routine r)
        {
            try
            {
                if (!r.it.MoveNext()) return false;
            }
            catch (Exception e)
            {
                Debug.Log(e.GetType().Name + ": " + e.Message);
                return false;
            }
            r.wait = r.it.Current is WaitForSeconds w ? w.seconds : 0;
            return true;
        }

        public static void Frame()
        {
            frame++;
            // Each frame is 0.02 s of game time with exactly one FixedUpdate pass. Unity measures
            // real frame time and may run several fixed steps, or none, in a frame.
            Time.deltaTime = 0.02f * Time.timeScale;
            foreach (MonoBehaviour b in Live<MonoBehaviour>().Where(b => !b.started))
            {
                b.started = true;
                b.Call("Start");
            }
            // A stopped clock runs no physics, as in Unity.
            if (Time.timeScale > 0)
            {
                foreach (MonoBehaviour b in Live<MonoBehaviour>()) b.Call("FixedUpdate");
                Physics2D.Step();
            }
            foreach (MonoBehaviour b in Live<MonoBehaviour>()) b.Call("Update");
            foreach (Routine r in routines.ToList().Where(r => r.frame != frame && routines.Contains(r)))
            {
                r.wait -= Time.deltaTime;
                if (r.wait <= 0.0001f && !Step(r)) routines.Remove(r);
            }
            foreach (Animator a in Live<Animator>()) a.Step();
            doomed.ForEach(Kill);
            doomed.Clear();
            Input.tap = false;
            Input.key = KeyCode.None;
            if (next != null)
            {
                int index = next.Value;
                next = null;
                Load(index);
            }
        }
    }
}
