/*
 * Drives the game from its splash screen the way a player would and checks the printout. Each test
 * builds a command string from the shared prefixes and adds clicks, ticks, key presses, `show`,
 * `look` and `gui` commands. It then runs the string in a fresh process through Play.Run. Tests
 * that check what is kept between launches make one folder with Play.NewSave and pass it to each
 * run. They read the stored prefs back with Play.Prefs. The output is cut by marker text (Split,
 * Substring, After) so that each assertion reads the printout of one `show` or `look`.
 */
using Xunit;

/// <summary>The out-game screens, driven from the start as a player does.</summary>
public class OutgameTests
{
    /// <summary>
    /// Path prefix of the skill panel; the constants below and the tests append child names to it.
    /// </summary>
    const string Panel = "Canvas/Outgame UI/SkillSelect/Panel/";
    /// <summary>
    /// Cloned skill cells are told apart by the index after `#`, so `Cell + "1/Upgrade"` is the
    /// first cell's upgrade button.
    /// </summary>
    const string Cell = Panel + "SkillList/Content/SkillCell(Clone)#";
    /// <summary>
    /// The 30 ticks give the skill panel time to open before the commands that follow it.
    /// </summary>
    const string ToSkills = Play.ToHeroScreen + "click Canvas/Outgame UI/Skills\ntick 30\n";
    /// <summary>
    /// Opens the world map and picks theme 1, leaving the player on the stage select screen.
    /// </summary>
    const string ToStageSelect = Play.ToHeroScreen + "click Canvas/Outgame UI/Play\ntick 5\nclick Canvas/Outgame UI/WorldMap UI/Stage_1\ntick 5\n";


    /// <summary>
    /// Returns the text from the last occurrence of mark to the end. If mark is absent, LastIndexOf
    /// gives -1 and Substring throws, so a missing mark also fails the test.
    /// </summary>
    static string After(string output, string mark) { return output.Substring(output.LastIndexOf(mark)); }

    [Fact]
    public void GoldCheatAddsGoldAndExperienceShownOnTheHeroScreen()
    {
        // The same folder is passed to both runs, so the second launch starts from what the first
        // one saved.
        string save = Play.NewSave();
        string output = Play.Run(Play.ToHeroScreen + "click Canvas/Outgame UI/Cheat\ntick 1\nshow\nlook Canvas/Outgame UI/expFull", save);
        // On the hero screen the other tests show 98720 gold, so the cheat adds 10000 (108720 -
        // 98720).
        Assert.Contains("Gold: 108720", output);
        // 3000 experience from level 1: 581.9 + 684 + 856.9 + ... leaves level 6 at 5.3%.
        Assert.Contains("Level: LV.6", output);
        Assert.Contains("Exp: 5.3%", output);
        // The bar's fill is the same 5.3% written as a fraction.
        Assert.Contains("expFull: fill 0.053", output);
        // Gold, level and experience are read back from the saved prefs at the next launch.
        output = Play.Run(Play.ToHeroScreen + "show", save);
        Assert.Contains("Gold: 108720", output);
        Assert.Contains("Level: LV.6", output);
        Assert.Contains("Exp: 5.3%", output);
    }

    [Fact]
    public void SkillPanelOpensAndClosesByButtonAndByEscape()
    {
        string output = Play.Run(ToSkills + "show\nclick " + Panel + "Close\ntick 30\nshow\n" +
            "click Canvas/Outgame UI/Skills\ntick 30\nshow\nkey Escape\ntick 30\nshow");
        // Gold never changes here, so every summary line contains "gold 98720". Piece k holds the
        // UI listing of the k-th show.
        string[] shows = output.Split("gold 98720");
        Assert.Contains("Name: Strike", shows[0]);
        Assert.DoesNotContain("Name: Strike", shows[1]);
        Assert.Contains("Name: Strike", shows[2]);
        Assert.DoesNotContain("Name: Strike", shows[3]);
        // After Escape the hero screen is back on top.
        Assert.Contains("[Outgame UI]", shows[3]);
    }

    [Fact]
    public void ChosenStyleRedrawsTheListAndIsKeptForTheNextLaunch()
    {
        string save = Play.NewSave();
        string output = Play.Run(ToSkills + "click " + Panel + "Style_2\ntick 1\nshow\nlook " + Panel + "Style_1\nlook " + Panel + "Style_2", save);
        Assert.Contains("#1/Name: Aegis", output);
        Assert.Contains("#1/Effect: Bunker HP +0", output);
        Assert.Contains("#1/Level: LV.0", output);
        Assert.Contains("#1/Upgrade/Price: 1500", output);
        Assert.Contains("#2/Effect: Needs Lv.2", output);
        Assert.DoesNotContain("Name: Strike", output);
        // The selected style gets the `_1` sprite and the other one `_0`.
        Assert.Contains("Style_1: sprite style_button_0", output);
        Assert.Contains("Style_2: sprite style_button_1", output);
        // The prefs store the style as a zero-based index, so Style_2 is saved as 1.
        Assert.Contains("PlayerSelectedStyle\t1", Play.Prefs(save));

        // No click this time: the second launch draws the Aegis list straight from the saved
        // style.
        Assert.Contains("#1/Name: Aegis", Play.Run(ToSkills + "show", save));
    }

    [Fact]
    public void UpgradeSpendsGoldUntilTooLittleIsLeftAndLockedSkillsStayLocked()
    {
        // Strike costs 1000 + 1100 per level: twelve upgrades cost 84600 of the 98720, the
        // thirteenth (14200) is more than the 14120 left.
        string output = Play.Run(ToSkills + Play.Repeat("click " + Cell + "1/Upgrade\n", 13) + "tick 1\nshow\n" +
            "look " + Cell + "1/Upgrade\nlook " + Cell + "2/Upgrade\n" +
            "click " + Cell + "2/Upgrade\nclick " + Cell + "2 OnClickUpgrade\ntick 1\nshow");
        // Text before the first `look` printout, which is the one `show` after the thirteen
        // clicks.
        string first = output.Substring(0, output.IndexOf("/Upgrade: sprite"));
        Assert.Contains("Gold: 14120", first);
        Assert.Contains("#1/Level: LV.12", first);
        // Trace: 1000 + 1100 × 12 = 14200, the price of the refused thirteenth upgrade.
        Assert.Contains("#1/Upgrade/Price: 14200", first);
        Assert.Contains("#1/Effect: Damage +60", first);
        Assert.Contains("Stats: 85 | 2.8 | 5", first);
        // Cell 1 is still drawn as upgradable although its next price is above the gold left.
        Assert.Contains("#1/Upgrade: sprite upgrade_button_1", output);
        Assert.Contains("#2/Upgrade: sprite upgrade_button_2; off", output);
        // The final show follows a click on the locked button and a direct call to OnClickUpgrade
        // on cell 2. Neither changes gold, the lock text or the stats.
        string last = After(output, "[Outgame UI]");
        Assert.Contains("Gold: 14120", last);
        Assert.Contains("#2/Effect: Needs Lv.2", last);
        Assert.Contains("Stats: 85 | 2.8 | 5", last);
    }

    [Fact]
    public void EquippedActiveSkillIsSavedInItsSlotAndMovesBetweenSlots()
    {
        string save = Play.NewSave();
        // The single tick lets the equip click open the SetSkill window before it is looked at.
        const string equip = "click " + Cell + "3/Equip\ntick 1\n";
        string output = Play.Run(Play.ToHeroScreen + "click Canvas/Outgame UI/Cheat\nclick Canvas/Outgame UI/Skills\ntick 30\n" +
            equip + "show\nclick " + Cell + "3/Upgrade\n" + equip + "look Canvas/SetSkill UI/Icon\n" +
            "click Canvas/SetSkill UI/Slot_2\nlook Canvas/SetSkill UI/Slot_1\nlook Canvas/SetSkill UI/Slot_2\nkey Escape\ntick 1\nshow", save);
        // Without a level the equip button is off and nothing opens.
        Assert.DoesNotContain("[SetSkill UI]", output.Substring(0, output.IndexOf("Icon: sprite")));
        // After one upgrade gives cell 3 a level, equipping opens SetSkill with that skill's icon.
        Assert.Contains("SetSkill UI/Icon: sprite icon_skill_charge", output);
        Assert.Contains("Slot_1: sprite slot_empty", output);
        Assert.Contains("Slot_2: sprite icon_skill_charge", output);
        // Escape has closed SetSkill by the final show.
        Assert.DoesNotContain("[SetSkill UI]", After(output, "Slot_2: "));
        // Skill_Slot holds one comma-separated skill id per slot, with 0 for an empty slot. Here
        // skill 102 sits in the second slot.
        Assert.Contains("Skill_Slot\t0,102,0", Play.Prefs(save));

        // A second launch on the same save: the skill starts in slot 2, and choosing slot 1 moves
        // it there and empties slot 2.
        output = Play.Run(ToSkills + equip + "look Canvas/SetSkill UI/Slot_2\nclick Canvas/SetSkill UI/Slot_1\n" +
            "look Canvas/SetSkill UI/Slot_1\nlook Canvas/SetSkill UI/Slot_2", save);
        // Choosing the other slot moves the skill rather than copying it.
        Assert.Contains("Slot_1: sprite icon_skill_charge", output);
        Assert.Contains("Slot_2: sprite slot_empty", output);
        Assert.Contains("Skill_Slot\t102,0,0", Play.Prefs(save));
    }

    [Fact]
    public void OlderSelectorPutsTheSelectedActiveSkillInASlotAndEmptiesItAgain()
    {
        // The older selector's items sit under the first style's node.
        const string style = Panel + "Style_1/";
        string save = Play.NewSave();
        string output = Play.Run(Play.ToHeroScreen + "click Canvas/Outgame UI/Cheat\nclick Canvas/Outgame UI/Skills\ntick 30\n" +
            "click " + style + "Item_3\nclick " + style + "Item_5\ntick 1\nshow\nlook " + style + "Item_3\nlook " + style + "Item_5\n" +
            "click " + Panel + "ActiveSlot_1\nlook " + Panel + "ActiveSlot_1\nlook " + Panel + "ActiveSlot_1/Icon\n" +
            "click " + Panel + "ActiveSlot_1\nlook " + Panel + "ActiveSlot_1", save);
        // Reaching its lock level grants the item level 1; Thor (lock level 7) stays locked at level 6.
        Assert.Contains("Style_1/Item_3/Level: 1/5", output);
        // The cheat leaves the hero at level 6, below Item_5's lock level, so its level stays 0.
        Assert.Contains("Style_1/Item_5/Level: 0/5", output);
        Assert.Contains("Item_3: sprite skill_item_1", output);
        Assert.Contains("Item_5: sprite skill_item_0", output);
        // The first slot click marks the slot as filled and gives it an Icon child showing the
        // selected item.
        Assert.Contains("ActiveSlot_1: sprite active_slot_1; on; children Icon\n" + Panel + "ActiveSlot_1/Icon: sprite style1_2", output);
        // A second click on the same slot empties it again.
        Assert.Contains("ActiveSlot_1: sprite active_slot_0", After(output, "Icon: sprite style1_2"));
        // The trailing newline makes the value exactly 2, selected from Item_3, and not a longer
        // number that starts with 2.
        Assert.Contains("PlayerSelectedSkill\t2\n", Play.Prefs(save));
        Assert.Contains("PlayerActiveSkill0\t0\n", Play.Prefs(save));
    }

    [Fact]
    public void WorldMapOpensUnlockedThemesAndStageSelectSelectsThenStarts()
    {
        const string map = "Canvas/Outgame UI/WorldMap UI/";
        const string stages = "Canvas/StageSelect UI/Stages/";
        // Stage_2 is clicked while its theme is still locked, then Stage_1 is clicked twice, 3 and
        // 200 ticks apart, so the description can be read part-way and complete.
        string output = Play.Run(Play.ToHeroScreen + "click Canvas/Outgame UI/Play\ntick 5\nlook " + map + "Stage_1\nlook " + map + "Stage_2\n" +
            "click " + map + "Stage_2\ntick 5\nshow\nclick " + map + "Stage_1\ntick 3\nshow\ntick 200\nshow\n" +
            "look " + stages + "Stage_5\nlook " + stages + "Stage_6\nlook " + stages + "Stage_7\n" +
            "click " + stages + "Stage_3\ntick 1\nlook Canvas/StageSelect UI/Preview\nshow\nclick " + stages + "Stage_3\ntick 120\nshow");
        Assert.Contains(map + "Stage_1: sprite map_theme1_0; on; children Client", output);
        Assert.Contains(map + "Stage_2: sprite map_theme2_0; off", output);
        // Each summary contains "state ", so piece k holds the k-th show's listing, and every
        // piece after the first starts with the previous summary's state word.
        string[] shows = output.Split("state ");
        Assert.DoesNotContain("[StageSelect UI]", shows[0]);
        // Three ticks after opening, the description has only reached its first letter.
        Assert.Contains("Title: Downtown", shows[1]);
        Assert.Contains("Description: T\n", shows[1]);
        Assert.Contains("Percent: 50%", shows[1]);
        Assert.Contains("Description: The outbreak starts here. | Save the people downtown.", shows[2]);
        Assert.Contains("Stage_5: sprite stage_button_2; on; children Label, Number, CuredObject", output);
        Assert.Contains("Stage_6: sprite stage_button_0; on", output);
        Assert.Contains("Stage_7: sprite stage_button_1; off", output);
        Assert.Contains("Preview: children Preview3(Clone)", output);
        // This piece starts with the state from the show after the first Stage_3 click. END there
        // means one click only selects the stage and shows its preview.
        Assert.Contains("END", shows[3]);
        // The second click on the same stage starts it.
        Assert.Contains("stage 3  state PLAY", output);

        // Theme 2 unlocked: theme 1 shows cleared, theme 2 holds the marker, theme 3 is grey and off.
        output = Play.Run(Play.ToHeroScreen + "click Canvas/Outgame UI/Play\ntick 5\nlook " + map + "Stage_1\nlook " + map + "Stage_2/Client\n" +
            "look " + map + "Stage_3\nlook " + map + "Stage_3/Client\nclick " + map + "Stage_2\ntick 300\nshow", Play.Save("i\tMax_Theme\t2\n"));
        Assert.Contains("Stage_1: sprite map_theme1_1; on", output);
        Assert.Contains("Stage_2/Client: sprite Idle_0; children targetRenderer, Target", output);
        Assert.Contains("Stage_3: sprite map_theme3_0; off", output);
        // The locked theme's marker is drawn at half brightness.
        Assert.Contains("Stage_3/Client: sprite Idle_0; color RGBA(0.500, 0.500, 0.500, 1.000)", output);
        Assert.Contains("Title: Harbor", output);
        Assert.Contains("Percent: 100%", output);
    }

    [Fact]
    public void SettingsSwitchLanguageAndKeepVolumesAndCreditsRollAway()
    {
        string save = Play.NewSave();
        // LanguageLeft from English switches to Korean. The sliders are set through `set_value`,
        // and the credits are opened once Settings has been closed and reopened.
        string output = Play.Run(ToSkills + "click Canvas/Outgame UI/Setting\ntick 1\nclick Canvas/Setting UI/LanguageLeft\ntick 1\nshow\n" +
            "look Canvas/Setting UI/Korean\nclick Canvas/Setting UI/BGM set_value 0.3\nclick Canvas/Setting UI/SFX set_value 0.6\n" +
            "look Managers/AudioManager/outgameBgm\nlook Managers/AudioManager/buttonSound\nclick Canvas/Setting UI/Close\n" +
            "click Canvas/Outgame UI/Setting\nclick Canvas/Setting UI/LanguageRight\ntick 1\nshow\nclick Canvas/Setting UI/LanguageLeft\n" +
            "click Canvas/Setting UI/Credits\ntick 240\nshow\nlook Canvas/Credit UI/Credits\ntick 240\nshow", save);
        // Korean text only appears before the first look at the Korean option, because later the
        // language is switched back.
        string korean = output.Substring(0, output.IndexOf("Korean: children"));
        Assert.Contains("UpgradeLabel: 업그레이드", korean);
        Assert.Contains("DiscordJoin: 디스코드 참여하기", korean);
        Assert.Contains("#1/Name: 강타", korean);
        // The current language's option carries a Selected child.
        Assert.Contains("Korean: children Selected", output);
        Assert.Contains("outgameBgm: playing bgm_outgame volume 0.3", output);
        // The button sound isn't playing, but its source already has the SFX volume.
        Assert.Contains("buttonSound: silent volume 0.6", output);
        Assert.Contains("UpgradeLabel: Upgrade", output);
        Assert.Contains("#1/Name: Strike", output);
        Assert.Contains("[Credit UI]", output);
        Assert.Contains("Credits: alpha 0.6", output);
        // 240 more ticks after the look and the credits window has closed on its own.
        Assert.DoesNotContain("[Credit UI]", After(output, "Credits: alpha"));

        // A fresh launch on the same save: language and volumes come back from the prefs.
        output = Play.Run(Play.ToHeroScreen + "show\nlook Managers/AudioManager/outgameBgm\nclick Canvas/Outgame UI/Setting\nlook Canvas/Setting UI/SFX", save);
        // The save keeps Korean as language 0, the value left by the earlier switch.
        Assert.Contains("Selected_Language\t0", Play.Prefs(save));
        Assert.Contains("UpgradeLabel: 업그레이드", output);
        Assert.Contains("outgameBgm: playing bgm_outgame volume 0.3", output);
        Assert.Contains("SFX: on 0.6", output);
    }

    [Fact]
    public void VolumesSetWithTheSettingsWindowOpenAreSavedWhenThePlayerQuits()
    {
        string save = Play.NewSave();
        // Settings is never closed. The volumes reach the prefs file only through the quit.
        Play.Run(Play.ToHeroScreen + "click Canvas/Outgame UI/Setting\nclick Canvas/Setting UI/BGM set_value 0.3\n" +
            "click Canvas/Setting UI/SFX set_value 0.6\nquit", save);
        // Volumes are stored with the `f` type tag, where the other prefs use `i`.
        Assert.Contains("f\tbgm_state\t0.3", Play.Prefs(save));
        Assert.Contains("f\teff_state\t0.6", Play.Prefs(save));
    }

    [Fact]
    public void EscapeClosesTheTopWindowThatAllowsIt()
    {
        string output = Play.Run(ToStageSelect + "key Escape\ntick 1\nshow\nkey Escape\ntick 1\nshow\n" +
            "click Canvas/Outgame UI/Setting\nclick Canvas/Setting UI/Credits\nkey Escape\ntick 1\nshow\nkey Escape\ntick 1\nshow");
        // Every show here happens out of a stage, so each summary reads "state END" and piece k
        // holds the k-th show's listing.
        string[] shows = output.Split("state END");
        Assert.DoesNotContain("[StageSelect UI]", shows[0]);
        Assert.Contains("[WorldMap UI]", shows[0]);
        Assert.DoesNotContain("[WorldMap UI]", shows[1]);
        Assert.Contains("[Outgame UI]", shows[1]);
        // Escape closes only the credits and leaves Settings under it open.
        Assert.DoesNotContain("[Credit UI]", shows[2]);
        Assert.Contains("[Setting UI]", shows[2]);
        Assert.DoesNotContain("[Setting UI]", shows[3]);
        Assert.Contains("[Outgame UI]", shows[3]);
    }

    [Fact]
    public void DonationAfterStage5IsAnsweredUnpaidAndGrantsNothing()
    {
        // 4200 ticks lets stage 5 run to its result screen. Then the donate button is pressed and
        // the purchase call for `donate_1` is made directly.
        string output = Play.Run(ToStageSelect + "click Canvas/StageSelect UI/Stages/Stage_5\nclick Canvas/StageSelect UI/Stages/Stage_5\n" +
            "tick 4200\nshow\nlook Canvas/Result UI/DonatePanel\nclick Canvas/Result UI/DonatePanel/Donate\ntick 1\nshow\nlook Canvas/Result UI\n" +
            "click GameManager BuyProductID donate_1\ntick 1\nshow");
        Assert.Contains("DonatePanel: children Donate", output);
        string before = output.Substring(0, output.IndexOf("DonatePanel: ")), after = After(output, "DonatePanel: ");
        // The 11 characters from the last "gold " before the panel look: the gold label and amount
        // on the result screen.
        string gold = before.Substring(before.LastIndexOf("gold "), 11);
        Assert.Contains("[Result UI]", after);
        // Once Donate is clicked, the panel is no longer listed under Result UI.
        Assert.DoesNotContain("DonatePanel", after.Substring(after.IndexOf("Result UI: ")));
        // Three pieces means the gold text appears exactly twice after the look, once in each
        // later show, so no gold was granted.
        Assert.Equal(3, after.Split(gold).Length);
        Assert.DoesNotContain("error", output);
    }

    [Fact]
    public void SplashLoadsTheGameOnItsLoadSceneEventWithTheSoundBgmStateAllows()
    {
        // Ticks 115 and 125 fall just before and after 2 s (115 / 60 ≈ 1.92 s, 125 / 60 ≈ 2.08 s).
        string output = Play.Run("tick 40\nlook Splash\ntick 75\nshow\ntick 10\nshow");
        Assert.Contains("Splash: sprite splash_", output);
        Assert.Contains("playing splash volume 1", output);
        // At 1.92 s only the splash; the LoadScene event at 2 s switches to the game scene.
        Assert.Contains("volume 1\n[Splash] splash_8\n[Title UI]\ngold ", output);

        // When the saved bgm_state is 0, the splash keeps its animation but plays no sound.
        Assert.Contains("Splash: sprite splash_2; silent", Play.Run("tick 40\nlook Splash", Play.Save("i\tbgm_state\t0\n")));
    }

    [Fact]
    public void ClipboardIsSetAndReadBack()
    {
        string output = Play.Run(Play.ToHeroScreen + "click Canvas/Outgame UI/Setting\ntick 1\ngui ClipboardManager.SetString(Time.time)\ntick 1\n" +
            "gui ClipboardManager.GetString()\ntick 1\nshow\nclick Canvas/Setting UI/UserID\ngui ClipboardManager.GetString()\ntick 1\nshow");
        string first = output.Substring(0, output.IndexOf("gold "));
        // The value that was set is read from the text after "| Set " up to the next space.
        string time = first.Substring(first.IndexOf("| Set ") + 6).Split(' ')[0];
        Assert.Contains("[GUI]  | Set " + time + " | Get " + time + "\n", first);
        // The first read returns the value that was set. After UserID is clicked, the next read
        // prints None.
        Assert.Contains(" | Get " + time + " | Get None\n", output);
    }
}
