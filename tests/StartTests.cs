/*
 * Tests that drive the game through scripted Play.Run sessions and check the printed screens and
 * the files left in the save folder. The first test walks from splash to title, through loading,
 * to the hero screen. The second checks that the data tables are cached once online, then read
 * from that cache offline or when downloads fail. The third checks that the tables and skill data
 * are read the same under a decimal-comma locale when files end in line breaks or have blank
 * cells.
 */
using System.IO;
using Xunit;

public class StartTests
{
    [Fact]
    public void SplashThenTitleThenLoadingDoorToTheHeroScreen()
    {
        string output = Play.Run("show\ntick 30\nshow\ntick 100\nshow\nclick Canvas/Title UI/Start\ntick 10\nshow\ntick 80\nshow");
        Assert.Contains("[Splash] splash_", output);
        Assert.Contains("[Title UI]", output);
        // The hero screen must come after the last loading screen, and only the text after it is
        // checked, so the title printed earlier does not count.
        int hero = output.LastIndexOf("[Outgame UI]");
        Assert.True(hero > output.LastIndexOf("[Loading UI]"), output);
        string heroScreen = output.Substring(hero);
        Assert.Contains("Gold: 98720", heroScreen);
        Assert.Contains("Level: LV.1", heroScreen);
        Assert.Contains("Exp: 0.0%", heroScreen);
        Assert.Contains("Stats: 25 | 2.8 | 5", heroScreen);
        Assert.DoesNotContain("[Title UI]", heroScreen);
    }

    [Fact]
    public void TablesAreDownloadedOnceThenReadFromTheCacheOffline()
    {
        // A first start offline has no tables yet: it still reaches the hero screen.
        string first = Play.Run(Play.ToHeroScreen + "show", online: false);
        Assert.Contains("[Outgame UI]", first);
        Assert.DoesNotContain("Exception", first);

        string save = Play.NewSave();
        // A fresh save run online must leave each table cached as .txt, with text identical to the
        // bundled .tsv.
        Play.Run(Play.ToHeroScreen, save);
        foreach (var table in new[] { "StageObject", "Stage", "Item" })
            Assert.Equal(File.ReadAllText(Path.Combine("Data", table + ".tsv")), File.ReadAllText(Path.Combine(save, "Data", table + ".txt")));

        string cache = Path.Combine(save, "Data", "Stage.txt");
        // This edits stage 1's objective count from 2 to 7 only in the cache, so the Object:7 seen
        // below proves the offline run read the cache.
        File.WriteAllText(cache, File.ReadAllText(cache).Replace("\n1\tNORMAL_RESCUE\t3\t10\t60\t2\t5", "\n1\tNORMAL_RESCUE\t3\t10\t60\t7\t5"));
        string offline = Play.Run(Play.ToStage1 + "show", save, online: false);
        Assert.Contains("state PLAY", offline);
        Assert.Contains("Objective: Object:7", offline);

        // Online, but the server has none of the tables: the downloads fail and the cache is kept.
        string server = Play.NewSave();
        // The server folder holds only sheets.tsv, so every table download fails.
        File.Copy(Path.Combine("Data", "sheets.tsv"), Path.Combine(server, "sheets.tsv"));
        string failed = Play.Run(Play.ToStage1 + "show", save, true, "GAME_DATA_PATH=" + server);
        Assert.Contains("Objective: Object:7", failed);
        Assert.Contains("\t7\t5", File.ReadAllText(cache));
    }

    [Fact]
    public void TablesAndSkillDataEndingInLineBreaksWithBlankCellsReadTheSameOnADecimalCommaDevice()
    {
        // Cached tables end in a line break, stage 1 lasts 90.5 s, and the skill table ends in a
        // line break with Strike's active cell left blank; the device writes decimals with a comma.
        string save = Play.Save("", "\n1\tNORMAL_RESCUE\t3\t10\t60\t", "\n1\tNORMAL_RESCUE\t3\t10\t90.5\t");
        // Each cached table gets a trailing CRLF.
        foreach (string table in Directory.GetFiles(Path.Combine(save, "Data"))) File.AppendAllText(table, "\r\n");
        string resources = Play.NewSave();
        File.Copy(Path.Combine("Resources", "I18N.txt"), Path.Combine(resources, "I18N.txt"));
        // This blanks the cell after Strike's icon and appends a final line break.
        File.WriteAllText(Path.Combine(resources, "skilldata.txt"),
            File.ReadAllText(Path.Combine("Resources", "skilldata.txt")).Replace("icon_skill_strike\tfalse", "icon_skill_strike\t") + "\n");

        // After the skill screen, the rest of ToStage1 (past its hero-screen part) runs; LANG
        // de_DE makes the device write decimals with a comma.
        string output = Play.Run(Play.ToHeroScreen + "click Canvas/Outgame UI/Skills\ntick 30\nshow\nclick Canvas/Outgame UI/SkillSelect/Panel/Close\ntick 30\n" +
            Play.ToStage1.Substring(Play.ToHeroScreen.Length) + "show", save, false, "LANG=de_DE.UTF-8", "UNITY_RESOURCES_PATH=" + resources);
        Assert.Contains("#1/Name: Strike", output);
        Assert.Contains("#3/Equip: <equip_button_1>", output);
        Assert.Contains("WaveCount: Time left | 01:28", output);
        Assert.Contains("state PLAY", output);
        Assert.DoesNotContain("Exception", output);
    }
}
