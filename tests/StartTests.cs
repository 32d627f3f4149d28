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
        string save = Play.NewSave();
        Play.Run(Play.ToHeroScreen, save);
        foreach (var table in new[] { "StageObject", "Stage", "Item" })
            Assert.Equal(File.ReadAllText(Path.Combine("Data", table + ".tsv")), File.ReadAllText(Path.Combine(save, "Data", table + ".txt")));

        string cache = Path.Combine(save, "Data", "Stage.txt");
        File.WriteAllText(cache, File.ReadAllText(cache).Replace("\n1\tNORMAL_RESCUE\t3\t10\t60\t2\t5", "\n1\tNORMAL_RESCUE\t3\t10\t60\t7\t5"));
        string offline = Play.Run(Play.ToStage1 + "show", save, online: false);
        Assert.Contains("state PLAY", offline);
        Assert.Contains("Objective: Object:7", offline);
    }
}
