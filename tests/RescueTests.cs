using System;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

/// <summary>
/// Civilians following the hero into bunkers and the rescue vehicle; the SITIN and SCROLL stages.
/// Civilians wander and zombies pick spawners at random, so each check holds for any seed.
/// </summary>
public class RescueTests
{
    const string Theme1 = Play.ToHeroScreen + "click Canvas/Outgame UI/Play\ntick 5\nclick Canvas/Outgame UI/WorldMap UI/Stage_1\ntick 5\n";
    const string Attack = "press Canvas/Ingame UI/Attack\nrelease Canvas/Ingame UI/Attack\ntick 14\n";

    static string Stage(int n)
    {
        return Theme1 + "click Canvas/StageSelect UI/Stages/Stage_" + n + "\nclick Canvas/StageSelect UI/Stages/Stage_" + n + "\ntick 120\n";
    }

    /// <summary>Each show's printout, ending with its summary line.</summary>
    static string[] Shows(string output)
    {
        return Regex.Split(output, @"(?<=rescued \d+(  player \w+)?)\n").Where(s => s.Contains("rescued ")).ToArray();
    }

    static int[] Numbers(string output, string pattern)
    {
        return Regex.Matches(output, pattern).Select(m => int.Parse(m.Groups[1].Value)).ToArray();
    }

    [Fact]
    public void FollowToggleThenFollowersShelterInTheBunkerAndPayThanksGold()
    {
        // Thanks level 1 (5) pays 50 gold a civilian; before the mend its unboxing threw instead.
        string output = Play.Run(Stage(1) +
            // Following off: through the bunker's zone along the top row, nobody comes along.
            "click Canvas/Ingame UI/Follow\nstick 0 1\ntick 60\nstick 1 0\ntick 96\nstick 0 0\ntick 30\nshow\n" +
            // Following on: down, along the bottom row where civilians wander, up and back into the zone.
            "stick 0 -1\ntick 48\nclick Canvas/Ingame UI/Follow\ntick 72\nstick -1 0\ntick 72\nstick 1 0\ntick 192\nstick 0 1\ntick 60\nstick -1 0\ntick 84\nstick 0 1\ntick 48\nstick 0 0\ntick 180\nshow",
            Play.Save("i\tPlayerSkillLevel302\t1\n"), online: false);
        int[] inside = Numbers(output, @"bunker (\d+) inside  hp 1000/1000");
        int[] gold = Numbers(output, @"gold (\d+)  level");
        Assert.Equal(2, inside.Length);
        Assert.Equal(0, inside[0]);
        Assert.Equal(98720, gold[0]);
        Assert.True(inside[1] > 0, output);
        Assert.Equal(98720 + 50 * inside[1], gold[1]);
    }

    [Fact]
    public void FollowersAtTheEscapePointCallTheVehicleWhichLeavesFullAndComesBackAfterVehicleTime()
    {
        // VehicleMax 1 (cached table), so a run never lacks civilians to wait for the second trip.
        // Along the bottom row, up, a little back, then along the top row (clear of the bunker) to the point.
        string output = Play.Run(Stage(1) + "stick 0 -1\ntick 60\nstick 1 0\ntick 240\nstick 0 1\ntick 120\nstick -1 0\ntick 80\n" +
            "stick 1 0\ntick 216\nstick 0 -1\ntick 60\nstick 0 0\ntick 120\nshow\ntick 840\nshow",
            Play.Save("", "\n1\tNORMAL_RESCUE\t3\t10\t60\t2\t5", "\n1\tNORMAL_RESCUE\t1\t10\t60\t2\t5"), online: false);
        string[] shows = Shows(output);
        Assert.Equal(2, shows.Length);
        // One boards and it leaves full; the next waits until it is back VehicleTime (10 s) later.
        Assert.Contains("Survivors: 1/6", shows[0]);
        Assert.Contains("rescued 1", shows[0]);
        Assert.Contains("Survivors: 2/6", shows[1]);
        Assert.Contains("rescued 2", shows[1]);
    }

    [Fact]
    public void TheVehicleButtonSendsAVehicleThatIsNotFullAwayAndItComesBackAfterVehicleTime()
    {
        // VehicleMax 3. Along the middle (a little above, clear of the bunker) to the point, then
        // 15 s there, so a full first trip is back with the rest; then the Vehicle button.
        // Runs where 1 or 2 wait aboard are read (the followers met on the way vary).
        const string Cooldown = "look InGame/Field/@VehicleCoolDown\n";
        var runs = Play.Players(Enumerable.Range(0, 6), i => Play.Run(Stage(1) +
            "stick 0 1\ntick 20\nstick 1 0\ntick 380\nstick 0 -1\ntick 20\nstick 0 0\ntick 900\nshow\n" +
            "click Canvas/Ingame UI/Vehicle\ntick 120\n" + Cooldown + "look InGame/Field/@VehicleCoolDown/Gauge/Time\nshow\n" +
            "tick 420\n" + Cooldown + "show\ntick 120\n" + Cooldown + "show",
            Play.Save(""), online: false)).Select(Shows).ToArray();
        Assert.All(runs, shows => Assert.Equal(4, shows.Length));
        var waiting = runs.Where(shows => Regex.IsMatch(shows[0], "vehicle seats [12] ")).ToArray();
        Assert.NotEmpty(waiting);
        foreach (var shows in waiting)
        {
            int rescued = Numbers(shows[0], @"rescued (\d+)").Single();
            Assert.Contains("Survivors: " + rescued + "/6", shows[0]);
            // 2 s after the click it has left: its seats are cleared, the cooldown shows 8 s of 10.
            Assert.Contains("vehicle seats 0 ", shows[1]);
            Assert.Contains("rescued " + rescued + " ", shows[1]);
            Assert.Contains("@VehicleCoolDown: children Gauge, Vehicle", shows[1]);
            Assert.Contains("Gauge/Time: fill 0.798", shows[1]);
            // 9 s after, still away.
            Assert.Contains("vehicle seats 0 ", shows[2]);
            Assert.Contains("rescued " + rescued + " ", shows[2]);
            Assert.Contains("@VehicleCoolDown: children Gauge, Vehicle", shows[2]);
            // 11 s after, back (VehicleTime 10 s): the cooldown is gone, it can be called again.
            Assert.Contains("@VehicleCoolDown: \n", shows[3]);
        }
    }

    [Fact]
    public void SitinHelicopterTakingFewerThanObjectiveCountLosesTheStage()
    {
        // The cached table asks for 6 on stage 2, whose map seats 5: every one climbs, and it is lost.
        string output = Play.Run(Stage(2) + "tick 3900\nshow",
            Play.Save("", "\n2\tSITIN_RESCUE\t3\t10\t60\t2\t5", "\n2\tSITIN_RESCUE\t3\t10\t60\t6\t5"), online: false);
        string[] shows = Shows(output);
        Assert.Single(shows);
        Assert.Contains("Objective: Object:6", shows[0]);
        Assert.Contains("Survivors: 5/5", shows[0]);
        Assert.Contains("state END  zombies 5  civilians 0  rescued 5", shows[0]);
        // The won run's result shows result_clear and rank_4; this one is defeated.
        Assert.Contains("[Result UI]", output);
        Assert.Contains("Clear: result_defeated", output);
        Assert.Contains("Rank: rank_0", output);
    }

    [Fact]
    public void SitinLostWhenTheLastCivilianDiesBeforeAnyClimbs()
    {
        // The cached table: 25 s with 150 zombies, all sent at once when they start (15 s left).
        // The hero stands among the civilians; the ranged zombies' splash around him kills them.
        string output = Play.Run(Stage(2) + "stick 0 0.6\ntick 40\nstick 0 0\ntick 2400\nshow",
            Play.Save("", "\n2\tSITIN_RESCUE\t3\t10\t60\t2\t5", "\n2\tSITIN_RESCUE\t3\t10\t25\t2\t150"), online: false);
        string show = Shows(output).Single();
        // Nobody climbed and the hero lives: the last death ended it.
        Assert.Matches(@"state END  zombies \d+  civilians 0  rescued 0  player (?!DEAD)", show);
        Assert.Contains("Clear: result_defeated", output);
    }

    [Fact]
    public void SitinZombiesComeAfterVehicleTimeThenTheHelicopterTakesEveryCivilian()
    {
        string output = Play.Run(Stage(2) + "show\ntick 420\nshow\ntick 180\nshow\ntick 3300\nshow");
        string[] shows = Shows(output);
        Assert.Equal(4, shows.Length);
        Assert.Contains("RescueText: Rescue in | 00:58", shows[0]);
        Assert.Contains("zombies 0  civilians 5", shows[1]);
        Assert.Matches("zombies [1-5]  civilians 5", shows[2]);
        // All five (EnemyAmount) have come; at the end every civilian climbed the ladder: 5 of 5, won.
        Assert.Contains("[Result UI]", output);
        Assert.Contains("Survivors: 5/5", shows[3]);
        Assert.Contains("state END  zombies 5  civilians 0  rescued 5", shows[3]);
    }

    [Fact]
    public void SitinZombiesComeFromEverySpawnerIncludingTheLast()
    {
        // 30 zombies on stage 2; the last spawner is the top right one (32,12): its zombies walk in high on the right.
        string output = Play.Run(Stage(2) + "tick 1500\n" + Play.Repeat("tick 60\nshow\n", 35),
            Play.Save("", "\n2\tSITIN_RESCUE\t3\t10\t60\t2\t5", "\n2\tSITIN_RESCUE\t3\t10\t60\t2\t30"), online: false);
        var right = output.Split('\n').Where(l => l.StartsWith("zombies at ")).SelectMany(l => l.Substring(11).Split(' '))
            .Select(p => p.Split(',').Select(int.Parse).ToArray()).Where(p => p[0] >= 27 && p[1] >= 10);
        Assert.True(right.Any(), output);
    }

    [Fact]
    public void ScrollKillsEverySpawnersZombiesThenTheEscapePointAppearsAndReachingItWins()
    {
        // Stage 3: spawners of 2, 2 and 1 zombies start as the hero walks right, attacking both ways
        // and a little up and down (a zombie more than a unit above or below is out of reach).
        string walk = "stick 1 0\ntick 8\nstick 0 0\n" + Attack + "stick 0 1\ntick 6\nstick 0 0\n" + Attack +
            "stick -0.3 0\ntick 2\nstick 0 0\n" + Attack + "stick 0 -1\ntick 6\nstick 0 0\n" + Attack;
        // Then down to the wall, up to the escape point's row (7) and on to it.
        string output = Play.Run(Stage(3) + "show\n" + Play.Repeat(walk, 20) + "show\n" + Play.Repeat(walk, 110) + "show\n" +
            "stick 0 -1\ntick 180\nstick 0 1\ntick 84\nstick 1 0\ntick 600\nstick 0 0\nshow");
        string[] shows = Shows(output);
        Assert.Equal(4, shows.Length);
        Assert.DoesNotContain("escape point", shows[0]);
        Assert.Contains("escape point 95,7", shows[2]);
        Assert.Contains("state END  zombies 0", shows[3]);
        Assert.Contains("[Result UI]", output);
    }

    [Fact]
    public void BossSpawnerShowsTheBossWarningThenReleasesTheBoss()
    {
        // Stage 15 (theme 2, past the stage select's fixed progress): started as its stage button does.
        string output = Play.Run(Play.ToHeroScreen + "click GameManager GameStart 15\ntick 120\nshow\nstick 1 0\ntick 60\nstick 0 0\ntick 30\nshow\ntick 150\nshow");
        string[] shows = Shows(output);
        Assert.Equal(3, shows.Length);
        Assert.DoesNotContain("WARNING", shows[0]);
        Assert.Contains("BossWarning/Text: WARNING! Boss approaching", shows[1]);
        Assert.Contains("zombies 0", shows[1]);
        // Queued when the blinking ends: the warning is gone and the boss is out.
        Assert.DoesNotContain("WARNING", shows[2]);
        Assert.Contains("stage 15  state PLAY  zombies 1", shows[2]);
    }

    [Fact]
    public void ScrollVehicleLeftToTheZombiesLosesAtZeroHP()
    {
        // The hero keeps clear (zombies go for the hero only within 4 units), so both go for the vehicle.
        string output = Play.Run(Stage(3) + "stick 1 1\ntick 120\nstick 1 0\ntick 36\nstick 0 0\ntick 1500\nshow\ntick 2700\nshow");
        string[] shows = Shows(output);
        int hp = Numbers(shows[0], @"vehicle seats 0  hp (\d+)%").Single();
        Assert.InRange(hp, 1, 99);
        Assert.DoesNotContain("vehicle seats", shows[1]);
        Assert.Contains("state END  zombies 2", shows[1]);
        Assert.Contains("[Result UI]", output);
    }

    /// <summary>Stage 7 (wide): the far bunker (130,8) has the spawners beside it, over 100 units from
    /// the hero's start (4,8); the cached table gives it 600 s, so time does not run out first.</summary>
    static string Wide(string prefs = "") => Play.Save(prefs, "\n7\tNORMAL_RESCUE\t3\t11\t60\t", "\n7\tNORMAL_RESCUE\t3\t11\t600\t");

    /// <summary>Started as its stage button does (the stage select shows stage 7 locked).</summary>
    const string Wide7 = Play.ToHeroScreen + "click GameManager GameStart 7\ntick 120\n";

    static int[] BunkerHP(string show) => Numbers(show, @"bunker \d+ inside  hp (\d+)/1000");

    [Fact]
    public void WideStageZombiesHuntTheFarBunkerUntilItFallsAndIsGone()
    {
        // The hero stays at the start: zombies out of his 100 units (and with no civilian in view) go
        // for the nearest bunker, the far one; at 0 HP it is destroyed and leaves show.
        // How soon it falls varies a lot with the zombies' steps (about 1 to 3 minutes, now and then
        // much longer): three players, a show every 10 s.
        var runs = Play.Players(Enumerable.Range(0, 3), i => Play.Run(Wide7 + "show\n" + Play.Repeat("tick 600\nshow\n", 27), Wide(), online: false)).Select(Shows).ToArray();
        Assert.Contains(runs, shows =>
        {
            Assert.Equal(new[] { 1000, 1000 }, BunkerHP(shows[0]));
            // First one bunker hit, the other whole, every zombie over there (x > 100), the hero untouched.
            int hit = Array.FindIndex(shows, sh => BunkerHP(sh).Length == 2 && BunkerHP(sh).Min() < 1000 && BunkerHP(sh).Max() == 1000);
            Assert.True(hit > 0, string.Join("\n", shows));
            Assert.All(Numbers(shows[hit].Split('\n').Single(l => l.StartsWith("zombies at ")), @"(\d+),\d+"), x => Assert.True(x > 100, shows[hit]));
            Assert.Contains("hero 4.0,8.0  hp 500", shows[hit]);
            // Then fallen: only the hero's bunker is left, whole.
            return shows.Skip(hit).Any(sh => BunkerHP(sh).SequenceEqual(new[] { 1000 }));
        });
    }

    [Fact]
    public void BunkerHealCastWhileStunAllHoldsTheZombiesRaisesTheFarBunkersHP()
    {
        // At 56 s the zombies are at the far bunker; StunAll (Skill_2) holds them, then BunkerHeal
        // (Skill_1, 500 HP over 3.5 s at level 1) heals it; its rescuer alone repairs 5 HP a second.
        const string cast = "press Canvas/Ingame UI/Skill_2\nrelease Canvas/Ingame UI/Skill_2\ntick 5\n" +
            "press Canvas/Ingame UI/Skill_1\nrelease Canvas/Ingame UI/Skill_1\ntick 5\n";
        string prefs = "i\tPlayerSkillLevel202\t1\ni\tPlayerSkillLevel308\t1\ns\tSkill_Slot\t202,308,0\n";
        var runs = Play.Players(Enumerable.Range(0, 3), i => Play.Run(Wide7 + "tick 3240\nshow\n" + Play.Repeat(cast, 3) + Play.Repeat("tick 60\nshow\n", 5),
            Wide(prefs), online: false)).Select(run => Shows(run).Select(sh => BunkerHP(sh).Min()).ToArray()).ToArray();
        // A run whose bunker was still whole at the cast shows nothing; the others rise by 250 or to full.
        var hit = runs.Where(hp => hp[0] <= 900).ToArray();
        Assert.NotEmpty(hit);
        Assert.All(hit, hp => Assert.True(hp[5] >= Math.Min(hp[0] + 250, 990), string.Join(" ", hp)));
    }

    [Fact]
    public void BunkerLeftToTheZombiesFallsAndLetsOutTheCiviliansInside()
    {
        // Stage 10 (wide, 600 s in the cached table): down, right along the bottom row and up into
        // the zone of the bunker (12,12), then far right; the zombies come from the left at 35 s and,
        // over 100 units from the hero, go for that bunker.
        string walk = Play.ToHeroScreen + "click GameManager GameStart 10\ntick 120\nstick 0 -1\ntick 60\nstick 1 0\ntick 130\nstick 0 1\ntick 108\nstick 0 0\ntick 240\nshow\n" +
            "stick 1 0\ntick 1300\nstick 0 0\n" + Play.Repeat("tick 600\nshow\n", 17);
        var runs = Play.Players(Enumerable.Range(0, 3), i => Play.Run(walk,
            Play.Save("", "\n10\tNORMAL_RESCUE\t3\t11\t60\t", "\n10\tNORMAL_RESCUE\t3\t11\t600\t"), online: false)).Select(Shows).ToArray();
        // A run whose walk met no civilian has nobody inside to let out, and now and then the bunker
        // holds out longer than the run.
        var sheltered = runs.Where(sh => Numbers(sh[0], @"bunker (\d+) inside").Single() > 0).ToArray();
        Assert.Contains(sheltered, shows =>
        {
            int inside = Numbers(shows[0], @"bunker (\d+) inside").Single();
            Assert.Contains("civilians 6 ", shows[0]);
            Assert.Contains(shows, sh => sh.Contains("hero 123.0,") && BunkerHP(sh).Any(hp => hp < 1000));
            if (shows.Last().Contains("bunker ")) return false;
            // Gone, and each one inside is out again.
            Assert.Contains($"civilians {6 + inside} ", shows.Last());
            return true;
        });
    }
}
