// Stand-in for ClipboardManager (a native clipboard plug-in for Unity, not available here): what
// src/ClipboardExample.cs and src/UIWindowSetting.cs call. The clipboard is one string kept in the
// process, so a copy can be read back.
public static class ClipboardManager
{
    static string s_text = "";

    public static void Init() { }

    /// <summary>label names the copied item (as a system clipboard shows it); only text is kept.</summary>
    public static void SetString(string label, string text) { s_text = text ?? ""; }

    public static string GetString() { return s_text; }
}
