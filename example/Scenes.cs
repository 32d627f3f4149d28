/*
 * Builds the two scenes in code. Load registers the sprite-sheet names, prefabs and maps the first
 * time only, then hands the splash or game builder to EngineHost.LoadScene. Program calls Load at
 * start and again whenever the engine asks for a level. Game creates the cameras, the managers,
 * the hidden in-game root with the hero, and the canvas, then links them through fields. The
 * window layout itself comes from the other Scenes part.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using static Kit;

/// <summary>
/// Host part, not the game's: the two scenes that the editor held, built in code. Level 0 is the
/// splash; level 1 the game: cameras, the managers with their inspector data, the in-game field
/// with the hero, and the canvas with every window, named as the scripts look them up.
/// </summary>
public static partial class Scenes
{
    public static void Load(int level)
    {
        // @GoldText is the first prefab RegisterAll adds, so finding it means registration has
        // already run. This keeps the switch from splash to game from registering everything
        // twice.
        if (Resources.Load<GameObject>("Prefabs/@GoldText") == null)
        {
            EngineHost.SpriteNames["Sprites/Indicator"] = new[] { "indicator_enemy", "indicator_civilian", "indicator_item", "indicator_bunker" };
            characterFrames();
            Prefabs.RegisterAll();
            Maps.RegisterMaps();
        }
        // Level 0 builds the splash and any other level builds the game. The cast gives the
        // conditional one delegate type for both method groups.
        EngineHost.LoadScene(level == 0 ? (Action)Splash : Game);
    }

    /// <summary>The frame names of the character sprite sheets: two frames of each clip the scripts play.</summary>
    static void characterFrames()
    {
        // Sixteen clips times two frames gives 32 names per sheet, such as "Idle_0" and "Idle_1".
        var frames = new List<string>();
        foreach (var clip in new[] { "Idle", "Walk", "Damage", "Attack", "Attack2", "Attack4", "Charge", "ChargeAttack", "KickAttack",
                                     "MegaFist", "Punch", "PunchAttack", "PunchAttack1", "PunchAttack5", "SkillKick", "player" })
        {
            frames.Add(clip + "_0");
            frames.Add(clip + "_1");
        }
        var sheets = new List<string> { "Hero", "Rescue" };
        // Besides Hero and Rescue, eight numbers of four sheets each add 32 sheets, 34 in all,
        // each stored under Sprites/Character/. ToArray gives each sheet its own array.
        for (int i = 1; i <= 8; i++) sheets.AddRange(new[] { "Female " + i, "InfectoFemale " + i, "Male " + i, "InfectoMale " + i });
        foreach (var sheet in sheets) EngineHost.SpriteNames["Sprites/Character/" + sheet] = frames.ToArray();
    }

    static void Splash()
    {
        Node<Camera>("Main Camera", null).tag = "MainCamera";
        // One node carries the audio source, the sprite renderer, the splash script and the clip.
        // The clip plays the sound at 0.5 seconds and calls LoadScene at 2 seconds, its full
        // length.
        var splash = Node("Splash", null, typeof(AudioSource), typeof(SpriteRenderer), typeof(UISplash), typeof(ClipEvents)).GetComponent<UISplash>();
        splash.audioSource = splash.GetComponent<AudioSource>();
        splash.spriteRenderer = splash.GetComponent<SpriteRenderer>();
        splash.acCalnotix = Resources.Load<AudioClip>("Sounds/splash");
        splash.sprites = Sprites("Splash/splash", 10);
        var clip = splash.GetComponent<ClipEvents>();
        clip.times = new[] { 0.5f, 2f };
        clip.methods = new[] { "PlaySound", "LoadScene" };
        clip.animatedField = "splashTimer";
        clip.length = 2f;
    }

    static void Game()
    {
        // CameraFollow later goes on this rig rather than on the camera. Following therefore moves
        // the rig while the camera keeps its local z of -10 and its orthographic size of 6.
        var rig = Node("Camera Rig", null, typeof(Animation));
        var camera = Node<Camera>("Main Camera", rig.transform);
        camera.tag = "MainCamera";
        camera.orthographic = true;
        camera.orthographicSize = 6f;
        camera.transform.localPosition = new Vector3(0, 0, -10);
        var fog = Node<FogCamera>("Fog", camera.transform);
        fog.FogMaterial = Resources.Load<Material>("Materials/Fog");
        var minimapCamera = Node<Camera>("Minimap Camera", null);
        minimapCamera.orthographic = true;
        var minimap = minimapCamera.gameObject.AddComponent<MinimapCamera>();
        minimap.targetCamera = minimapCamera;

        // Managers, as the editor put them in the scene with their inspector data.
        var managers = Node("Managers", null).transform;
        Editor(Node<ResourcesManager>("ResourcesManager", managers));
        Editor(Node<StatManager>("StatManager", managers));
        Node<UIWindowManager>("UIWindowManager", managers);
        audio(managers);
        Node<TextManager>("TextManager", managers);
        Node<EffectManager>("EffectManager", managers);
        Node<TextBalloonManager>("TextBalloonManager", managers);
        Node("InGameFadeManager", managers, typeof(Animation), typeof(InGameFadeManager));
        Node("FlashEffectManager", managers, typeof(Animation), typeof(FlashEffectManager));
        Editor(Node<LevelDownloader>("LevelDownloader", managers));

        // InGame starts inactive and the hero is built under it, so both stay hidden until
        // something switches InGame on.
        var inGame = Node("InGame", null);
        inGame.SetActive(false);
        var field = Node("Field", inGame.transform);
        var player = Prefabs.Player(inGame.transform);

        // CharacterManager is created after the hero because it takes the hero as Player. Its
        // character prefabs come from Prefabs.Characters.
        var characters = Node<CharacterManager>("CharacterManager", managers);
        characters._prefabs = Prefabs.Characters();
        characters.Player = player;
        Node<FollowUItoRenderer>("FollowUItoRenderer", managers);
        // camera.transform.parent is the rig created above.
        var follow = camera.transform.parent.gameObject.AddComponent<CameraFollow>();
        follow.targetCamera = camera;
        follow.playerTransform = player.transform;
        follow.Fog = fog;
        minimap.playerTransform = player.transform;

        var game = Node<GameManager>("GameManager", null);
        game.InGame = inGame;
        game.ingameFieldTransform = field.transform;
        // InAppPurchase goes on the GameManager's own node.
        game.AppPurchase = game.gameObject.AddComponent<InAppPurchase>();

        var canvas = Ui("Canvas", null).transform;
        Windows(canvas, game, player);
    }

    static void audio(Transform parent)
    {
        var audio = Node<AudioManager>("AudioManager", parent);
        audio.ingameBGM = Resources.Load<AudioClip>("Sounds/bgm_ingame");
        audio.outgameBGM = Resources.Load<AudioClip>("Sounds/bgm_outgame");
        audio.titleBGM = Resources.Load<AudioClip>("Sounds/bgm_title");
        clips(audio.effectBgmSound, typeof(AudioManager.BackgroundEffectSoundType));
        clips(audio.playerSound, typeof(AudioManager.PlayerSoundType));
        clips(audio.buttonSound, typeof(AudioManager.ButtonEffectSoundType));
        clips(audio.voiceSound, typeof(AudioManager.CivilianVoice));
    }

    static void clips(List<AudioClip> list, Type names)
    {
        // Loads "Sounds/<name>" for each enum name. Enum.GetNames lists names in order of value,
        // so for an enum numbered from 0, the clip at index n belongs to value n. A missing file
        // leaves null in its slot, which keeps the later indices aligned.
        foreach (var name in Enum.GetNames(names)) list.Add(Resources.Load<AudioClip>("Sounds/" + name));
    }
}
