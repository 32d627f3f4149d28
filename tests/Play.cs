using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading.Tasks;

/// <summary>
/// Runs the start (example/) as a player does: a fresh process fed typed commands, its printout
/// returned. Each run gets its own save folder unless one is given.
/// </summary>
public static class Play
{
    /// <summary>Commands that go from the splash through the title to the hero screen.</summary>
    public const string ToHeroScreen = "tick 130\nclick Canvas/Title UI/Start\ntick 90\n";

    /// <summary>Then the world map, theme 1 and stage 1 picked twice: stage 1 runs.</summary>
    public const string ToStage1 = ToHeroScreen + "click Canvas/Outgame UI/Play\ntick 5\nclick Canvas/Outgame UI/WorldMap UI/Stage_1\ntick 5\n" +
        "click Canvas/StageSelect UI/Stages/Stage_1\nclick Canvas/StageSelect UI/Stages/Stage_1\ntick 120\n";

    public static string NewSave()
    {
        string path = Path.Combine(Path.GetTempPath(), "zombie-rescue-test-" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(path);
        return path;
    }

    /// <summary>The save folder of a player who has already played: these prefs (lines "i\tKey\tvalue"),
    /// and the tables cached offline with the text "from" replaced by "to".</summary>
    public static string Save(string prefs, string from = null, string to = null)
    {
        string save = NewSave();
        File.WriteAllText(Path.Combine(save, "playerprefs.txt"), prefs);
        Directory.CreateDirectory(Path.Combine(save, "Data"));
        foreach (var table in new[] { "StageObject", "Stage", "Item" })
        {
            string text = File.ReadAllText(Path.Combine("Data", table + ".tsv"));
            File.WriteAllText(Path.Combine(save, "Data", table + ".txt"), from == null ? text : text.Replace(from, to));
        }
        return save;
    }

    /// <summary>Several players at once, one run each: the printouts of play(player), in the players' order.
    /// The game's random makes runs differ, so a test reads what every run shows or what one shows.</summary>
    public static string[] Players<T>(IEnumerable<T> players, Func<T, string> play)
    {
        Task<string>[] runs = players.Select(player => Task.Run(() => play(player))).ToArray();
        return runs.Select(run => run.Result).ToArray();
    }

    /// <summary>The same commands typed the given number of times in a row.</summary>
    public static string Repeat(string commands, int times) => string.Concat(Enumerable.Repeat(commands, times));

    /// <summary>The prefs file of a save folder, as the last run left it.</summary>
    public static string Prefs(string save) => File.ReadAllText(Path.Combine(save, "playerprefs.txt"));

    /// <summary>env: more settings for the start, each "NAME=value".</summary>
    public static string Run(string commands, string save = null, bool online = true, params string[] env)
    {
        var start = new ProcessStartInfo("dotnet", "\"" + Path.Combine(AppContext.BaseDirectory, "Example.dll") + "\"")
        {
            RedirectStandardInput = true,
            RedirectStandardOutput = true,
            RedirectStandardError = true,
            WorkingDirectory = AppContext.BaseDirectory,
        };
        start.Environment["UNITY_PERSISTENT_DATA_PATH"] = save ?? NewSave();
        start.Environment["UNITY_INTERNET_REACHABILITY"] = online ? "ReachableViaLocalAreaNetwork" : "NotReachable";
        start.Environment["UNITY_SYSTEM_LANGUAGE"] = "English";
        foreach (string setting in env) start.Environment[setting.Split('=')[0]] = setting.Substring(setting.IndexOf('=') + 1);
        using (var process = Process.Start(start))
        {
            var error = process.StandardError.ReadToEndAsync();
            process.StandardInput.Write(commands + "\nquit\n");
            process.StandardInput.Close();
            string output = process.StandardOutput.ReadToEnd();
            if (!process.WaitForExit(120000)) process.Kill();
            return output + error.Result;
        }
    }
}
