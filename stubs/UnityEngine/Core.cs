// Stand-in for UnityEngine.Time, Debug, Application, Screen, Input, KeyCode, the engine enums and the
// inspector attributes (Unity engine, not available here). Values come from EngineHost's settings.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public static class Time
    {
        public static float deltaTime { get; private set; }
        public static float unscaledDeltaTime { get; private set; }
        /// <summary>
        /// Returns the raw deltaTime in this stub, whereas Unity smooths the value over recent
        /// frames.
        /// </summary>
        public static float smoothDeltaTime => deltaTime;
        public static float time { get; private set; }
        public static float unscaledTime { get; private set; }
        public static int frameCount { get; private set; }
        public static float timeScale { get; set; } = 1f;

        internal static void Advance(float dt)
        {
            unscaledDeltaTime = dt;
            deltaTime = dt * timeScale;
            time += deltaTime;
            unscaledTime += dt;
            frameCount++;
        }
        internal static void ResetClock() { deltaTime = unscaledDeltaTime = time = unscaledTime = 0f; frameCount = 0; timeScale = 1f; }
    }

    public static class Debug
    {
        /// <summary>
        /// Prints to stderr only when EngineHost.Verbose is set, whereas Unity always writes the
        /// message to its log.
        /// </summary>
        public static void Log(object message) { if (EngineHost.Verbose) Console.Error.WriteLine(message); }
        public static void LogError(object message) => Console.Error.WriteLine("Error: " + message);
        // The reflection frames of the stand-in's message call are left out.
        public static void LogException(Exception e) => Console.Error.WriteLine("Exception: " + string.Join("\n",
            e.ToString().Split('\n').Where(l => !l.Contains("System.Reflection.") && !l.Contains("InvokeStub_") && !l.Contains("UnityEngine.EngineHost.Send"))));
        /// <summary>
        /// Draws nothing in this stub; Unity draws the line in the Scene view.
        /// </summary>
        public static void DrawLine(Vector3 start, Vector3 end, Color color = default, float duration = 0f, bool depthTest = true) { }
    }

    public enum SystemLanguage
    {
        Afrikaans = 0, Arabic = 1, Basque = 2, Belarusian = 3, Bulgarian = 4, Catalan = 5, Chinese = 6, Czech = 7,
        Danish = 8, Dutch = 9, English = 10, Estonian = 11, Faroese = 12, Finnish = 13, French = 14, German = 15,
        Greek = 16, Hebrew = 17, Icelandic = 19, Indonesian = 20, Italian = 21, Japanese = 22, Korean = 23,
        Latvian = 24, Lithuanian = 25, Norwegian = 26, Polish = 27, Portuguese = 28, Romanian = 29, Russian = 30,
        SerboCroatian = 31, Slovak = 32, Slovenian = 33, Spanish = 34, Swedish = 35, Thai = 36, Turkish = 37,
        Ukrainian = 38, Vietnamese = 39, ChineseSimplified = 40, ChineseTraditional = 41, Unknown = 42, Hungarian = 18
    }

    public enum RuntimePlatform
    {
        OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11,
        LinuxPlayer = 13, LinuxEditor = 16, WebGLPlayer = 17
    }

    public enum NetworkReachability { NotReachable = 0, ReachableViaCarrierDataNetwork = 1, ReachableViaLocalAreaNetwork = 2 }

    public static class Application
    {
        public static string persistentDataPath
        {
            get { Directory.CreateDirectory(EngineHost.PersistentDataPath); return EngineHost.PersistentDataPath; }
        }
        /// <summary>The game's data folder; here the parent of the Resources folder.</summary>
        public static string dataPath => Path.GetDirectoryName(Path.GetFullPath(EngineHost.ResourcesPath).TrimEnd('/', '\\'));
        public static NetworkReachability internetReachability => EngineHost.InternetReachability;
        public static SystemLanguage systemLanguage => EngineHost.SystemLanguage;
        public static RuntimePlatform platform => EngineHost.Platform;
        /// <summary>
        /// Always true in this stub, whereas Unity reports false in the editor outside play mode.
        /// </summary>
        public static bool isPlaying => true;
        /// <summary>
        /// Only stored in this stub: the host sets the frame pace, while Unity limits the frame
        /// rate to this value.
        /// </summary>
        public static int targetFrameRate { get; set; } = -1;
        /// <summary>
        /// Only prints the URL to stdout, whereas Unity hands it to the system to open.
        /// </summary>
        public static void OpenURL(string url) => Console.WriteLine("[OpenURL] " + url);
        /// <summary>Loading is reported to the host through EngineHost.SceneLoadRequested when the
        /// operation activates (allowSceneActivation true).</summary>
        public static AsyncOperation LoadLevelAsync(int index) => new AsyncOperation(index);
    }

    /// <summary>A scene load: progress stops at 0.9 while allowSceneActivation is false; once it is
    /// true, the next frame asks the host to load the scene and the operation is done.</summary>
    public class AsyncOperation : YieldInstruction
    {
        readonly int m_scene;
        public bool isDone { get; private set; }
        public float progress { get; private set; }
        public bool allowSceneActivation { get; set; } = true;

        internal AsyncOperation(int scene) { m_scene = scene; EngineHost.s_operations.Add(this); }
        internal void Tick()
        {
            // The first tick jumps straight to 0.9 with nothing loaded, whereas Unity's progress
            // follows the real loading.
            if (progress < 0.9f) { progress = 0.9f; return; }
            if (!allowSceneActivation) return;
            EngineHost.s_operations.Remove(this);
            progress = 1f; isDone = true;
            EngineHost.RaiseSceneLoad(m_scene);
        }
    }

    public static class Screen
    {
        public static int width => EngineHost.ScreenWidth;
        public static int height => EngineHost.ScreenHeight;
    }

    public static class Input
    {
        static HashSet<KeyCode> s_down = new HashSet<KeyCode>(), s_up = new HashSet<KeyCode>();
        static bool[] s_prevMouse = new bool[3], s_mouse = new bool[3];

        internal static void NewFrame()
        {
            s_up = s_down;
            s_down = new HashSet<KeyCode>(EngineHost.KeysDown);
            EngineHost.KeysDown.Clear();
            s_prevMouse = s_mouse;
            s_mouse = (bool[])EngineHost.MouseButton.Clone();
        }
        public static bool GetKeyDown(KeyCode key) => s_down.Contains(key);
        public static bool GetKeyUp(KeyCode key) => s_up.Contains(key);
        public static Vector3 mousePosition => EngineHost.MousePosition;
        public static bool GetMouseButtonUp(int b) => b < s_mouse.Length && !s_mouse[b] && s_prevMouse[b];
    }

    public enum KeyCode
    {
        None = 0, Backspace = 8, Tab = 9, Clear = 12, Return = 13, Pause = 19, Escape = 27, Space = 32,
        Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        Delete = 127, UpArrow = 273, DownArrow = 274, RightArrow = 275, LeftArrow = 276,
        F1 = 282, F2, F3, F4, F5, F6, F7, F8, F9, F10, F11, F12,
        RightShift = 303, LeftShift = 304, RightControl = 305, LeftControl = 306,
        Mouse0 = 323, Mouse1 = 324, Mouse2 = 325, Menu = 319
    }

    // ---- inspector attributes: markers only (SerializeField also marks a field as serialized) ----
    [AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public sealed class HideInInspector : Attribute { }
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true, Inherited = true)]
    public sealed class RequireComponent : Attribute
    {
        public Type m_Type0;
        public RequireComponent(Type requiredComponent) { m_Type0 = requiredComponent; }
    }
}
