// Stand-in for UnityEngine.Resources, TextAsset, PlayerPrefs and WWW (Unity engine, not available
// here): text assets are read from EngineHost.ResourcesPath, GameObjects are the prefabs the host
// registered, any other asset type is a blank placeholder named after its path; PlayerPrefs live
// in <persistentDataPath>/playerprefs.txt; WWW is a real HTTP GET (loopback only, see WwwRedirect).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
    public class TextAsset : Object
    {
        readonly byte[] m_bytes;
        internal TextAsset(byte[] bytes, string name) { m_bytes = bytes; this.name = name; }
        public byte[] bytes => m_bytes;
        public string text
        {
            get
            {
                int skip = m_bytes.Length >= 3 && m_bytes[0] == 0xEF && m_bytes[1] == 0xBB && m_bytes[2] == 0xBF ? 3 : 0;
                return Encoding.UTF8.GetString(m_bytes, skip, m_bytes.Length - skip);
            }
        }
        public override string ToString() => text;
    }

    public static class Resources
    {
        static readonly string[] s_exts = { ".txt", ".csv", ".tsv", ".json", ".bytes", ".xml", "" };
        static readonly Dictionary<string, Object> s_cache = new Dictionary<string, Object>();
        internal static void ClearCache() => s_cache.Clear();

        /// <summary>Every loaded object of type T: scene components, inactive ones and prefab assets included.</summary>
        public static T[] FindObjectsOfTypeAll<T>() where T : Object
        {
            var found = new List<T>();
            foreach (var g in EngineHost.s_objects) if (!g.m_destroyed) found.AddRange(g.GetComponents<T>());
            return found.ToArray();
        }

        public static Object Load(string path) => Load(path, typeof(Object));
        public static T Load<T>(string path) where T : Object => Load(path, typeof(T)) as T;
        public static Object Load(string path, Type type)
        {
            if (type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type))
            {
                EngineHost.s_prefabs.TryGetValue(path, out var go);
                if (go != null && go.m_destroyed) go = null;
                return type == typeof(GameObject) ? go : go?.GetComponent(type);
            }
            if (type == typeof(TextAsset) || type == typeof(Object))
            {
                var ta = LoadText(path);
                if (ta != null || type == typeof(TextAsset)) return ta;
                EngineHost.s_prefabs.TryGetValue(path, out var go);
                return go;
            }
            // A path with no asset still gives a new blank object of the type, cached per type and
            // path. Unity returns null when nothing is at the path.
            return Placeholder(path, type);
        }

        static TextAsset LoadText(string path)
        {
            string key = "text:" + path;
            if (s_cache.TryGetValue(key, out var o)) return (TextAsset)o;
            foreach (var ext in s_exts)
            {
                string f = Path.Combine(EngineHost.ResourcesPath, path + ext);
                if (File.Exists(f)) { var ta = new TextAsset(File.ReadAllBytes(f), LastSegment(path)); s_cache[key] = ta; return ta; }
            }
            return null;
        }

        static Object Placeholder(string path, Type type)
        {
            if (type.IsAbstract) return null;
            string key = type.FullName + ":" + path;
            if (s_cache.TryGetValue(key, out var o)) return o;
            o = (Object)Activator.CreateInstance(type, true);
            o.name = LastSegment(path);
            return s_cache[key] = o;
        }
        static string LastSegment(string path) => path.Substring(path.LastIndexOf('/') + 1);

        public static T[] LoadAll<T>(string path) where T : Object => LoadAll(path, typeof(T)).Cast<T>().ToArray();
        public static Object[] LoadAll(string path, Type type)
        {
            string folder = path.TrimEnd('/');
            if (type == typeof(TextAsset))
            {
                string dir = Path.Combine(EngineHost.ResourcesPath, folder);
                if (!Directory.Exists(dir)) return new Object[0];
                return Directory.GetFiles(dir).OrderBy(f => f, StringComparer.Ordinal)
                    .Select(f => (Object)LoadText(folder + "/" + Path.GetFileNameWithoutExtension(f))).Where(t => t != null).ToArray();
            }
            if (type == typeof(GameObject))
                return EngineHost.s_prefabs.Where(p => p.Key.StartsWith(folder + "/") && !p.Value.m_destroyed)
                    .OrderBy(p => p.Key, StringComparer.Ordinal).Select(p => (Object)p.Value).ToArray();
            // Names come from EngineHost.SpriteNames for this folder, or else DefaultFrameCount
            // numbered names. For example, "fx/hit" with a count of 3 gives hit_0, hit_1 and
            // hit_2. Unity lists the assets actually in the folder.
            if (!EngineHost.SpriteNames.TryGetValue(folder, out var names))
                names = Enumerable.Range(0, EngineHost.DefaultFrameCount).Select(i => LastSegment(folder) + "_" + i).ToArray();
            return names.Select(n => Placeholder(folder + "/" + n, type)).Where(x => x != null).ToArray();
        }
    }

    public static class PlayerPrefs
    {
        internal static Dictionary<string, (char type, string value)> s_data;
        static string FilePath => Path.Combine(Application.persistentDataPath, "playerprefs.txt");

        static Dictionary<string, (char type, string value)> Data
        {
            get
            {
                if (s_data != null) return s_data;
                s_data = new Dictionary<string, (char type, string value)>();
                if (File.Exists(FilePath))
                    foreach (var line in File.ReadAllLines(FilePath))
                    {
                        var p = line.Split('\t');
                        if (p.Length == 3 && p[0].Length == 1) s_data[Unescape(p[1])] = (p[0][0], Unescape(p[2]));
                    }
                return s_data;
            }
        }
        static string Escape(string s) => s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n").Replace("\r", "\\r");
        static string Unescape(string s)
        {
            var sb = new StringBuilder();
            for (int i = 0; i < s.Length; i++)
            {
                if (s[i] != '\\' || i + 1 >= s.Length) { sb.Append(s[i]); continue; }
                char c = s[++i];
                sb.Append(c == 't' ? '\t' : c == 'n' ? '\n' : c == 'r' ? '\r' : c);
            }
            return sb.ToString();
        }

        // Written through at once, unless the value is the same (the game re-saves its language at every text lookup).
        static void Set(string key, char type, string value) { if (Data.TryGetValue(key, out var old) && old == (type, value)) return; Data[key] = (type, value); Save(); }
        static bool TryGet(string key, char type, out string value)
        {
            value = null;
            if (!Data.TryGetValue(key, out var e) || e.type != type) return false;
            value = e.value; return true;
        }

        public static void SetInt(string key, int value) => Set(key, 'i', value.ToString(CultureInfo.InvariantCulture));
        public static void SetFloat(string key, float value) => Set(key, 'f', value.ToString("R", CultureInfo.InvariantCulture));
        public static void SetString(string key, string value) => Set(key, 's', value ?? "");
        public static int GetInt(string key, int defaultValue = 0) =>
            TryGet(key, 'i', out var v) ? int.Parse(v, CultureInfo.InvariantCulture) : defaultValue;
        public static float GetFloat(string key, float defaultValue = 0f) =>
            TryGet(key, 'f', out var v) ? float.Parse(v, CultureInfo.InvariantCulture) : defaultValue;
        public static string GetString(string key, string defaultValue = "") => TryGet(key, 's', out var v) ? v : defaultValue;
        public static void Save()
        {
            var sb = new StringBuilder();
            foreach (var kv in Data) sb.Append(kv.Value.Item1).Append('\t').Append(Escape(kv.Key)).Append('\t').Append(Escape(kv.Value.Item2)).Append('\n');
            File.WriteAllText(FilePath, sb.ToString());
        }
    }

    /// <summary>An HTTP GET run in the background. A URL whose host is a key of EngineHost.WwwRedirect
    /// goes to the mapped base URL instead; any other non-loopback host fails without a request.</summary>
    public class WWW : IDisposable
    {
        static readonly HttpClient s_http = new HttpClient { Timeout = TimeSpan.FromSeconds(30) };
        volatile bool m_done;
        Task m_task;
        byte[] m_bytes;
        string m_error;

        public WWW(string url)
        {
            this.url = url;
            string target = Redirect(url, out bool allowed);
            if (!allowed) { m_error = "Cannot resolve destination host"; m_done = true; return; }
            m_task = Task.Run(async () =>
            {
                try
                {
                    using (var resp = await s_http.GetAsync(target))
                    {
                        m_bytes = await resp.Content.ReadAsByteArrayAsync();
                        if (!resp.IsSuccessStatusCode) m_error = (int)resp.StatusCode + " " + resp.ReasonPhrase;
                    }
                }
                catch (Exception e) { m_error = e.Message; }
                m_done = true;
            });
        }

        static string Redirect(string url, out bool allowed)
        {
            allowed = false;
            if (!Uri.TryCreate(url, UriKind.Absolute, out var u)) return url;
            if (EngineHost.WwwRedirect.TryGetValue(u.Host, out var baseUrl))
            {
                url = baseUrl.TrimEnd('/') + u.PathAndQuery;
                if (!Uri.TryCreate(url, UriKind.Absolute, out u)) return url;
            }
            allowed = u.IsLoopback;
            return url;
        }

        /// <summary>
        /// version is ignored and nothing is cached; each call makes a fresh request. Unity caches
        /// the download under its version.
        /// </summary>
        public static WWW LoadFromCacheOrDownload(string url, int version) => new WWW(url);

        public string url { get; }
        // The first frame that asks waits for the answer (loopback only), so what a run does never
        // depends on how fast the machine is.
        public bool isDone { get { m_task?.Wait(); return m_done; } }
        /// <summary>
        /// Only 0 or 1, with nothing in between. Unity reports fractional progress while
        /// downloading.
        /// </summary>
        public float progress => m_done ? 1f : 0f;
        public string error => m_done ? m_error : null;
        public string text => m_done && m_bytes != null ? Encoding.UTF8.GetString(m_bytes) : "";
        /// <summary>
        /// Does nothing, so a request still running goes on. Unity's Dispose aborts it.
        /// </summary>
        public void Dispose() { }
    }
}
