// Stand-in for the game engine: the frame loop, the object lifecycle and the host API that the start drives.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// The host side of the engine: scenes and prefabs built in code, frames, input, and the
    /// messages sent to scripts (by name, on the most derived type, each exception logged).
    /// </summary>
    public static class Engine
    {
        internal const float Step = 1f / 30f;
        internal static readonly List<GameObject> objects = new List<GameObject>(), assets = new List<GameObject>();
        internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        internal static readonly Dictionary<string, GameObject> prefabs = new Dictionary<string, GameObject>();
        internal static readonly Dictionary<string, Object> loaded = new Dictionary<string, Object>();
        internal static int assetDepth, frame;
        internal static double time;
        internal static HashSet<KeyCode> keysUp = new HashSet<KeyCode>(), keysNext = new HashSet<KeyCode>();
        internal static Vector3 mouse;
        internal static Touch[] touches = new Touch[0];
        internal static List<string> shown = new List<string>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<KeyValuePair<Object, double>> timed = new List<KeyValuePair<Object, double>>();
        static readonly List<Object> doomed = new List<Object>();
        static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        static readonly Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo>();
        static int building;
        static string pendingLoad, guiTap;
        static AsyncOperation loading;

        /// <summary>
        /// Turns true when the game calls Application.Quit.
        /// </summary>
        public static bool QuitRequested { get; internal set; }

        /// <summary>
        /// Texts of the GUI buttons, toggles and labels drawn during the last OnGUI.
        /// </summary>
        public static List<string> GUIShown { get; private set; } = new List<string>();

        /// <summary>
        /// Folder that Resources.Load reads text assets from.
        /// </summary>
        public static string ResourcePath { get; set; } = Path.Combine(AppContext.BaseDirectory, "Resources");

        /// <summary>
        /// Destroys every object and forgets scenes, prefabs, input, routines and timers; time
        /// starts at 0, data lives in dataFolder and the screen is 1280x800.
        /// </summary>
        public static void Reset(string dataFolder)
        {
            objects.Concat(assets).Where(g => g.transform.up == null).ToList().ForEach(DestroyNow);
            objects.Clear(); assets.Clear(); behaviours.Clear(); coroutines.Clear(); timed.Clear(); doomed.Clear();
            scenes.Clear(); prefabs.Clear(); loaded.Clear(); keysUp.Clear(); keysNext.Clear(); shown.Clear();
            touches = new Touch[0];
            mouse = Vector3.zero;
            GUIShown = new List<string>();
            building = assetDepth = frame = 0;
            time = 0;
            pendingLoad = guiTap = null;
            loading = null;
            QuitRequested = false;
            Directory.CreateDirectory(dataFolder);
            Application.persistentDataPath = dataFolder;
            Application.dataPath = dataFolder + "/Data";
            SetScreen(1280, 800);
            PlayerPrefs.Load();
        }

        /// <summary>
        /// Loading the level destroys every object not kept, then calls build; what build makes gets
        /// Awake and OnEnable once it returns.
        /// </summary>
        public static void RegisterScene(string name, Action build) => scenes[name] = build;

        /// <summary>
        /// Builds a prefab asset now: no lifecycle, not in the scene, kept across loads, returned by
        /// Resources.Load(name).
        /// </summary>
        public static GameObject RegisterPrefab(string name, Func<GameObject> build)
        {
            assetDepth++;
            try { return prefabs[name] = build(); }
            finally { assetDepth--; }
        }

        /// <summary>
        /// Loads the level at once.
        /// </summary>
        public static void LoadLevel(string name) => Load(name);

        public static void SetScreen(int width, int height)
        {
            Screen.width = width;
            Screen.height = height;
        }

        /// <summary>
        /// Input.GetKeyUp(key) is true during the next frame only.
        /// </summary>
        public static void KeyUp(KeyCode key) => keysNext.Add(key);

        public static void SetTouch(Vector2 position, bool down)
        {
            mouse = position;
            touches = down ? new[] { new Touch { position = position } } : new Touch[0];
        }

        /// <summary>
        /// In the next OnGUI, GUI.Button (or Toggle) with this text reports one click.
        /// </summary>
        public static void TapGUI(string text) => guiTap = text;

        public static void ApplicationPause(bool paused)
        {
            foreach (MonoBehaviour b in behaviours.ToList())
                if (!b.dead && b.awoken && b.isActiveAndEnabled) Call(b, "OnApplicationPause", paused);
        }

        /// <summary>
        /// OnApplicationQuit to every script, then PlayerPrefs are saved.
        /// </summary>
        public static void Quit()
        {
            foreach (MonoBehaviour b in behaviours.ToList())
                if (!b.dead && b.awoken) Call(b, "OnApplicationQuit");
            PlayerPrefs.Save();
        }

        public static void Run(float seconds)
        {
            for (int n = Mathf.CeilToInt(seconds / Step - 0.001f); n > 0; n--)
                Frame();
        }

        /// <summary>
        /// One frame of 1/30 s: Start, Update, routines, timed Destroy, OnGUI, then the pending
        /// Destroy and level load.
        /// </summary>
        public static void Frame()
        {
            frame++;
            // Time advances by exactly Step per frame, so after 30 frames time is 1.0 however long
            // those frames took in real time. In Unity, frame time follows the real clock instead.
            time = frame * (double)Step;
            keysUp = keysNext;
            keysNext = new HashSet<KeyCode>();
            if (loading != null && loading.steps < 4)
            {
                // Async loading in this stub takes a fixed four frames, with progress at 0.225,
                // 0.45, 0.675 and 0.9. On the fourth frame the scene is queued for that frame's
                // end, where Load sets progress to 1 and isDone. In Unity, progress follows the
                // actual loading work.
                loading.progress = ++loading.steps * 0.225f;
                if (loading.steps == 4) pendingLoad = loading.scene;
            }
            for (int i = 0; i < behaviours.Count; i++)
            {
                MonoBehaviour b = behaviours[i];
                if (b.started || !Runs(b)) continue;
                b.started = true;
                Call(b, "Start");
            }
            Pass("Update");
            foreach (Coroutine c in coroutines.ToList())
                if (!c.done && Ready(c)) Next(c);
            coroutines.RemoveAll(c => c.done);
            foreach (KeyValuePair<Object, double> t in timed.Where(t => t.Value <= time + 1e-4).ToList())
            {
                timed.Remove(t);
                doomed.Add(t.Key);
            }
            shown = new List<string>();
            Pass("OnGUI");
            GUIShown = shown;
            guiTap = null;
            while (doomed.Count > 0)
            {
                List<Object> list = doomed.ToList();
                doomed.Clear();
                list.ForEach(DestroyNow);
            }
            if (pendingLoad != null)
            {
                string name = pendingLoad;
                pendingLoad = null;
                Load(name);
            }
            objects.RemoveAll(g => g.dead);
            behaviours.RemoveAll(b => b.dead);
            keysUp.Clear();
        }

        /// <summary>
        /// A behaviour switched on during the pass waits for the next frame.
        /// </summary>
        static void Pass(string message)
        {
            foreach (MonoBehaviour b in behaviours.Where(b => b.started && Runs(b)).ToList())
                if (Runs(b)) Call(b, message);
        }

        static bool Runs(MonoBehaviour b) => !b.dead && b.awoken && b.on && b.go.activeInHierarchy;

        static void Load(string name)
        {
            Action build;
            if (!scenes.TryGetValue(name, out build))
            {
                Debug.LogError("Level '" + name + "' couldn't be loaded because it has not been registered.");
                return;
            }
            objects.Where(g => !g.dead && g.transform.up == null && !g.keep).ToList().ForEach(DestroyNow);
            objects.RemoveAll(g => g.dead);
            behaviours.RemoveAll(b => b.dead);
            building++;
            try { build(); }
            catch (Exception e) { Log(e); }
            finally { building--; }
            foreach (GameObject go in objects.Where(g => g.transform.up == null).ToList())
                if (!go.dead && go.activeInHierarchy) Activate(go);
            if (loading != null)
            {
                loading.progress = 1f;
                loading.isDone = true;
                loading = null;
            }
        }

        internal static void QueueLoad(string name) => pendingLoad = name;

        internal static AsyncOperation QueueLoadAsync(string name)
        {
            if (scenes.ContainsKey(name)) return loading = new AsyncOperation { scene = name };
            Debug.LogError("Level '" + name + "' couldn't be loaded because it has not been registered.");
            return null;
        }

        internal static bool Tapped(string text)
        {
            if (guiTap == null || guiTap != text) return false;
            guiTap = null;
            return true;
        }

        /// <summary>
        /// Script exceptions go straight to standard output with the prefix "Exception: " and do
        /// not pass through Debug. Unity instead routes them to its log and its log callbacks.
        /// </summary>
        internal static void Log(Exception e) => Console.Out.WriteLine("Exception: " + e);

        // ---- lifecycle

        static bool Quiet(GameObject go) => go.asset || building > 0;

        internal static GameObject Owner(Object o) => o as GameObject ?? (o as Component)?.go;

        internal static void Attach(GameObject go, Component c)
        {
            c.go = go;
            go.comps.Add(c);
            if (c is MonoBehaviour && !go.asset) behaviours.Add((MonoBehaviour)c);
        }

        internal static Component Add(GameObject go, Type type)
        {
            foreach (RequireComponent r in type.GetCustomAttributes(typeof(RequireComponent), true))
                if (go.GetComponent(r.m_Type0) == null) Add(go, r.m_Type0);
            Component c = (Component)Activator.CreateInstance(type, true);
            Attach(go, c);
            if (c is MonoBehaviour && !Quiet(go) && go.activeInHierarchy) Wake((MonoBehaviour)c);
            return c;
        }

        static void Wake(MonoBehaviour b)
        {
            if (!b.awoken)
            {
                b.awoken = true;
                Call(b, "Awake");
            }
            if (b.on && !b.enabledCalled && !b.dead && b.go.activeInHierarchy)
            {
                b.enabledCalled = true;
                Call(b, "OnEnable");
            }
        }

        /// <summary>
        /// Awake (once) and OnEnable down a hierarchy that became active, parents first, activity
        /// checked before each call.
        /// </summary>
        static void Activate(GameObject go)
        {
            foreach (Component c in go.comps.ToArray())
                if (c is MonoBehaviour && !c.dead && go.activeInHierarchy) Wake((MonoBehaviour)c);
            foreach (Transform t in go.transform.kids.ToArray())
                if (!t.go.dead && t.go.activeInHierarchy) Activate(t.go);
        }

        static void Deactivate(GameObject go)
        {
            foreach (MonoBehaviour b in go.comps.OfType<MonoBehaviour>().ToArray())
            {
                if (b.enabledCalled)
                {
                    b.enabledCalled = false;
                    Call(b, "OnDisable");
                }
                StopCoroutines(b);
            }
            foreach (Transform t in go.transform.kids.ToArray())
                Deactivate(t.go);
        }

        internal static void SetActive(GameObject go, bool value)
        {
            if (go.dead || go.self == value) return;
            bool was = go.activeInHierarchy;
            go.self = value;
            Changed(go, was);
        }

        static void Changed(GameObject go, bool was)
        {
            if (was && !go.activeInHierarchy) Deactivate(go);
            else if (!was && go.activeInHierarchy && !Quiet(go)) Activate(go);
        }

        internal static void SetEnabled(Behaviour b, bool value)
        {
            if (b.on == value) return;
            b.on = value;
            MonoBehaviour m = b as MonoBehaviour;
            if (m == null || m.dead || !m.awoken || !m.go.activeInHierarchy || m.enabledCalled == value) return;
            m.enabledCalled = value;
            Call(m, value ? "OnEnable" : "OnDisable");
        }

        /// <summary>
        /// Reparents keeping the world position, rotation and scale.
        /// </summary>
        internal static void SetParent(Transform t, Transform p)
        {
            if (ReferenceEquals(t.up, p)) return;
            bool was = t.go.activeInHierarchy;
            Vector3 pos = t.position, scale = t.lossyScale, ps = p == null ? Vector3.one : p.lossyScale;
            Quaternion rot = t.rotation;
            if (t.up != null) t.up.kids.Remove(t);
            t.up = p;
            if (p != null) p.kids.Add(t);
            t.position = pos;
            t.rotation = rot;
            t.ls = new Vector3(ps.x == 0 ? 0 : scale.x / ps.x, ps.y == 0 ? 0 : scale.y / ps.y, ps.z == 0 ? 0 : scale.z / ps.z);
            Changed(t.go, was);
        }

        /// <summary>
        /// Calls a message on the most derived type that declares it (any access); false when none
        /// does. A returned IEnumerator runs as a routine.
        /// </summary>
        internal static bool Call(MonoBehaviour b, string name, params object[] args)
        {
            Type type = b.GetType();
            string key = type.FullName + "." + name + args.Length;
            MethodInfo m;
            if (!methods.TryGetValue(key, out m))
            {
                for (Type t = type; m == null && t != typeof(MonoBehaviour); t = t.BaseType)
                {
                    MethodInfo[] all = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .Where(x => x.Name == name && !x.IsGenericMethodDefinition && x.GetParameters().Length <= 1).ToArray();
                    m = all.FirstOrDefault(x => x.GetParameters().Length == args.Length) ?? all.FirstOrDefault();
                }
                methods[key] = m;
            }
            if (m == null) return false;
            try
            {
                IEnumerator routine = m.Invoke(b, m.GetParameters().Length == 0 ? null : new[] { args.FirstOrDefault() }) as IEnumerator;
                if (routine != null) b.StartCoroutine(routine);
            }
            catch (TargetInvocationException e) { Log(e.InnerException ?? e); }
            catch (ArgumentException e) { Log(e); }
            return true;
        }

        internal static void Send(GameObject go, string name, object value, SendMessageOptions options)
        {
            bool any = false;
            foreach (MonoBehaviour b in go.comps.OfType<MonoBehaviour>().ToArray())
                if (!b.dead) any |= value == null ? Call(b, name) : Call(b, name, value);
            if (!any && options == SendMessageOptions.RequireReceiver)
                Debug.LogError("SendMessage " + name + " has no receiver!");
        }

        internal static IEnumerable<Object> Find(Type type)
        {
            foreach (GameObject go in objects.ToArray())
            {
                if (go.dead || !go.activeInHierarchy) continue;
                if (type.IsInstanceOfType(go)) yield return go;
                foreach (Component c in go.comps.ToArray())
                    if (!c.dead && type.IsInstanceOfType(c)) yield return c;
            }
        }

        // ---- routines

        internal static Coroutine StartCoroutine(MonoBehaviour b, IEnumerator routine)
        {
            if (b.go.asset || !b.go.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + b.name + "' is inactive!");
                return null;
            }
            Coroutine c = new Coroutine { owner = b, routine = routine };
            coroutines.Add(c);
            Next(c);
            return c;
        }

        static void StopCoroutines(MonoBehaviour b)
        {
            foreach (Coroutine c in coroutines)
                if (ReferenceEquals(c.owner, b)) c.done = true;
        }

        static void Next(Coroutine c)
        {
            try
            {
                c.done = !c.routine.MoveNext();
                c.wait = c.done ? null : c.routine.Current;
                c.frame = frame;
                c.since = time;
            }
            catch (Exception e)
            {
                c.done = true;
                Log(e);
            }
        }

        static bool Ready(Coroutine c)
        {
            if (frame <= c.frame) return false;
            if (c.wait is WaitForSeconds) return time + 1e-4 >= c.since + ((WaitForSeconds)c.wait).seconds;
            if (c.wait is Coroutine) return ((Coroutine)c.wait).done;
            return !(c.wait is AsyncOperation) || ((AsyncOperation)c.wait).isDone;
        }

        // ---- destruction

        internal static void Destroy(Object o, float t)
        {
            if (!o) return;
            if (Owner(o)?.asset == true) Debug.LogError("Destroying assets is not permitted to avoid data loss.");
            else if (t > 0f) timed.Add(new KeyValuePair<Object, double>(o, time + t));
            else doomed.Add(o);
        }

        static void DestroyNow(Object o)
        {
            if (!o) return;
            Component c = o as Component;
            GameObject go = o as GameObject;
            if (o is Transform) Debug.LogError("Can't destroy Transform component of '" + o.name + "'.");
            else if (c != null)
            {
                MonoBehaviour b = c as MonoBehaviour;
                if (b != null)
                {
                    if (b.enabledCalled) Call(b, "OnDisable");
                    if (b.awoken) Call(b, "OnDestroy");
                    StopCoroutines(b);
                }
                c.go.comps.Remove(c);
                c.dead = true;
            }
            else if (go != null)
            {
                Deactivate(go);
                Kill(go);
                go.transform.up?.kids.Remove(go.transform);
            }
            else o.dead = true;
        }

        static void Kill(GameObject go)
        {
            foreach (MonoBehaviour b in go.comps.OfType<MonoBehaviour>().ToArray())
                if (b.awoken && !b.dead) Call(b, "OnDestroy");
            foreach (Transform t in go.transform.kids.ToArray())
                Kill(t.go);
            foreach (Component c in go.comps)
                c.dead = true;
            go.dead = true;
        }

        // ---- cloning

        /// <summary>
        /// Copies the whole hierarchy with tags, active flags, local poses and the fields the engine
        /// saves (public or [SerializeField]); references inside the copy point to the copy.
        /// </summary>
        internal static Object Clone(Object original, Vector3? position, Quaternion rotation)
        {
            GameObject src = Owner(original);
            Dictionary<Object, Object> map = new Dictionary<Object, Object>();
            GameObject root = Copy(src, null, map);
            root.name = src.name + "(Clone)";
            foreach (KeyValuePair<Object, Object> pair in map)
                if (pair.Key is Component && !(pair.Key is Transform)) CopyFields(pair.Key, pair.Value, map, 0);
            if (position.HasValue)
            {
                root.transform.lp = position.Value;
                root.transform.lr = rotation;
            }
            if (!Quiet(root) && root.activeInHierarchy) Activate(root);
            return map[original];
        }

        static GameObject Copy(GameObject src, Transform parent, Dictionary<Object, Object> map)
        {
            GameObject go = new GameObject(src.name) { tag = src.tag, self = src.self };
            Transform t = go.transform, s = src.transform;
            map[src] = go;
            map[s] = t;
            t.lp = s.lp;
            t.lr = s.lr;
            t.ls = s.ls;
            t.up = parent;
            parent?.kids.Add(t);
            foreach (Component c in src.comps.Where(c => !(c is Transform) && !c.dead))
            {
                Component n = (Component)Activator.CreateInstance(c.GetType(), true);
                if (c is Behaviour) ((Behaviour)n).on = ((Behaviour)c).on;
                Attach(go, n);
                map[c] = n;
            }
            foreach (Transform k in s.kids)
                Copy(k.go, t, map);
            return go;
        }

        static void CopyFields(object src, object dst, Dictionary<Object, Object> map, int depth)
        {
            for (Type t = src.GetType(); t != typeof(object) && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    object v;
                    if ((f.IsPublic || f.IsDefined(typeof(SerializeField), false)) && !f.IsInitOnly
                        && CopyValue(f.GetValue(src), f.FieldType, map, depth, out v))
                        f.SetValue(dst, v);
                }
        }

        /// <summary>
        /// Engine objects are remapped, values kept, lists, arrays and the project's own
        /// [Serializable] classes copied deeply; anything else is not saved, so false.
        /// </summary>
        static bool CopyValue(object v, Type t, Dictionary<Object, Object> map, int depth, out object r)
        {
            r = v;
            Object o = v as Object, m;
            if (o != null && map.TryGetValue(o, out m)) r = m;
            if (typeof(Object).IsAssignableFrom(t) || t.IsValueType || t == typeof(string)) return true;
            Type e = t.IsArray ? t.GetElementType() : t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>) ? t.GetGenericArguments()[0] : null;
            if (depth > 7 || !Saved(e ?? t)) return false;
            object x;
            if (t.IsArray)
            {
                Array a = v as Array, n = Array.CreateInstance(e, a == null ? 0 : a.Length);
                for (int i = 0; i < n.Length; i++)
                    if (CopyValue(a.GetValue(i), e, map, depth + 1, out x)) n.SetValue(x, i);
                r = n;
            }
            else if (e != null)
            {
                IList n = (IList)Activator.CreateInstance(t);
                foreach (object item in (IList)v ?? new object[0])
                    n.Add(CopyValue(item, e, map, depth + 1, out x) ? x : null);
                r = n;
            }
            else
            {
                r = Activator.CreateInstance(t, true);
                if (v != null) CopyFields(v, r, map, depth + 1);
            }
            return true;
        }

        static bool Saved(Type t) => typeof(Object).IsAssignableFrom(t) || t.IsValueType || t == typeof(string)
            || t.IsClass && !t.IsAbstract && !typeof(Delegate).IsAssignableFrom(t) && t.Assembly == typeof(Engine).Assembly && t.IsDefined(typeof(SerializableAttribute), false);
    }
}
