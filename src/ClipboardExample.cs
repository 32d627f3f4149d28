/*
 * Draws two side-by-side buttons that copy the game time to the clipboard through ClipboardManager
 * and read it back, logging each action below them.
 */
using UnityEngine;

public class ClipboardExample : MonoBehaviour
{
    private string log = string.Empty;

    private void Awake()
    {
        // Awake runs before any OnGUI call, so Init happens before the buttons can use the
        // clipboard.
        ClipboardManager.Init();
    }

    private void OnGUI()
    {
        GUILayout.BeginHorizontal();

        if (GUILayout.Button("ClipboardManager.SetString(Time.time)", GUILayout.Height(100)))
        {
            string time = Time.time.ToString();
            ClipboardManager.SetString("Time.time", time);
            log += "\nSet " + time;
        }

        if (GUILayout.Button("ClipboardManager.GetString()", GUILayout.Height(100)))
        {
            log += "\nGet " + ClipboardManager.GetString();
        }

        GUILayout.EndHorizontal();

        GUILayout.Label(log);
    }
}
