using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

/// <summary>Stage play from the start: start, move, attack, waves, pause, win or lose, minimap.</summary>
public class StageTests
{
    const string Pause = "click Canvas/Ingame UI/Pause\n";
    /// <summary>Stage 1: along the lower row of civilians (7,3), (14,3), (21,3), waiting for the followers, to the escape point (35,8).</summary>
    static readonly string Rescue = "stick 0 -1\ntick 60\n" + Play.Repeat("stick 1 0\ntick 75\nstick 0 0\ntick 50\n", 4) +
        "stick 0.77 0.64\ntick 94\nstick 0 0\n";

    /// <summary>What each show printed after the prefix, in order ("WaveCount: " gives the timer of each show).</summary>
    static string[] Lines(string output, string prefix)
    {
        return Regex.Matches(output, "(?m)^ *" + Regex.Escape(prefix) + "(.*)$").Select(m => m.Groups[1].Value.TrimEnd()).ToArray();
    }

    static int Number(string line, string name)
    {
        return int.Parse(Regex.Match(line, name + @" (\d+)").Groups[1].Value);
    }

    [Fact]
    public void StartingAStageOpensTheIngameWindowWithTheHeroAndCiviliansPlaced()
    {
        string door = Play.ToStage1.Substring(0, Play.ToStage1.LastIndexOf("tick 120"));
        string output = Play.Run(door + "tick 30\nshow\ntick 90\nshow");
        Assert.Equal(new[] { "WAIT", "Time left | 00:58" }, Lines(output, "WaveCount: "));
        string play = output.Substring(output.LastIndexOf("[Ingame UI]"));
        Assert.Contains("Survivors: 0/6", play);
        Assert.Contains("Objective: Object:2", play);
        Assert.Contains("stage 1  state PLAY  zombies 0  civilians 6  rescued 0", play);
        Assert.StartsWith("4.0,8.0  hp 500", Lines(output, "hero ").Last());
        Assert.DoesNotContain("[Loading UI]", play);
    }

    [Fact]
    public void TheJoystickMovesTheHeroAtItsSpeedTheCameraFollowsAndWallsStopIt()
    {
        string output = Play.Run(Play.ToStage1 + "show\nstick 1 0\ntick 60\nshow\ntick 120\nshow\nstick 0 1\ntick 240\nshow\nstick 0 0\ntick 60\nshow");
        var hero = Lines(output, "hero ").Select(l => Regex.Match(l, @"^([\d.]+),([\d.]+) .*camera ([\d.]+),([\d.]+)").Groups)
            .Select(g => Enumerable.Range(1, 4).Select(i => float.Parse(g[i].Value, System.Globalization.CultureInfo.InvariantCulture)).ToArray()).ToArray();
        Assert.Equal(5, hero.Length);
        // MoveSpeed is Evasion + 5 = 5 units a second; the move starts a frame after the stick.
        Assert.InRange(hero[1][0] - hero[0][0], 4.8f, 5f);
        Assert.Equal(hero[0][1], hero[1][1]);
        // The camera stays put while the hero is left of it, then follows him right.
        Assert.Equal(hero[0][2], hero[1][2]);
        Assert.InRange(hero[2][2] - hero[2][0], -0.5f, 0f);
        // Up against the top wall (y 16 to 17 on a 16 high map) he stops at its face; the camera stays inside the map.
        Assert.Equal(16f, hero[3][1]);
        Assert.Equal(hero[3], hero[4]);
        Assert.InRange(hero[3][3], 8f, 10f);
    }

    /// <summary>Stage 1 by the right wall, where the first waves come straight at the hero; he punches right, then left.</summary>
    static readonly string Punches = Play.ToStage1 + "stick 1 0\ntick 600\nstick 0 0\n" +
        Play.Repeat("stick 1 0\npress Canvas/Ingame UI/Attack\nrelease Canvas/Ingame UI/Attack\nstick 0 0\ntick 10\nshow\ntick 10\n" +
            "stick -1 0\npress Canvas/Ingame UI/Attack\nrelease Canvas/Ingame UI/Attack\nstick 0 0\ntick 20\n", 40);

    [Fact]
    public void AttacksHitZombiesInFrontAndKillsPayGoldAndExperience()
    {
        string save = Play.NewSave();
        string output = Play.Run(Punches + "tick 3000\nshow", save);
        Assert.Contains("@DamageText: ", output);
        Assert.Contains("@EnemyHP: ", output);
        Assert.Contains("Combo/Count: ", output);
        int kills = Number(Lines(output, "hero ").Last(), "kills");
        Assert.True(kills > 0, output);
        // A kill at difficulty 0.05 pays (20 + 1) * 10 gold, saved at once, and 151.5 experience, counted at the end.
        int gold = int.Parse(Lines(output, "gold ").Last().Split(' ')[0]);
        Assert.Equal(98720 + 210 * kills, gold);
        Assert.Contains("i\tGold\t" + gold, Play.Prefs(save));
        Assert.Equal("" + 210 * kills, Lines(output, "GoldText: ").Single());
        Assert.Equal((151.5f * kills / 581.875f * 100f).ToString("f1") + "%", Lines(output, "ExpText: ").Single());
    }

    [Fact]
    public void WavesComeAtTheirTimesWithTheAlertAndIndicatorsAndHuntTheHero()
    {
        // The stage clock is at 1.5 s after Play.ToStage1; the first wave comes at 8 s, its alert 2.5 s before.
        string output = Play.Run(Play.ToStage1 + "show\ntick 300\nshow\ntick 150\nshow\ntick 2520\nshow");
        var hero = Lines(output, "hero ");
        var status = Lines(output, "gold ");
        Assert.Equal(new[] { "Zombies incoming!" }, Lines(output, "Alert: "));
        Assert.Contains("indicators 4", hero[0]);
        Assert.Contains("zombies 0", status[1]);
        // Wave 1 (one cougher) is out, and its queuing (0.1 to 0.5 s) is done: the indicators now point
        // at wave 2's two spawners.
        Assert.Contains("zombies 1", status[2]);
        Assert.Contains("indicators 2", hero[2]);
        Assert.Contains("state PLAY", status[3]);
        Assert.True(Number(hero[3], "hp") < 500, output);
    }

    [Fact]
    public void PauseStopsPlayResumeGoesOnRetryRestartsCleanMenuGoesBack()
    {
        string output = Play.Run(Play.ToStage1 + "stick 1 0\ntick 30\n" + Pause + "tick 120\nshow\ntick 120\nshow\n" +
            "click Canvas/GameOver UI/Resume\ntick 120\nshow\nstick 0 0\n" + Pause + "click Canvas/GameOver UI/Retry\ntick 120\nshow\n" +
            Pause + "click Canvas/GameOver UI/Menu\ntick 120\nshow");
        var timer = Lines(output, "WaveCount: ");
        var hero = Lines(output, "hero ");
        Assert.Contains("[GameOver UI]", output);
        Assert.Equal(timer[0], timer[1]);
        Assert.Equal(hero[0], hero[1]);
        Assert.NotEqual(timer[1], timer[2]);
        Assert.NotEqual(hero[1].Substring(0, 8), hero[2].Substring(0, 8));
        // Retry: the same stage from the start, the wave-1 zombie gone.
        Assert.Equal("Time left | 00:58", timer[3]);
        Assert.StartsWith("4.0,8.0", hero[3]);
        Assert.Contains("stage 1  state PLAY  zombies 0  civilians 6", Lines(output, "gold ")[3]);
        string menu = output.Substring(output.LastIndexOf("hero "));
        Assert.Contains("[StageSelect UI]", menu);
        Assert.Contains("[Outgame UI]", menu);
        Assert.DoesNotContain("[Ingame UI]", menu);
        Assert.DoesNotContain("[GameOver UI]", menu);
    }

    [Fact]
    public void GoldOfARunLeftByRetryIsNotInTheResultOfTheNextRun()
    {
        // After the retry the hero stands still and kills nothing until the time runs out.
        string output = Play.Run(Punches + Pause + "click Canvas/GameOver UI/Retry\ntick 3900\nshow");
        Assert.True(Lines(output, "hero ").Max(l => Number(l, "kills")) > 0, output);
        Assert.Contains("state END", output);
        Assert.Equal("0", Lines(output, "GoldText: ").Single());
    }

    [Fact]
    public void RescuingTheObjectiveBeforeTimeRunsOutWinsAndContinueGoesToTheHeroScreen()
    {
        string save = Play.NewSave();
        string output = Play.Run(Play.ToStage1 + Rescue + "tick 3000\nshow\nclick Canvas/Result UI/Next\ntick 120\nshow", save);
        Assert.True(Number(Lines(output, "gold ")[0], "rescued") >= 2, output);
        Assert.Contains("WaveCount: Time left 00:00", output);
        Assert.Contains("state END", output);
        Assert.Equal("result_clear", Lines(output, "Clear: ").Single());
        Assert.Contains(Lines(output, "Rank: ").Single(), new[] { "rank_3", "rank_4" });
        string hero = output.Substring(output.LastIndexOf("[Outgame UI]"));
        Assert.Contains("Level: LV.1", hero);
        Assert.DoesNotContain("[Result UI]", hero);
        Assert.Contains("i\tMax_Stage\t1", Play.Prefs(save));
    }

    [Fact]
    public void TheHerosDeathLosesAndLeavesProgressAlone()
    {
        // Stage 49: 19 zombies at difficulty 2.45 overrun a hero who stands still, long before its 120 s.
        string save = Play.NewSave();
        string output = Play.Run(Play.ToHeroScreen + "click GameManager GameStart 49\ntick 4000\nshow", save);
        Assert.StartsWith("4.0,8.0  hp 0", Lines(output, "hero ").Single());
        Assert.Contains("stage 49  state END", output);
        Assert.DoesNotContain("00:00", Lines(output, "WaveCount: ").Single());
        Assert.Equal("result_defeated", Lines(output, "Clear: ").Single());
        Assert.Equal("rank_0", Lines(output, "Rank: ").Single());
        Assert.DoesNotContain("Max_Stage", Play.Prefs(save));
    }

    [Fact]
    public void WinningTheFurthestStageAdvancesProgressAndTheThemeAtTenReplaysDoNot()
    {
        // GameEnd reads the stage just played from Current_Stage (0-based, set by the stage buttons): the 10th here.
        string save = Play.Save("i\tMax_Stage\t9\ni\tCurrent_Stage\t9\n");
        string win = "click GameManager GameStart 1\ntick 120\n" + Rescue + "tick 3000\nshow\n";
        string output = Play.Run(Play.ToHeroScreen + win, save);
        Assert.Equal("result_clear", Lines(output, "Clear: ").Single());
        Assert.Contains("i\tMax_Stage\t10", Play.Prefs(save));
        Assert.Contains("i\tMax_Theme\t2", Play.Prefs(save));

        output = Play.Run(Play.ToHeroScreen + win, save);
        Assert.Equal("result_clear", Lines(output, "Clear: ").Single());
        Assert.Contains("i\tMax_Stage\t10", Play.Prefs(save));
        Assert.Contains("i\tMax_Theme\t2", Play.Prefs(save));
    }

    [Fact]
    public void TheMinimapButtonTogglesTheMapSize()
    {
        string output = Play.Run(Play.ToStage1 + "click Canvas/Ingame UI/Minimap\ntick 30\nshow\nclick Canvas/Ingame UI/Minimap\ntick 30\nshow");
        Assert.Equal(new[] { "130x110", "310x155" }, Lines(output, "hero ").Select(l => l.Substring(l.LastIndexOf(' ') + 1)));
    }

    [Fact]
    public void ZombiesBiteACivilianTheHeroLeftAndTheBittenTurns()
    {
        // Stage 6 (SCROLL): the hero walks up to start the first spawner (two zombies), then steps
        // back; the zombies meet the civilians standing in their way before him and bite them.
        string output = Play.Run(Play.ToHeroScreen + "click GameManager GameStart 6\ntick 120\nshow\nstick 1 0\ntick 100\nstick -1 0\ntick 60\nstick 0 0\ntick 60\nshow\ntick 2400\nshow");
        var status = Lines(output, "gold ");
        Assert.Contains("state PLAY  zombies 0  civilians 3", status[0]);
        Assert.Contains("zombies 2  civilians 3", status[1]);
        // Each civilian bitten to death rose as a zombie; the hero killed none.
        int civilians = Number(status[2], "civilians");
        Assert.InRange(civilians, 0, 2);
        Assert.Equal(2 + 3 - civilians, Number(status[2], "zombies"));
        Assert.Equal(0, Number(Lines(output, "hero ").Last(), "kills"));
        // Civilians are indicator targets too, not only items (Stage.CheckIndicator threw each frame).
        Assert.DoesNotContain("Exception", output);
    }
}
