/*
 * Lays out the canvas and every window through small builders that create a UI node, add
 * components, and wire fields and button listeners. Windows builds the windows in draw order,
 * hands the out-game, world map, in-game and result windows to GameManager fields, and ties the
 * joystick to the hero. clip adds a ClipEvents that calls named methods at set times or shows and
 * hides nodes. It drives the loading doors, the skill select panel, the combo reset and the hiding
 * of SetSkill UI at start. The second part builds the scroll lists and the older skill selector.
 */
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using static Kit;

/// <summary>Host part: the canvas and its windows, as the editor laid them out (later siblings draw on top).</summary>
public static partial class Scenes
{
    /// <summary>
    /// The button's Image is its target graphic. A null onClick leaves the listener to the caller,
    /// as the title's Start button does.
    /// </summary>
    static Button button(string name, Transform parent, UnityAction onClick)
    {
        var b = Ui(name, parent, typeof(Image), typeof(Button)).GetComponent<Button>();
        b.targetGraphic = b.GetComponent<Image>();
        if (onClick != null) b.onClick.AddListener(onClick);
        return b;
    }

    static Text text(string name, Transform parent, string value = "")
    {
        var t = Ui<Text>(name, parent);
        t.text = value;
        return t;
    }

    /// <summary>
    /// Pairs a Text with UII18NLabel and stores the text id, for example "302" for the upgrade
    /// label.
    /// </summary>
    static UII18NLabel label(string name, Transform parent, string id)
    {
        var l = Ui(name, parent, typeof(Text), typeof(UII18NLabel)).GetComponent<UII18NLabel>();
        l.label = l.GetComponent<Text>();
        l.id = id;
        return l;
    }

    /// <summary>
    /// A null method gives empty event arrays, so the clip only runs for its length. For example,
    /// clip(loading, "CloseDoor", 0.5f, "ChangeShow") gives times {0.5}, methods {"ChangeShow"} and
    /// length 0.5.
    /// </summary>
    static ClipEvents clip(GameObject go, string trigger, float time, string method)
    {
        var c = go.AddComponent<ClipEvents>();
        c.trigger = trigger;
        c.times = method == null ? new float[0] : new[] { time };
        c.methods = method == null ? new string[0] : new[] { method };
        c.length = time;
        return c;
    }

    /// <summary>
    /// Every window carries an Animator and starts inactive unless active is true. Only the title
    /// passes true here.
    /// </summary>
    static T window<T>(string name, Transform canvas, bool active = false) where T : UIWindow
    {
        var go = Ui(name, canvas, typeof(Animator), typeof(T));
        go.SetActive(active);
        return go.GetComponent<T>();
    }

    /// <summary>
    /// The Image is the animation's target, and kind names the sheet it plays, such as "Hero" or
    /// "Female 1".
    /// </summary>
    static SpriteAnimation animation(string name, Transform parent, string kind)
    {
        var a = Ui(name, parent, typeof(Image), typeof(SpriteAnimation)).GetComponent<SpriteAnimation>();
        a.targetImage = a.GetComponent<Image>();
        a.curAnimationKind = kind;
        return a;
    }

    /// <summary>
    /// Creation order sets draw order, so Loading UI, the last window made, draws over all the
    /// others. The EventSystem then goes under the canvas.
    /// </summary>
    static void Windows(Transform canvas, GameManager game, CharacterPlayer player)
    {
        // Title
        var title = window<UIWindowTitle>("Title UI", canvas, true);
        title.titleAnimations = new[] { animation("Hero", title.transform, "Hero"), animation("Rescue", title.transform, "Rescue") };
        // The Start button gets its listener here rather than through button, because it first
        // needs the ButtonEventShuttle that the listener calls.
        var shuttle = button("Start", title.transform, null).gameObject.AddComponent<ButtonEventShuttle>();
        shuttle.GetComponent<Button>().onClick.AddListener(() => shuttle.OnClickStartGame("Outgame UI|Title UI"));

        // The out-game window must exist before worldMap, which parents itself under it.
        game.WindowOutGame = outgame(canvas, game);
        // The world map lies on the hero screen and goes away with it.
        game.WindowWorldMap = worldMap(game.WindowOutGame.transform);
        stageSelect(canvas);
        game.WindowInGame = inGame(canvas, game, player);
        game.WindowResult = result(canvas, game);

        // The pause window is a UIWindowGameOver, with Resume, Retry and Menu wired to its own
        // methods.
        var pause = window<UIWindowGameOver>("GameOver UI", canvas);
        button("Resume", pause.transform, pause.resome);
        button("Retry", pause.transform, pause.retry);
        button("Menu", pause.transform, pause.menu);

        setSkill(canvas);
        setting(canvas);
        credit(canvas);

        // The window's own Animator serves as DoorAnim. CloseDoor calls ChangeShow after 0.5
        // seconds, and OpenDoor calls LoadingEnd after 0.5 seconds.
        var loading = window<UIWindowLoadingScreen>("Loading UI", canvas);
        loading.DoorAnim = loading.GetComponent<Animator>();
        clip(loading.gameObject, "CloseDoor", 0.5f, "ChangeShow");
        clip(loading.gameObject, "OpenDoor", 0.5f, "LoadingEnd");

        Ui("EventSystem", canvas, typeof(UnityEngine.EventSystems.EventSystem));
        Fill(canvas.gameObject);
    }

    static UIWindowOutgame outgame(Transform canvas, GameManager game)
    {
        // HeroStatus is ordered Level, Name, Style, Stats.
        var w = window<UIWindowOutgame>("Outgame UI", canvas);
        w.GoldText = text("Gold", w.transform);
        w.HeroStatus = new[] { text("Level", w.transform), text("Name", w.transform), text("Style", w.transform), text("Stats", w.transform) };
        w.expText = text("Exp", w.transform);
        w.HeroAnim = animation("Hero", w.transform, "Hero");
        w.HeroLevelUp = Ui("LevelUp", w.transform, typeof(UIButtonUpgrade)).GetComponent<UIButtonUpgrade>();
        label("UpgradeLabel", w.transform, "302");
        // Play opens the world map through GameManager. Setting finds its window by name at click
        // time, so the name must match "Setting UI" as built in setting.
        button("Play", w.transform, () => game.WindowWorldMap.open());
        button("Setting", w.transform, () => UIWindow.Get("Setting UI").open());
        button("Cheat", w.transform, game.goldCheat);
        button("Skills", w.transform, w.OpenSkillSelect);

        // The skill select clips slide the panel in and out; here the panel is shown or hidden.
        var controller = Ui("SkillSelect", w.transform, typeof(Animator));
        w.skillSelectController = controller.GetComponent<Animator>();
        var panel = Ui("Panel", controller.transform);
        panel.SetActive(false);
        // Both clips last 0.3 seconds and list the same panel; setting show to false makes Close
        // hide the panel instead of showing it.
        clip(controller, "Open", 0.3f, null).shows = new[] { panel };
        var close = clip(controller, "Close", 0.3f, null);
        close.shows = new[] { panel };
        close.show = false;
        button("Close", panel.transform, w.CloseSkillSelect);
        w.HeroStyleList = new SkillSelectStyle[3];
        for (int i = 0; i < 3; i++)
        {
            // style copies i, so each listener selects its own index 0, 1 or 2; i itself would
            // read 3 by the time any button is pressed.
            int style = i;
            var s = w.HeroStyleList[i] = Ui("Style_" + (i + 1), panel.transform, typeof(Image), typeof(Button), typeof(SkillSelectStyle)).GetComponent<SkillSelectStyle>();
            s.buttonImage = s.GetComponent<Image>();
            // Each style gets two button sprites and nine skill icons from SkillIcon/style1 to
            // style3, and OldSkillSelector indexes those nine.
            s.buttonSprites = Sprites("UI/style_button", 2);
            s.skillSprites = Sprites("SkillIcon/style" + (i + 1), 9);
            s.GetComponent<Button>().onClick.AddListener(() => s.SelectStyle(style));
        }
        // OldSkillSelector runs after the loop because it reads HeroStyleList and each style's
        // skillSprites.
        w.HeroSkillContents = SkillList(panel.transform);
        OldSkillSelector(panel.transform, w);
        return w;
    }

    static UIWindowWorldMap worldMap(Transform canvas)
    {
        // Although the parameter is named canvas, the caller passes the out-game window's
        // transform.
        var w = window<UIWindowWorldMap>("WorldMap UI", canvas);
        w.isAbleToCloseWithEsc = true;
        w.worldMap = Ui("Road", w.transform).transform;
        var map = w.gameObject.AddComponent<WorldmapUI>();
        map.TargetObj = (RectTransform)Ui("Target", w.transform).transform;
        map.StageClient = new SpriteAnimation[5];
        map.StageObj = new RectTransform[5];
        // There are five stages, and StageObj and StageClient share the stage index. Stage 2, for
        // example, uses the two sprites of UI/map_theme2 and a client animated with "Female 2".
        for (int i = 0; i < 5; i++)
        {
            var stage = Ui("Stage_" + (i + 1), w.transform, typeof(Image), typeof(Button), typeof(StageButton)).GetComponent<StageButton>();
            stage.ImageMap = stage.GetComponent<Image>();
            stage.CureSprites = Sprites("UI/map_theme" + (i + 1), 2);
            stage.GetComponent<Button>().onClick.AddListener(stage.startStage);
            map.StageObj[i] = (RectTransform)stage.transform;
            map.StageClient[i] = animation("Client", stage.transform, "Female " + (i + 1));
        }
        button("Back", w.transform, w.close);
        return w;
    }

    static void stageSelect(Transform canvas)
    {
        var w = window<UIWindowStageSelect>("StageSelect UI", canvas);
        w.isAbleToCloseWithEsc = true;
        w.titleText = text("Title", w.transform);
        w.worldDesc = Ui("Description", w.transform, typeof(Text), typeof(TypingText)).GetComponent<TypingText>();
        w.worldDesc.targetText = w.worldDesc.GetComponent<Text>();
        w.TextPercent = text("Percent", w.transform);
        w.stageCharacter = animation("Character", w.transform, "Female 1");
        w.PreviewParent = Ui("Preview", w.transform).transform;
        w.StageButtonList = new UIButtonStage[10];
        var stages = Ui("Stages", w.transform).transform;
        // Ten stage buttons sit under one Stages node, each with three button sprites and a number
        // from 1 to 10. GfxNum is cast to Text to set that number.
        for (int i = 0; i < 10; i++)
        {
            var b = w.StageButtonList[i] = Ui("Stage_" + (i + 1), stages, typeof(Image), typeof(Button), typeof(UIButtonStage)).GetComponent<UIButtonStage>();
            b.ImageStageButton = b.GetComponent<Image>();
            b.SpriteStage = Sprites("UI/stage_button", 3);
            b.GfxStage = Ui("Label", b.transform, typeof(Text), typeof(Shadow)).GetComponent<Text>();
            b.GfxNum = Ui("Number", b.transform, typeof(Text), typeof(Shadow)).GetComponent<Text>();
            ((Text)b.GfxNum).text = "" + (i + 1);
            b.GetComponent<Button>().onClick.AddListener(b.OnSelectStage);
        }
        w.TargetStage = (RectTransform)Ui("Target", w.transform).transform;
        button("Back", w.transform, w.close);
    }

    static UIWindowGame inGame(Transform canvas, GameManager game, CharacterPlayer player)
    {
        var w = window<UIWindowGame>("Ingame UI", canvas);
        Ui("Indicators", w.transform);
        w.WaveCount = text("WaveCount", w.transform);
        w.survivorsCount = text("Survivors", w.transform);
        w.ObjectiveText = text("Objective", w.transform);
        w.AlertText = text("Alert", w.transform);
        w.WarningImage = Ui<Image>("BossWarning", w.transform); // shown by BossWarning, the text inside it
        w.WarningText = text("Text", w.WarningImage.transform, "WARNING! Boss approaching");
        w.AttackButtonSprites = Sprites("UI/attack_button", 3);
        w.UIGo = Ui("Go", w.transform, typeof(GoUI)).GetComponent<GoUI>();
        w.StageProgress = Ui("Progress", w.transform, typeof(UIStageProgress)).GetComponent<UIStageProgress>();
        // NormalStageUIs and SitinStageUIs each hold one object.
        w.NormalStageUIs = new[] { button("Vehicle", w.transform, w.OnClickVehicleButton).gameObject };
        w.SitinStageUIs = new[] { text("SitinInfo", w.transform).gameObject };
        w.ItemButtons = new UIButtonItem[2];
        for (int i = 0; i < 2; i++)
        {
            // Two item buttons, each starting with the grenade item sprite.
            var item = w.ItemButtons[i] = Ui("Item_" + (i + 1), w.transform, typeof(Image), typeof(Button), typeof(UIButtonItem)).GetComponent<UIButtonItem>();
            item.ItemImage = item.GetComponent<Image>();
            item.TempItemImage = Sprite("UI/item_grenade");
            item.GetComponent<Button>().onClick.AddListener(item.OnClickItemButton);
        }
        // The joystick becomes the hero's controller and measures 200 by 200.
        player.controller = Ui("Joystick", w.transform, typeof(Image), typeof(JoyStickController)).GetComponent<JoyStickController>();
        ((RectTransform)player.controller.transform).sizeDelta = new Vector2(200, 200);
        var attack = Ui("Attack", w.transform, typeof(Image), typeof(UIButtonAttack)).GetComponent<UIButtonAttack>();
        // The attack listener looks the hero up through the CharacterManager singleton at press
        // time, not through the player passed in.
        attack.onClick.AddListener(() => Singleton<CharacterManager>.instance.Player.Attack());
        w.AttackButtonImage = attack.GetComponent<Image>();
        for (int i = 0; i < 3; i++)
        {
            // slotIndex 0 to 2 ties each skill button to its slot, and each shows the empty-slot
            // sprite until a skill fills it.
            var skill = Ui("Skill_" + (i + 1), w.transform, typeof(Image), typeof(Button), typeof(SkillButton)).GetComponent<SkillButton>();
            skill.slotIndex = i;
            skill.skillIcon = skill.GetComponent<Image>();
            skill.emptySprite = Sprite("UI/slot_empty");
            // The cooldown cover, shown while the skill cools: a fill over the icon and the seconds left.
            skill.coolTimeObject = Ui("CoolTime", skill.transform);
            skill.cooltimeImage = Ui<Image>("Fill", skill.coolTimeObject.transform);
            skill.coolTimeCountText = text("Count", skill.coolTimeObject.transform);
        }
        button("Pause", w.transform, game.OnClickPause);
        button("Follow", w.transform, w.OnClickFollowButton);
        var minimap = Ui("Minimap", w.transform, typeof(UIMinimapButton), typeof(Button)).GetComponent<UIMinimapButton>();
        minimap.GetComponent<Button>().onClick.AddListener(minimap.OnClickMinimapButton);
        minimap.ButtonTrans = (RectTransform)minimap.transform;
        // The minimap button is sized 310 by 155.
        minimap.ButtonTrans.sizeDelta = new Vector2(310f, 155f);
        var combo = Ui("Combo", w.transform, typeof(ComboText)).GetComponent<ComboText>();
        combo.countText = text("Count", combo.transform);
        // The combo clip has no trigger and calls resetCombo one second in.
        clip(combo.gameObject, null, 1f, "resetCombo");
        return w;
    }

    static UIWindowResult result(Transform canvas, GameManager game)
    {
        var w = window<UIWindowResult>("Result UI", canvas);
        // Index 0 is the clear sprite and index 1 the defeated one; ObjText likewise holds
        // Continue and then Resume.
        w.clearDefeatedSprites = new[] { Sprite("UI/result_clear"), Sprite("UI/result_defeated") };
        w.clearImage = Ui<Image>("Clear", w.transform);
        w.RankSprites = Sprites("UI/rank", 5);
        w.SpritesButton = Sprites("UI/result_button", 2);
        w.ObjText = new[] { text("Continue", w.transform, "CONTINUE").gameObject, text("Resume", w.transform, "RESUME").gameObject };
        w.RankImage = Ui("Rank", w.transform, typeof(Image), typeof(Animation)).GetComponent<Image>();
        w.ImageButton = button("Next", w.transform, game.OnClickContinue).GetComponent<Image>();
        // The assignment inside the argument makes DonatePanel the parent of its Donate button.
        button("Donate", (w.DonatePanel = Ui("DonatePanel", w.transform)).transform, w.OnClickDonate);
        return w;
    }

    static void setSkill(Transform canvas)
    {
        var w = window<UIWindowSetSkill>("SetSkill UI", canvas);
        w.isAbleToCloseWithEsc = true;
        w.skillIconImage = Ui<Image>("Icon", w.transform);
        w.slots = new GameObject[3];
        for (int i = 0; i < 3; i++)
        {
            // Slot indices run 0 to 2, and each slot starts with the empty icon sprite.
            var slot = Ui("Slot_" + (i + 1), w.transform, typeof(Image), typeof(Button), typeof(SelectSkillSlot)).GetComponent<SelectSkillSlot>();
            slot.slotIndex = i;
            slot.iconImage = slot.GetComponent<Image>();
            slot.emptyIcon = Sprite("UI/slot_empty");
            slot.GetComponent<Button>().onClick.AddListener(slot.setSlot);
            w.slots[i] = slot.gameObject;
        }
        button("Close", w.transform, w.close);
        // UIWindowSetSkill.instance is set only in its Awake, so the editor left the window active
        // in the scene; the clip of the scene's start switches it off once it has woken.
        w.gameObject.SetActive(true);
        // With time 0 and no method, the clip hides SetSkill UI as soon as it runs. It lives on a
        // separate canvas child, so hiding the window does not switch the clip off with it.
        var hide = clip(Ui("SetSkill Start", canvas), null, 0f, null);
        hide.shows = new[] { w.gameObject };
        hide.show = false;
    }

    static void setting(Transform canvas)
    {
        var w = window<UIWindowSetting>("Setting UI", canvas);
        w.isAbleToCloseWithEsc = true;
        // Index 0 is Korean and index 1 English, and Selected starts as a child of Korean.
        w.rtLanguages = new[] { (RectTransform)Ui("Korean", w.transform).transform, (RectTransform)Ui("English", w.transform).transform };
        w.rtSelected = (RectTransform)Ui("Selected", w.rtLanguages[0]).transform;
        button("LanguageLeft", w.transform, w.OnClickLanguageLeft);
        button("LanguageRight", w.transform, w.OnClickLanguageRight);
        w.BGMSlider = Ui<Slider>("BGM", w.transform);
        // Both sliders ignore the value passed in and have the window reload from the slider
        // itself.
        w.BGMSlider.onValueChanged.AddListener(v => w.ReloadBGMSlider());
        w.SFXSlider = Ui<Slider>("SFX", w.transform);
        w.SFXSlider.onValueChanged.AddListener(v => w.ReloadSFXSlider());
        button("UserID", w.transform, w.OnClickUserIDCopy);
        button("Credits", w.transform, () => UIWindow.Get("Credit UI").open());
        // The Discord button has no listener of its own, and its label uses text id 2003.
        label("Discord", button("Discord", w.transform, null).transform, "2003");
        label("DiscordJoin", w.transform, "2004");
        button("Close", w.transform, w.close);
        Ui("Clipboard", w.transform, typeof(ClipboardExample));
    }

    static void credit(Transform canvas)
    {
        // Credits use a plain UIWindow, and the list gets a CanvasGroup for its fade.
        var w = window<UIWindow>("Credit UI", canvas);
        w.isAbleToCloseWithEsc = true;
        var list = CreditList(w.transform);
        list.canvasGroup = list.gameObject.AddComponent<CanvasGroup>();
    }
}

public static partial class Scenes
{
    /// <summary>The hero screen's skill list: a scroll view whose content holds one skill row to copy.</summary>
    static ScrollContentsSkill SkillList(Transform parent)
    {
        // The list is 600 by 500 with cells 100 high, so five rows fit its height.
        var list = Ui("SkillList", parent, typeof(NSScrollRect), typeof(ScrollContentsSkill)).GetComponent<ScrollContentsSkill>();
        ((RectTransform)list.transform).sizeDelta = new Vector2(600, 500);
        list.scrollRect = list.GetComponent<NSScrollRect>();
        list.scrollRect.content = (RectTransform)Ui("Content", list.transform).transform;
        list.cellHeight = 100f;
        // The row is registered as the prefab Prefabs/UI/SkillCell, and the list keeps that
        // prefab's ScrollSkillCell as the cell to copy.
        list.cellPrefab = Prefab("Prefabs/UI/SkillCell", root =>
        {
            var cell = root.AddComponent<ScrollSkillCell>();
            cell.buttonImage = Ui("Upgrade", root.transform, typeof(Image), typeof(Button)).GetComponent<Image>();
            cell.buttonImage.GetComponent<Button>().onClick.AddListener(cell.OnClickUpgrade);
            cell.buttonSprites = Sprites("UI/upgrade_button", 3);
            cell.equipButton = button("Equip", root.transform, cell.openSettingActiveSkill);
            cell.equipButtonGameObject = cell.equipButton.gameObject;
            cell.equipSprites = Sprites("UI/equip_button", 2);
            cell.textSkillName = text("Name", root.transform);
            cell.textSkillDescription = text("Description", root.transform);
            cell.textSkillEffect = text("Effect", root.transform);
            cell.textLevel = text("Level", root.transform);
            // The Price and LevelUp texts sit inside the upgrade button, and the Shadow goes on
            // the price text.
            cell.textPrice = text("Price", cell.buttonImage.transform);
            cell.textLevelUp = text("LevelUp", cell.buttonImage.transform);
            cell.shadow = cell.textPrice.gameObject.AddComponent<Shadow>();
            Fill(root);
        }, true).GetComponent<ScrollSkillCell>();
        return list;
    }

    /// <summary>The older skill selector left on the panel: each style's active skills as items (a press selects
    /// the item and redraws the style's items) and three active slots that take the selected item.</summary>
    static void OldSkillSelector(Transform panel, UIWindowOutgame w)
    {
        // Each row lists one style's skill indices into its nine icons, and locks gives each
        // item's LevelLock at the same position. Style 1 (the second row), for example, gets
        // Item_3, Item_6 and Item_9, with locks 3, 9 and 18.
        int[][] skills = { new[] { 2, 4, 8 }, new[] { 2, 5, 8 }, new[] { 6, 7, 8 } };
        int[][] locks = { new[] { 3, 7, 18 }, new[] { 3, 9, 18 }, new[] { 12, 15, 18 } };
        for (int s = 0; s < 3; s++)
        {
            var style = w.HeroStyleList[s];
            style.skillButton = new SkillSelectItem[3];
            for (int k = 0; k < 3; k++)
            {
                int idx = skills[s][k];
                var item = style.skillButton[k] = Ui("Item_" + (idx + 1), style.transform, typeof(Image), typeof(Button), typeof(SkillSelectItem)).GetComponent<SkillSelectItem>();
                item.skillStyle = s;
                item.LevelLock = locks[s][k];
                item.ButtonBg = item.GetComponent<Image>();
                item.SpriteBg = Sprites("UI/skill_item", 2);
                item.ActiveBg = Ui<Image>("ActiveBg", item.transform);
                item.SpriteActive = Sprites("UI/skill_item_active", 3);
                item.SkillIcon = Ui<Image>("Icon", item.transform);
                item.SkillIcon.sprite = style.skillSprites[idx];
                item.TextLevel = text("Level", item.transform);
                // items is this style's own array, so a press redraws only that style's three
                // items.
                var items = style.skillButton;
                item.GetComponent<Button>().onClick.AddListener(() =>
                {
                    item.Select(idx);
                    // skills[items[i].skillStyle][i] is the same skill index that item i was built
                    // with.
                    for (int i = 0; i < items.Length; i++) items[i].Reload(skills[items[i].skillStyle][i]);
                });
            }
        }
        for (int i = 0; i < 3; i++)
        {
            int slot = i;
            // Three active slots; each copies its index for the listener and gets an empty
            // ActiveSlotPrompt clip on its Animation.
            var active = Ui("ActiveSlot_" + (i + 1), panel, typeof(Image), typeof(Button), typeof(Animation), typeof(SkillSelectActive)).GetComponent<SkillSelectActive>();
            active.buttonImage = active.GetComponent<Image>();
            active.buttonSprites = Sprites("UI/active_slot", 2);
            active.iconIamge = Ui<Image>("Icon", active.transform);
            active.GetComponent<Animation>().clip = new AnimationClip { name = "ActiveSlotPrompt" };
            active.GetComponent<Button>().onClick.AddListener(() => active.OnClickSkill(slot));
        }
    }

    /// <summary>The credits: one rolling row in a scroll view that fades as it rises.</summary>
    static ScrollContentCredit CreditList(Transform parent)
    {
        // One Row node holding a single Names text sits in the scroll content.
        var list = Ui("Credits", parent, typeof(NSScrollRect), typeof(ScrollContentCredit)).GetComponent<ScrollContentCredit>();
        list.scrollRect = list.GetComponent<NSScrollRect>();
        list.scrollRect.content = (RectTransform)Ui("Content", list.transform).transform;
        text("Names", Ui("Row", list.scrollRect.content, typeof(ScrollCell)).transform, "Thanks for playing!");
        return list;
    }
}
