// Host-only members of the engine stand-in (NOT part of Unity): the frame loop, the prefab registry,
// input and settings the host sets, and the events the host listens to. Everything the host (the
// example program and the tests) drives lives in this one file.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;

namespace UnityEngine
{
    public static class EngineHost
    {
        // ---- settings (from environment variables, with defaults) ----
        public static string PersistentDataPath = Env("UNITY_PERSISTENT_DATA_PATH", Path.Combine(Path.GetTempPath(), "unity-persistent-data"));
        public static NetworkReachability InternetReachability = EnvEnum("UNITY_INTERNET_REACHABILITY", NetworkReachability.ReachableViaLocalAreaNetwork);
        public static SystemLanguage SystemLanguage = EnvEnum("UNITY_SYSTEM_LANGUAGE", SystemLanguage.English);
        public static RuntimePlatform Platform = EnvEnum("UNITY_PLATFORM", RuntimePlatform.Android);
        public static string ResourcesPath = Env("UNITY_RESOURCES_PATH", FindResources());
        /// <summary>URL host -> base URL ("http://127.0.0.1:5123") that WWW requests go to instead.</summary>
        public static Dictionary<string, string> WwwRedirect = ParseRedirect(Environment.GetEnvironmentVariable("UNITY_WWW_REDIRECT"));
        /// <summary>When false Debug.Log prints nothing (warnings and errors always go to stderr).</summary>
        public static bool Verbose = Environment.GetEnvironmentVariable("UNITY_VERBOSE") == "1";
        public static int ScreenWidth = 1280, ScreenHeight = 720;
        /// <summary>Camera.main when set; otherwise the first enabled camera tagged "MainCamera".</summary>
        public static Camera MainCamera;
        /// <summary>Sprite names that Resources.LoadAll returns for a folder; unlisted folders give
        /// DefaultFrameCount frames named "folder_0".."folder_N-1".</summary>
        public static Dictionary<string, string[]> SpriteNames = new Dictionary<string, string[]>();
        public static int DefaultFrameCount = 4;

        // ---- input for the next frame ----
        /// <summary>Keys pressed during the next frame (GetKeyDown, then GetKeyUp the frame after).</summary>
        public static HashSet<KeyCode> KeysDown = new HashSet<KeyCode>();
        public static Vector3 MousePosition;
        /// <summary>Mouse buttons held (0 left, 1 right, 2 middle); Down/Up come from changes between frames.</summary>
        public static bool[] MouseButton = new bool[3];
        /// <summary>GUILayout.Button labels to "click": each returns true once.</summary>
        public static List<string> GuiClicks = new List<string>();
        /// <summary>The GUILayout.Label texts drawn in the last frame's OnGUI.</summary>
        public static List<string> GuiLabels = new List<string>();

        // ---- events ----
        public static event Action<Animator, string> AnimatorTrigger;
        public static event Action<Animation, string> AnimationPlay;
        /// <summary>Raised when a LoadLevelAsync operation activates (the scene index asked for).</summary>
        public static event Action<int> SceneLoadRequested;
        internal static void RaiseAnimatorTrigger(Animator a, string trigger) => AnimatorTrigger?.Invoke(a, trigger);
        internal static void RaiseAnimationPlay(Animation a, string clip) => AnimationPlay?.Invoke(a, clip);
        internal static void RaiseSceneLoad(int index) => SceneLoadRequested?.Invoke(index);

        // ---- world state ----
        internal static readonly List<GameObject> s_objects = new List<GameObject>();
        static readonly List<MonoBehaviour> s_behaviours = new List<MonoBehaviour>();
        internal static readonly List<Coroutine> s_coroutines = new List<Coroutine>();
        static readonly List<(Object obj, float time)> s_pending = new List<(Object, float)>();
        internal static readonly Dictionary<string, GameObject> s_prefabs = new Dictionary<string, GameObject>();
        internal static readonly List<AsyncOperation> s_operations = new List<AsyncOperation>();
        static int s_seed = Environment.TickCount;

        /// <summary>Runs one frame: Start for new scripts, Update, coroutines, LateUpdate, OnGUI,
        /// then the destroys due.</summary>
        public static void Step(float deltaTime = 1f / 60f)
        {
            Time.Advance(deltaTime);
            Input.NewFrame();
            foreach (var op in s_operations.ToArray()) op.Tick();
            var snap = s_behaviours.ToArray();
            foreach (var b in snap)
                if (b.m_on && !b.m_started && !b.m_destroyed)
                {
                    b.m_started = true;
                    if (Send(b, "Start") is IEnumerator e && b.m_on) b.StartCoroutine(e);
                }
            foreach (var b in snap) if (b.m_on && b.m_started && !b.m_destroyed) Send(b, "Update");
            foreach (var c in s_coroutines.ToArray()) if (c.Ready) c.Advance();
            foreach (var b in snap) if (b.m_on && b.m_started && !b.m_destroyed) Send(b, "LateUpdate");
            GuiLabels.Clear();
            foreach (var b in snap) if (b.m_on && !b.m_destroyed) Send(b, "OnGUI");
            ProcessDestroys();
            s_coroutines.RemoveAll(c => c.m_done);
            s_behaviours.RemoveAll(b => b.m_destroyed);
            s_objects.RemoveAll(g => g.m_destroyed);
        }

        /// <summary>A fresh world: every object and prefab gone (no messages), time, input, caches
        /// and the PlayerPrefs cache cleared, Random re-seeded with the last seed.</summary>
        public static void Reset()
        {
            foreach (var g in s_objects.ToArray()) if (!g.m_destroyed) Kill(g);
            foreach (var g in s_prefabs.Values) if (!g.m_destroyed) Kill(g);
            s_objects.Clear(); s_behaviours.Clear(); s_coroutines.Clear(); s_pending.Clear(); s_prefabs.Clear(); s_operations.Clear();
            Time.ResetClock();
            KeysDown.Clear(); GuiClicks.Clear(); Array.Clear(MouseButton, 0, MouseButton.Length); MousePosition = Vector3.zero;
            Input.NewFrame(); Input.NewFrame();
            MainCamera = null;
            s_kept.Clear();
            Resources.ClearCache();
            PlayerPrefs.s_data = null;
            Random.InitState(s_seed);
        }
        static void Kill(GameObject g)
        {
            foreach (var c in g.m_components) { c.m_destroyed = true; if (c is MonoBehaviour mb) mb.StopAllCoroutines(); }
            foreach (var ch in g.m_transform.m_children) Kill(ch.m_go);
            g.m_destroyed = true;
        }

        /// <summary>Makes a tree a prefab asset: Resources.Load&lt;GameObject&gt;(path) returns it, no
        /// message reaches it, Instantiate copies of it are ordinary scene objects.</summary>
        public static void RegisterPrefab(string path, GameObject root)
        {
            if (root.m_transform.m_parent != null) root.m_transform.SetParent(null, false);
            root.m_assetRoot = true;
            Quiet(root);
            s_prefabs[path] = root;
        }
        static void Quiet(GameObject g)
        {
            foreach (var c in g.m_components) if (c is MonoBehaviour mb) { mb.m_on = false; mb.StopAllCoroutines(); }
            foreach (var ch in g.m_transform.m_children) Quiet(ch.m_go);
        }

        /// <summary>Sends OnApplicationQuit to every active script, as Unity does when the player quits.</summary>
        public static void Quit()
        {
            foreach (var b in s_behaviours.ToArray()) if (b.m_on && !b.m_destroyed) Send(b, "OnApplicationQuit");
        }

        static List<GameObject> s_loading;
        internal static readonly HashSet<GameObject> s_kept = new HashSet<GameObject>();

        /// <summary>Loads a scene as Unity does: the objects made by build get no message until it
        /// returns; then the old scene's roots (DontDestroyOnLoad aside) are destroyed at the end
        /// of the frame and Awake / OnEnable run over the whole new scene.</summary>
        public static void LoadScene(Action build)
        {
            var old = new List<GameObject>();
            foreach (var g in SceneObjects) if (g.m_transform.m_parent == null && !s_kept.Contains(g)) old.Add(g);
            s_loading = new List<GameObject>();
            try { build(); }
            finally
            {
                var loaded = s_loading;
                s_loading = null;
                foreach (var g in old) Object.Destroy(g);
                foreach (var g in loaded) g.m_building = false;
                foreach (var g in loaded) if (g.m_transform.m_parent == null) SyncTree(g);
            }
        }

        /// <summary>Every live GameObject of the scene (prefab assets excluded), in creation order.</summary>
        public static IEnumerable<GameObject> SceneObjects
        {
            get
            {
                for (int i = 0; i < s_objects.Count; i++)
                {
                    var g = s_objects[i];
                    if (!g.m_destroyed && !g.isAsset) yield return g;
                }
            }
        }

        // ---- internals used by the stand-in ----
        internal static void Track(GameObject g)
        {
            s_objects.Add(g);
            if (s_loading != null) { g.m_building = true; s_loading.Add(g); }
        }
        internal static void Register(MonoBehaviour mb) => s_behaviours.Add(mb);

        internal static void SyncTree(GameObject g)
        {
            if (ReferenceEquals(g, null) || g.m_destroyed) return;
            foreach (var c in g.m_components.ToArray()) if (c is MonoBehaviour mb) SyncComponent(mb);
            foreach (var ch in g.m_transform.m_children.ToArray()) SyncTree(ch.m_go);
        }

        // Brings a script's message state in line with its object's: Awake the first time it is
        // active in the hierarchy, then OnEnable / OnDisable as "active and enabled" changes.
        internal static void SyncComponent(MonoBehaviour mb)
        {
            if (mb.m_destroyed || mb.m_go == null) return;
            bool act = mb.m_go.activeInHierarchy;
            if (act && !mb.m_awoken)
            {
                mb.m_awoken = true;
                Send(mb, "Awake");
                if (mb.m_destroyed) return;
                act = mb.m_go.activeInHierarchy;
            }
            if (!act && mb.m_routines.Count > 0) mb.StopAllCoroutines();
            bool want = act && mb.m_enabled;
            if (want && !mb.m_on) { mb.m_on = true; Send(mb, "OnEnable"); }
            else if (!want && mb.m_on) { mb.m_on = false; Send(mb, "OnDisable"); }
        }

        static readonly Dictionary<(Type, string, int), MethodInfo> s_messages = new Dictionary<(Type, string, int), MethodInfo>();
        static MethodInfo FindMessage(Type type, string name, int args)
        {
            if (s_messages.TryGetValue((type, name, args), out var m)) return m;
            for (Type t = type; t != null && t != typeof(MonoBehaviour) && m == null; t = t.BaseType)
                foreach (var mi in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (mi.Name == name && mi.GetParameters().Length == args && !mi.ContainsGenericParameters) { m = mi; break; }
            return s_messages[(type, name, args)] = m;
        }

        // Calls a message by name; an exception is logged, as Unity does, and the frame goes on.
        internal static object Send(MonoBehaviour mb, string name, object arg = null)
        {
            MethodInfo m = arg != null ? FindMessage(mb.GetType(), name, 1) : null;
            object[] args = null;
            if (m != null) args = new[] { arg }; else m = FindMessage(mb.GetType(), name, 0);
            if (m == null) return null;
            try { return m.Invoke(mb, BindingFlags.DoNotWrapExceptions, null, args, null); }
            catch (Exception e) { Debug.LogException(e); return null; }
        }

        internal static void ResumeWaiters(Coroutine done)
        {
            foreach (var c in s_coroutines.ToArray()) if (c.WaitsOn(done) && c.Ready) c.Advance();
        }

        internal static void QueueDestroy(Object o, float t) => s_pending.Add((o, Time.time + t));

        static void ProcessDestroys()
        {
            for (;;)
            {
                int i = s_pending.FindIndex(p => p.time <= Time.time);
                if (i < 0) break;
                var o = s_pending[i].obj;
                s_pending.RemoveAt(i);
                DestroyNow(o, true);
            }
        }

        internal static void DestroyNow(Object o, bool messages)
        {
            if (o.m_destroyed) return;
            if (o is GameObject g)
            {
                var all = new List<MonoBehaviour>();
                CollectScripts(g, all);
                if (messages)
                {
                    foreach (var mb in all) if (mb.m_on && !mb.m_destroyed) { mb.m_on = false; mb.StopAllCoroutines(); Send(mb, "OnDisable"); }
                    foreach (var mb in all) if (mb.m_awoken && !mb.m_destroyed) Send(mb, "OnDestroy");
                }
                if (g.m_destroyed) return;
                g.m_transform.m_parent?.m_children.Remove(g.m_transform);
                g.m_transform.m_parent = null;
                Kill(g);
            }
            else if (o is Transform) Debug.LogError("Destroying the transform component is not allowed.");
            else if (o is Component c)
            {
                if (c is MonoBehaviour mb && messages)
                {
                    mb.StopAllCoroutines();
                    if (mb.m_on) { mb.m_on = false; Send(mb, "OnDisable"); }
                    if (mb.m_awoken) Send(mb, "OnDestroy");
                }
                c.m_destroyed = true;
                c.m_go?.m_components.Remove(c);
            }
            else o.m_destroyed = true;
        }
        static void CollectScripts(GameObject g, List<MonoBehaviour> l)
        {
            foreach (var c in g.m_components) if (c is MonoBehaviour mb) l.Add(mb);
            foreach (var ch in g.m_transform.m_children) CollectScripts(ch.m_go, l);
        }

        // ---- Unity's serializer leaves serialized [Serializable] objects, lists and arrays non-null ----
        internal static void ApplySerializerDefaults(Component c)
        {
            for (Type t = c.GetType(); t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
                FillFields(c, t, 0);
        }
        static void FillFields(object o, Type t, int depth)
        {
            foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
            {
                if (f.IsInitOnly || f.IsDefined(typeof(NonSerializedAttribute), false) || !(f.IsPublic || f.IsDefined(typeof(SerializeField), false))) continue;
                Type ft = f.FieldType;
                object v = f.GetValue(o);
                if (v == null)
                {
                    if (ft.IsArray && ft.GetArrayRank() == 1) v = Array.CreateInstance(ft.GetElementType(), 0);
                    else if (ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>)) v = Activator.CreateInstance(ft);
                    else if (IsSerializableClass(ft)) v = CreateSerializable(ft);
                    if (v != null) f.SetValue(o, v);
                }
                if (v == null || depth >= 7) continue;
                if (IsSerializableClass(v.GetType())) FillAll(v, depth + 1);
                else if (ft.IsValueType && IsSerializableStruct(ft)) { FillAll(v, depth + 1); f.SetValue(o, v); }
                else if (v is IList list && !(v is string))
                    foreach (var e in list) if (e != null && IsSerializableClass(e.GetType())) FillAll(e, depth + 1);
            }
        }
        static void FillAll(object o, int depth)
        {
            for (Type t = o.GetType(); t != null && t != typeof(object) && t != typeof(ValueType); t = t.BaseType) FillFields(o, t, depth);
        }
        static object CreateSerializable(Type t)
        {
            try { return Activator.CreateInstance(t, true); }
            catch (MissingMethodException) { return System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(t); }
        }
        static bool IsSerializableClass(Type t) =>
            t.IsClass && !t.IsAbstract && !typeof(Object).IsAssignableFrom(t) && !typeof(Delegate).IsAssignableFrom(t) &&
            t.IsDefined(typeof(SerializableAttribute), false) && !(t.Namespace ?? "").StartsWith("System") && !t.IsGenericTypeDefinition;
        static bool IsSerializableStruct(Type t) =>
            !t.IsPrimitive && !t.IsEnum && t.IsDefined(typeof(SerializableAttribute), false) && !(t.Namespace ?? "").StartsWith("System");

        // ---- settings helpers ----
        static string Env(string name, string def) { var v = Environment.GetEnvironmentVariable(name); return string.IsNullOrEmpty(v) ? def : v; }
        static T EnvEnum<T>(string name, T def) where T : struct => Enum.TryParse(Environment.GetEnvironmentVariable(name), true, out T v) ? v : def;
        static Dictionary<string, string> ParseRedirect(string s)
        {
            var d = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            foreach (var part in (s ?? "").Split(';'))
            {
                int i = part.IndexOf('=');
                if (i > 0) d[part.Substring(0, i).Trim()] = part.Substring(i + 1).Trim();
            }
            return d;
        }
        static string FindResources()
        {
            foreach (var start in new[] { Directory.GetCurrentDirectory(), AppContext.BaseDirectory })
                for (var d = new DirectoryInfo(start); d != null; d = d.Parent)
                    if (Directory.Exists(Path.Combine(d.FullName, "Resources"))) return Path.Combine(d.FullName, "Resources");
            return "Resources";
        }
    }
}
