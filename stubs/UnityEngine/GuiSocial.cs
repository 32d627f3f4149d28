// Stand-in for UnityEngine.GUILayout (immediate-mode GUI), UnityEngine.Social with
// UnityEngine.SocialPlatforms, and UnityEngine.Assertions (Unity engine, not available here).
// GUILayout draws nothing: Button returns true once for a label the host put in EngineHost.GuiClicks;
// Label texts are kept in EngineHost.GuiLabels for the host to print.
// Sign-in answers "not signed in": Authenticate calls back false and the user stays unauthenticated.
using System;
using UnityEngine.SocialPlatforms;

namespace UnityEngine
{
    public sealed class GUILayoutOption { internal GUILayoutOption() { } }

    public static class GUILayout
    {
        public static GUILayoutOption Height(float height) { return new GUILayoutOption(); }
        public static void BeginHorizontal(params GUILayoutOption[] options) { }
        public static void EndHorizontal() { }
        public static void Label(string text, params GUILayoutOption[] options) { EngineHost.GuiLabels.Add(text); }
        public static bool Button(string text, params GUILayoutOption[] options) { return EngineHost.GuiClicks.Remove(text); }
    }

    public static class Social
    {
        static ISocialPlatform s_active;
        public static ISocialPlatform Active { get { return s_active ?? (s_active = new LocalPlatform()); } set { s_active = value; } }
        public static ILocalUser localUser { get { return Active.localUser; } }

        class LocalPlatform : ISocialPlatform { public ILocalUser localUser { get; } = new LocalUser(); }
    }
}

namespace UnityEngine.SocialPlatforms
{
    public interface ILocalUser
    {
        void Authenticate(Action<bool> callback);
    }

    public interface ISocialPlatform { ILocalUser localUser { get; } }

    /// <summary>A user who never gets signed in: no account service is reachable here.</summary>
    public class LocalUser : ILocalUser
    {
        public void Authenticate(Action<bool> callback) { callback?.Invoke(false); }
    }
}

namespace UnityEngine.Assertions
{
    // Imported by Stage.cs; nothing of it is used. The namespace reaches the game assembly only
    // with a type in it.
    static class Assert { }
}
