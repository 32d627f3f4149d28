using System;
using System.IO;
using UnityEngine;

/// <summary>
/// The start: does what Unity does for this game and no more. It loads the splash scene, then the
/// game scene when the splash asks for level 1, and runs frames from typed commands.
/// Settings (environment): UNITY_PERSISTENT_DATA_PATH, UNITY_INTERNET_REACHABILITY,
/// UNITY_SYSTEM_LANGUAGE, UNITY_PLATFORM, UNITY_RESOURCES_PATH, UNITY_WWW_REDIRECT and GAME_DATA_PATH
/// (the tables the loopback spreadsheet server hands out).
/// </summary>
public static class Program
{
    public const string SpreadsheetHost = "docs.google.com";

    public static int Main(string[] args)
    {
        Start();
        new GameHost(Console.Out).Run(Console.In);
        return 0;
    }

    /// <summary>Points the engine at this machine's folders and server, then loads the splash scene.</summary>
    public static void Start()
    {
        string baseDir = AppContext.BaseDirectory;
        if (Environment.GetEnvironmentVariable("UNITY_RESOURCES_PATH") == null) EngineHost.ResourcesPath = Path.Combine(baseDir, "Resources");
        if (Environment.GetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH") == null)
            EngineHost.PersistentDataPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "zombie-rescue");
        if (!EngineHost.WwwRedirect.ContainsKey(SpreadsheetHost) && Application.internetReachability != NetworkReachability.NotReachable)
        {
            string data = Environment.GetEnvironmentVariable("GAME_DATA_PATH") ?? Path.Combine(baseDir, "Data");
            EngineHost.WwwRedirect[SpreadsheetHost] = Stubs.SpreadsheetServer.SpreadsheetServer.Start(data).BaseUrl;
        }
        EngineHost.SceneLoadRequested += level => Scenes.Load(level);
        Scenes.Load(0);
    }
}
