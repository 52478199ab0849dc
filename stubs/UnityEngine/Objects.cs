// Stand-in for the game engine: objects, game objects, components, behaviours and transforms.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    /// <summary>
    /// Base of everything the engine owns. A destroyed object compares equal to null and is false.
    /// </summary>
    public class Object
    {
        internal bool dead;
        string objectName = string.Empty;

        public virtual string name { get => objectName; set => objectName = value; }

        public static implicit operator bool(Object o) => !ReferenceEquals(o, null) && !o.dead;
        public static bool operator ==(Object a, Object b) => !a || !b ? !a && !b : ReferenceEquals(a, b);
        public static bool operator !=(Object a, Object b) => !(a == b);
        public override bool Equals(object o) => (o == null || o is Object) && this == (Object)o;
        public override int GetHashCode() => base.GetHashCode();
        public override string ToString() => this ? name + " (" + GetType().FullName + ")" : "null";

        /// <summary>
        /// Takes effect at the end of the frame, or t seconds later.
        /// </summary>
        public static void Destroy(Object obj, float t = 0f) => Engine.Destroy(obj, t);

        /// <summary>
        /// Keeps the object's whole hierarchy when a level loads.
        /// </summary>
        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = Engine.Owner(target);
            if (go) go.transform.root.gameObject.keep = true;
        }

        public static Object Instantiate(Object original) => Engine.Clone(original, null, Quaternion.identity);
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) => Engine.Clone(original, position, rotation);

        /// <summary>
        /// Objects and components of active scene objects only, never prefab assets.
        /// </summary>
        public static Object[] FindObjectsOfType(Type type) => Engine.Find(type).ToArray();
        public static Object FindObjectOfType(Type type) => Engine.Find(type).FirstOrDefault();
    }

    public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

    /// <summary>
    /// A node of the scene: a transform, components, a tag and its own active flag.
    /// </summary>
    public sealed class GameObject : Object
    {
        internal readonly List<Component> comps = new List<Component>();
        internal bool self = true, keep, asset;

        public string tag = "Untagged";

        public GameObject() : this("New Game Object") { }

        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            asset = Engine.assetDepth > 0;
            transform = new Transform();
            Engine.Attach(this, transform);
            (asset ? Engine.assets : Engine.objects).Add(this);
            foreach (Type t in components)
                AddComponent(t);
        }

        public Transform transform { get; }
        public bool activeSelf => self;
        public bool activeInHierarchy => self && (transform.up == null || transform.up.gameObject.activeInHierarchy);

        public void SetActive(bool value) => Engine.SetActive(this, value);

        public Component AddComponent(Type componentType) => Engine.Add(this, componentType);
        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component GetComponent(Type type) => comps.FirstOrDefault(c => !c.dead && type.IsInstanceOfType(c));
        public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));
        public T[] GetComponents<T>() => comps.Where(c => !c.dead).OfType<T>().ToArray();

        /// <summary>
        /// This object and its descendants, depth first; inactive ones only when asked.
        /// </summary>
        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            List<T> found = new List<T>();
            Collect(this, includeInactive, found);
            return found.ToArray();
        }

        public T GetComponentInChildren<T>(bool includeInactive = false) => GetComponentsInChildren<T>(includeInactive).FirstOrDefault();

        static void Collect<T>(GameObject go, bool inactive, List<T> found)
        {
            if (!inactive && !go.activeInHierarchy) return;
            found.AddRange(go.GetComponents<T>());
            foreach (Transform child in go.transform.kids)
                Collect(child.gameObject, inactive, found);
        }

        /// <summary>
        /// Calls the method on every script of this object that has one, with 0 or 1 parameter.
        /// </summary>
        public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver) => Engine.Send(this, methodName, value, options);

        public static GameObject Find(string name) => Engine.objects.FirstOrDefault(g => !g.dead && g.name == name && g.activeInHierarchy);
        public static GameObject[] FindGameObjectsWithTag(string tag) => Engine.objects.Where(g => !g.dead && g.tag == tag && g.activeInHierarchy).ToArray();
    }

    /// <summary>
    /// A part attached to a game object; name and tag are the object's.
    /// </summary>
    public class Component : Object
    {
        internal GameObject go;

        public GameObject gameObject => go;
        public Transform transform => go.transform;
        public override string name { get => go.name; set => go.name = value; }
        public string tag { get => go.tag; set => go.tag = value; }
        public Collider collider => GetComponent<Collider>();

        public T GetComponent<T>() => go.GetComponent<T>();
        public T[] GetComponents<T>() => go.GetComponents<T>();
        public T GetComponentInChildren<T>(bool includeInactive = false) => go.GetComponentInChildren<T>(includeInactive);
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) => go.GetComponentsInChildren<T>(includeInactive);
        public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver) => go.SendMessage(methodName, value, options);
    }

    /// <summary>
    /// A component that can be switched off; scripts get OnEnable and OnDisable.
    /// </summary>
    public class Behaviour : Component
    {
        internal bool on = true;

        public bool enabled { get => on; set => Engine.SetEnabled(this, value); }
        public bool isActiveAndEnabled => on && go.activeInHierarchy;
    }

    /// <summary>
    /// Base of the game's scripts; the engine calls their messages (Awake, Start, Update...) by name.
    /// </summary>
    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started, enabledCalled;

        /// <summary>
        /// Runs the routine up to its first yield at once; it stops when the object is deactivated or destroyed.
        /// </summary>
        public Coroutine StartCoroutine(IEnumerator routine) => Engine.StartCoroutine(this, routine);
    }

    /// <summary>
    /// Position, rotation and scale relative to the parent, and the list of children.
    /// </summary>
    public sealed class Transform : Component, IEnumerable
    {
        internal Vector3 lp, ls = Vector3.one;
        internal Quaternion lr = Quaternion.identity;
        internal Transform up;
        internal readonly List<Transform> kids = new List<Transform>();

        internal Transform() { }

        public Vector3 localPosition { get => lp; set => lp = value; }
        public Quaternion localRotation { get => lr; set => lr = value; }
        public Vector3 localScale { get => ls; set => ls = value; }
        public Vector3 localEulerAngles { get => lr.eulerAngles; set => lr = Quaternion.Euler(value); }

        public Vector3 position
        {
            get => up == null ? lp : up.TransformPoint(lp);
            set => lp = up == null ? value : up.InverseTransformPoint(value);
        }

        public Quaternion rotation
        {
            get => up == null ? lr : up.rotation * lr;
            set => lr = up == null ? value : Quaternion.Inverse(up.rotation) * value;
        }

        public Vector3 eulerAngles { get => rotation.eulerAngles; set => rotation = Quaternion.Euler(value); }
        public Vector3 lossyScale => up == null ? ls : Vector3.Scale(up.lossyScale, ls);

        /// <summary>
        /// Setting it keeps the world position, rotation and scale.
        /// </summary>
        public Transform parent { get => up; set => Engine.SetParent(this, value); }
        public Transform root => up == null ? this : up.root;
        public int childCount => kids.Count;
        public Transform GetChild(int index) => kids[index];

        /// <summary>
        /// A direct child by name.
        /// </summary>
        public Transform FindChild(string name) => kids.FirstOrDefault(k => !k.dead && k.name == name);

        public Vector3 TransformPoint(Vector3 p)
        {
            Vector3 v = lp + lr * Vector3.Scale(ls, p);
            return up == null ? v : up.TransformPoint(v);
        }

        public Vector3 InverseTransformPoint(Vector3 p) => Unscale(Quaternion.Inverse(lr) * ((up == null ? p : up.InverseTransformPoint(p)) - lp));
        public Vector3 InverseTransformVector(Vector3 v) => Unscale(Quaternion.Inverse(lr) * (up == null ? v : up.InverseTransformVector(v)));

        Vector3 Unscale(Vector3 v) => new Vector3(ls.x == 0 ? 0 : v.x / ls.x, ls.y == 0 ? 0 : v.y / ls.y, ls.z == 0 ? 0 : v.z / ls.z);

        /// <summary>
        /// The children as they are when the loop starts.
        /// </summary>
        public IEnumerator GetEnumerator() => kids.ToArray().GetEnumerator();
    }

    public class YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal float seconds;

        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    /// <summary>
    /// A running routine; yielding it waits until it ends.
    /// </summary>
    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal object wait;
        internal int frame;
        internal double since;
        internal bool done;
    }

    /// <summary>
    /// A level loading in the background; yielding it waits until it is loaded.
    /// </summary>
    public sealed class AsyncOperation : YieldInstruction
    {
        internal string scene;
        internal int steps;

        public float progress { get; internal set; }
        public bool isDone { get; internal set; }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute { }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class AddComponentMenu : Attribute
    {
        public AddComponentMenu(string menuName) { }
    }

    /// <summary>
    /// AddComponent adds this component first when the object lacks it.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute
    {
        public Type m_Type0;

        public RequireComponent(Type requiredComponent) { m_Type0 = requiredComponent; }
    }
}
