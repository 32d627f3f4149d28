using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

/// <summary>
/// Stage play with skills and items: active skills from the saved slots, passive skill levels, and
/// the grenade on a SCROLL stage. Most runs start from a returning player's save (level 20, the
/// first ten stages open) with the skill levels and slots that the hero screen writes.
/// </summary>
public class SkillTests
{
    const string Ingame = "Canvas/Ingame UI/";

    /// <summary>A level-20 player's prefs plus the given "i|s KEY VALUE" lines.</summary>
    static string Prefs(params string[] prefs) =>
        string.Join("\n", new[] { "i Selected_Language 1", "i Gold 98720", "i Level 20", "i Max_Stage 10" }.Concat(prefs).Select(l => l.Replace(' ', '\t'))) + "\n";

    static string Save(params string[] prefs) => Play.Save(Prefs(prefs));

    /// <summary>From the hero screen to stage n of the first theme.</summary>
    static string ToStage(int n) => "click Canvas/Outgame UI/Play\ntick 5\nclick Canvas/Outgame UI/WorldMap UI/Stage_1\ntick 5\n" +
        $"click Canvas/StageSelect UI/Stages/Stage_{n}\nclick Canvas/StageSelect UI/Stages/Stage_{n}\ntick 120\n";

    /// <summary>Stage 3 (SCROLL): down to the first spawner's row and right until it starts; its zombies come at the hero.</summary>
    const string ToZombies = "stick 0 -1\ntick 30\nstick 1 0\ntick 95\nstick 0 0\n";

    /// <summary>A skill button pressed and let go a few times: the hero may be reeling from a hit at first.</summary>
    static string Cast(int slot, string then = "") => Play.Repeat($"press {Ingame}Skill_{slot}\nrelease {Ingame}Skill_{slot}\ntick 5\n{then}", 6);

    /// <summary>Punches a third of a second apart, facing right (a stick too small to walk turns the hero).</summary>
    static string Punches(int n) => Play.Repeat($"stick 0.05 0\npress {Ingame}Attack\nrelease {Ingame}Attack\nstick 0 0\ntick 20\nshow\n", n);

    static int[] Damage(string output) => Regex.Matches(output, @"@DamageText: (\d+)").Select(m => int.Parse(m.Groups[1].Value)).Distinct().ToArray();

    static string Last(string output, string marker) => output.Substring(output.LastIndexOf(marker));

    [Fact]
    public void ChargeUpgradedAndEquippedOnTheHeroScreenIsHeldThenDashesThroughTheZombies()
    {
        const string cell = "Canvas/Outgame UI/SkillSelect/Panel/SkillList/Content/SkillCell(Clone)#3/";
        // Three players: a zombie's hit as the button is let go stops the dash, yet the cooldown runs.
        var runs = Play.Players(Enumerable.Range(0, 3), i => Play.Run(Play.ToHeroScreen + $"click Canvas/Outgame UI/Skills\ntick 30\nclick {cell}Upgrade\nclick {cell}Equip\n" +
            "click Canvas/SetSkill UI/Slot_1\nshow\nclick Canvas/SetSkill UI/Close\nclick Canvas/Outgame UI/SkillSelect/Panel/Close\ntick 30\n" +
            ToStage(3) + "show\n" + ToZombies + $"press {Ingame}Skill_1\ntick 480\nshow\nrelease {Ingame}Skill_1\ntick 60\nshow", Save()));
        string output = runs[0];
        Assert.Contains("Slot_1: <icon_skill_charge>", output);
        Assert.Contains("gold 95220", output); // Charge level 1 cost 3500
        Assert.Contains("Skill_1: <icon_skill_charge>", output);
        Assert.Contains("Skill_2: <slot_empty>", output);
        Assert.Matches(@"zombies 2 .* ATTACKREADY", output); // held: charging while the zombies come
        string after = Last(output, "[Ingame UI]");
        Assert.Contains("Skill_1/CoolTime/Count: 4", after);
        Assert.Contains("Skill_1/CoolTime/Fill: fill 0.8", after);
        Assert.Contains(runs.Select(run => Last(run, "[Ingame UI]")), last => last.Contains("zombies 0") && last.Contains("gold 95700")); // 240 a zombie
        Assert.DoesNotContain("Exception", output);
    }

    [Fact]
    public void StunAllHoldsTheZombiesThenThorAndBombingStrikeThem()
    {
        // A zombie's hit in the frame a skill is cast stops the skill, yet its cooldown runs: two
        // players cast StunAll and Thor, three cast Bombing, and a run where the skill landed is read.
        var runs = Play.Players(new[] { "308,104,0", "308,104,0", "108,0,0", "108,0,0", "108,0,0" }, slots => Play.Run(Play.ToHeroScreen + ToStage(3) + ToZombies +
            "tick 600\nshow\n" + Cast(1, "show\n") + "tick 30\nshow\ntick 150\nshow\n" + Cast(2, "show\n") + "tick 60\nshow",
            Save("s Skill_Slot " + slots, "i PlayerSkillLevel308 1", "i PlayerSkillLevel104 1", "i PlayerSkillLevel108 1")));
        string[] stun = runs[..2], bombing = runs[2..];
        bool Landed(string run, int min, int max) => Damage(run).Any(d => d >= min && d <= max) && Last(run, "[Ingame UI]").Contains("zombies 0");

        // StunAll at level 1 cools for 64.75 s.
        Assert.Matches(@"Skill_1/CoolTime/Count: 6[34]\n", stun[0]);
        Assert.Matches(@"Skill_1/CoolTime/Fill: fill 0\.9\d", stun[0]);
        // Thor: 50 at level 1, doubled, on every zombie around the hero.
        Assert.Matches(@"Skill_2/CoolTime/Count: 2[34]\n", stun[0]);
        Assert.Contains(stun, run => Landed(run, 90, 112));

        // Bombing at level 1: a third of 1500 a bomb.
        Assert.Matches(@"Skill_1/CoolTime/Count: 5[89]\n", bombing[0]);
        Assert.Contains(bombing, run => Landed(run, 450, 560));
    }

    [Fact]
    public void WarpTakesTheHeroBelowTheBunkerAndEachButtonShowsItsOwnCooldown()
    {
        string output = Play.Run(Play.ToHeroScreen + ToStage(1) + "show\n" + Cast(1) + "tick 45\nshow\n" + Cast(3) + "tick 45\nshow\n" + Cast(2) + "tick 45\nshow",
            Save("s Skill_Slot 205,202,306", "i PlayerSkillLevel205 2", "i PlayerSkillLevel202 1", "i PlayerSkillLevel306 1"));
        Assert.Contains("hero 4.0,8.0", output);
        string warped = output.Split("[Ingame UI]")[2];
        Assert.Contains("hero 12.0,10.0", warped); // the bunker stands at (12, 12)
        Assert.Contains("Skill_1/CoolTime/Count: 17", warped); // 20 less a second a level
        Assert.Contains("Skill_2: <icon_skill_heal>", warped);
        Assert.Contains("Skill_3: <icon_skill_go_bunker>", warped);
        // GoBunker's cooldown is negative: the cover goes as soon as it shows.
        Assert.DoesNotContain("Skill_3/CoolTime", output);
        Assert.Contains("Skill_2/CoolTime/Count: 79", Last(output, "[Ingame UI]")); // Heal: 80 s
        Assert.Contains("@BunkerInformation(Clone): 1000/1000", Last(output, "[Ingame UI]"));
        Assert.DoesNotContain("Exception", output);
    }

    [Fact]
    public void StrikeEvasionAndFalconPunchOnTheLastBeatChangeThePunchesAndTheSpeed()
    {
        // Three players of each kind: a zombie standing just above or below the hero is out of
        // the punches' reach, so only the runs that land a punch are read.
        var strong = new[] { "i PlayerSkillLevel100 5", "i PlayerSkillLevel101 5", "i PlayerSkillLevel103 10" };
        var falcon = new[] { "i PlayerSkillLevel105 0", "i PlayerSkillLevel106 1" };
        var runs = Play.Players(Enumerable.Range(0, 6), i => Play.Run(Play.ToHeroScreen + (i == 0 ? "click Canvas/Outgame UI/Skills\ntick 30\nshow\n" : "") +
            ToStage(3) + ToZombies + "show\ntick 120\n" + Punches(36), Save(i < 3 ? strong : falcon)));

        // The hero screen sums them up: damage 25 + 5 a Strike level, reach 2.8 + 0.2 a
        // HundredPalms level, speed 5 + 0.15 an Evasion level.
        Assert.Contains("Stats: 50 | 3.8 | 6.5", runs[0]);
        // Evasion: the same walk goes further.
        Assert.Contains("hero 14.3,3.9", runs[0]);
        Assert.Contains("hero 11.9,4.6", runs[3]);
        // Strike 5 punches for 50 (give or take a tenth).
        Assert.Contains(runs.Take(3), r => Damage(r).Length > 0);
        Assert.All(runs.Take(3).SelectMany(Damage), d => Assert.InRange(d, 45, 56));
        // BeatDown 0 makes a one-beat combo; with FalconPunch learned its last beat, so every
        // punch, is a MegaFist of 100 + 30 a level.
        Assert.Contains(runs.Skip(3), r => Damage(r).Length > 0);
        Assert.All(runs.Skip(3).SelectMany(Damage), d => Assert.InRange(d, 118, 144));
    }

    const string PickGrenade = "stick 0.894 -0.447\ntick 50\nstick 0 0\ntick 2\nshow\npress " + Ingame + "Attack\nrelease " + Ingame + "Attack\ntick 2\nshow\n";

    [Fact]
    public void GrenadeIsPickedIntoAnItemSlotAndThrownItBreaksTheBoxWhichDropsAnother()
    {
        string output = Play.Run(Play.ToHeroScreen + ToStage(3) + "show\n" + PickGrenade + $"click {Ingame}Item_1\ntick 60\nrelease {Ingame}Attack\ntick 30\nshow\n" +
            $"stick 1 0\ntick 62\nstick 0 0\ntick 2\nshow\npress {Ingame}Attack\nrelease {Ingame}Attack\ntick 2\nshow", Save());
        string[] shows = output.Split("[Ingame UI]");
        Assert.Contains("Attack: <attack_button_0>", shows[1]);
        Assert.DoesNotContain("Item_1:", shows[1]);
        Assert.Contains("Attack: <attack_button_1>", shows[2]); // the grenade is in reach
        Assert.Contains("Item_1: <item_grenade>", shows[3]);
        Assert.Contains("Attack: <attack_button_0>", shows[3]);
        Assert.DoesNotContain("Item_", shows[4]); // thrown: the slot is empty
        Assert.Contains("Attack: <attack_button_1>", shows[5]); // where the box stood lies a grenade
        Assert.Contains("Item_1: <item_grenade>", shows[6]);
        Assert.DoesNotContain("Exception", output);
    }

    [Fact]
    public void GrenadeBlastHurtsTheZombiesWhereItLands()
    {
        // The player's cached tables, with the grenade thrown at the hero's feet (range 0): the
        // zombies at him are in the blast.
        string save = Play.Save(Prefs(), "EQUIP\t1/80/5/0", "EQUIP\t1/80/0/0");
        string output = Play.Run(Play.ToHeroScreen + ToStage(3) + PickGrenade + $"release {Ingame}Attack\ntick 30\n" + "stick 1 -0.1\ntick 60\nstick 0 0\ntick 600\nshow\n" +
            $"click {Ingame}Item_1\ntick 40\nshow", save, online: false);
        Assert.Contains("zombies 2", output);
        string after = Last(output, "[Ingame UI]");
        Assert.DoesNotContain("Item_", after);
        Assert.Contains(Damage(after), d => d >= 72 && d <= 90);
        Assert.Matches("zombies [01] ", after); // one may stand beyond the blast
        Assert.Contains("Attack: <attack_button_1>", after); // the box beside the hero broke and dropped a grenade
    }

    [Fact]
    public void ThunderBoltsThatHitGiveTheCameraBackToTheHero()
    {
        // The hero steps back from the zombies and calls Thor: bolts fall around him and those
        // landing near a zombie strike it (30). Each run where one struck must end with the camera
        // on the hero (CameraFollow throws every frame once its target is null).
        var runs = Play.Players(Enumerable.Range(0, 4), i => Play.Run(Play.ToHeroScreen + ToStage(3) + ToZombies +
            "tick 600\nstick -1 0\ntick 30\n" + Cast(2, "show\n") + "stick 0 0\ntick 60\nshow\nstick 1 0\ntick 60\nshow",
            Save("s Skill_Slot 0,104,0", "i PlayerSkillLevel104 1")));
        var struck = runs.Where(r => Damage(r).Any(d => d >= 27 && d <= 34)).ToArray();
        Assert.NotEmpty(struck);
        Assert.All(struck, run => Assert.DoesNotContain("NullReferenceException", run));
    }

    [Fact]
    public void AThrownGrenadesProjectileLeavesTheCollisionTreeWithItsBlast()
    {
        // Nothing on screen tells: the start runs in this process and the tree is looked into.
        UnityEngine.EngineHost.PersistentDataPath = Save();
        Program.Start();
        var host = new GameHost(new StringWriter());
        foreach (var line in (Play.ToHeroScreen + ToStage(3) + PickGrenade + $"click {Ingame}Item_1\ntick 60").Split('\n')) host.Execute(line);
        var tree = (System.Collections.Generic.List<IQuadTreeObject>)typeof(CollisionManager).GetField("allObjectList",
            System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(Singleton<CollisionManager>.instance);
        Assert.Contains(tree, o => o is CharacterPlayer);
        Assert.DoesNotContain(tree, o => o is Projectile);
    }

    [Fact]
    public void FindBunkerSendsTheFollowersIntoTheBunker()
    {
        // Stage 1: along the lower row of civilians and back, out of the bunker's zone; those who
        // follow are sent to the bunker at (12, 12). Fort 1 adds 10 HP to it for each who enters.
        string output = Play.Run(Play.ToHeroScreen + ToStage(1) + "stick 0 -1\ntick 60\nstick 1 0\ntick 240\nstick 0 0\ntick 30\nstick -1 0\ntick 120\nstick 0 0\ntick 60\nshow\n" +
            Cast(3) + "tick 600\nshow", Save("s Skill_Slot 0,0,306", "i PlayerSkillLevel306 1", "i PlayerSkillLevel206 1"));
        string[] shows = output.Split("[Ingame UI]");
        Assert.Contains("@BunkerInformation(Clone): 1000/1000", shows[1]);
        var hp = Regex.Match(shows[2], @"@BunkerInformation\(Clone\): (\d+)/(\d+)");
        Assert.Equal(hp.Groups[1].Value, hp.Groups[2].Value);
        Assert.InRange(int.Parse(hp.Groups[2].Value), 1010, 1060);
        Assert.DoesNotContain("Exception", output);
    }

    /// <summary>What a player sees on the first and second civilians: "@Invincible" among their children while shielded.</summary>
    const string LookCivilians = "look Managers/CharacterManager/Civilian\nlook Managers/CharacterManager/Civilian#2\n";

    [Fact]
    public void InvincibleShieldsTheCiviliansTheZombiesBiteForAWhile()
    {
        // Stage 6 (SCROLL): the hero starts the first spawner and steps back, leaving its two zombies
        // to the three civilians in their way, and calls the shield (7.5 s at level 1). Unshielded,
        // a civilian dies in about nine bites; shielded, none is hurt until it is gone.
        string output = Play.Run(Play.ToHeroScreen + "click GameManager GameStart 6\ntick 120\nstick 1 0\ntick 100\nstick -1 0\ntick 60\nstick 0 0\n" +
            LookCivilians + Cast(1) + "tick 30\n" + LookCivilians + "tick 540\nshow\ntick 120\n" + LookCivilians, Save("s Skill_Slot 307,0,0", "i PlayerSkillLevel307 1"));
        var looks = Regex.Matches(output, "(?m)^Managers/CharacterManager/Civilian.*$").Select(m => m.Value.Contains("@Invincible")).ToArray();
        Assert.Equal(new[] { false, false, true, true, false, false }, looks);
        Assert.Contains("zombies 2  civilians 3", output);
        Assert.Matches(@"Skill_1/CoolTime/Count: 4[78]\n", output); // 58 s, ten gone
        Assert.DoesNotContain("Exception", output);
    }

    [Fact]
    public void GetOutBlastsTheZombiesAroundTheBunkerSoTheHeroBesideItIsLeftAlone()
    {
        // Stage 49: the hero waits below the bunker at (12, 12) until the first zombies are at him.
        // Left alone, they take 40 HP or more from him in the next two and a half seconds.
        var runs = Play.Players(Enumerable.Range(0, 3), i => Play.Run(Play.ToHeroScreen + "click GameManager GameStart 49\ntick 120\nstick 1 0.25\ntick 96\nstick 0 0\ntick 1200\nshow\n" +
            Cast(2) + "tick 30\nshow\ntick 150\nshow", Save("s Skill_Slot 0,208,0", "i PlayerSkillLevel208 1"))).Select(run => run.Split("[Ingame UI]")).ToArray();
        foreach (var shows in runs)
        {
            Assert.DoesNotContain("@EnemyHP", shows[1]);
            // Those caught take the blast's damage, 1600 + 400 a level (give or take a tenth), and fall.
            Assert.All(Damage(shows[2]), d => Assert.InRange(d, 1818, 2222));
            Assert.DoesNotContain("Exception", string.Concat(shows));
        }
        // The hero may be reeling from blows all through the presses (about one run in ten), and a
        // zombie or two may come from beyond the bunker's reach: one run of the three is enough.
        int Hp(string show) => int.Parse(Regex.Match(show, @"hero \S+  hp (\d+)").Groups[1].Value);
        Assert.Contains(runs, shows => shows[2].Contains("Skill_2/CoolTime/Count: 54") && !shows[2].Contains("kills 0") && Hp(shows[2]) - Hp(shows[3]) <= 30);
    }

    [Fact]
    public void BeatDownSetsTheComboLengthOnlyAFiveBeatComboReachesItsHeavyFifthPunch()
    {
        // Stage 49: the hero punches right and left into the crowd at him, a third of a second
        // apart, so the combo runs on; HundredPalms 10 widens his reach so most punches land.
        string punches = Play.Repeat("stick 0.05 0\npress " + Ingame + "Attack\nrelease " + Ingame + "Attack\nstick 0 0\ntick 20\nshow\n" +
            "stick -0.05 0\npress " + Ingame + "Attack\nrelease " + Ingame + "Attack\nstick 0 0\ntick 20\nshow\n", 20);
        var runs = Play.Players(new[] { 4, 4, 3 }, level => Play.Run(Play.ToHeroScreen + "click GameManager GameStart 49\ntick 1320\n" + punches,
            Save("i PlayerSkillLevel101 10", "i PlayerSkillLevel105 " + level)));
        // BeatDown 4: five beats, the fifth 2.5 times the punch (25, give or take a tenth).
        Assert.Contains(runs.Take(2), r => Damage(r).Any(d => d >= 56));
        Assert.All(runs.Take(2).SelectMany(Damage), d => Assert.True(d >= 22 && d <= 28 || d >= 56 && d <= 70, "" + d));
        // BeatDown 3: four beats, the combo starts again before a fifth.
        Assert.NotEmpty(Damage(runs[2]));
        Assert.All(Damage(runs[2]), d => Assert.InRange(d, 22, 28));
    }
}
