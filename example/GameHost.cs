/*
 * Drives the simulated game from a text script. Run reads one command per line and hands it to
 * Execute, which dispatches to frame stepping, pointer and joystick input, key presses and GUI
 * clicks added to EngineHost's lists, and the show and look reports written to the output writer.
 * Objects are named by slash paths from an active root, where "name#n" picks the n-th active child
 * of that name. numbered and relative print names in the same form, so a name from a report can be
 * used as a path step. A failing command prints an error line and the script goes on.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// Host part, not the game's: runs the frames and reads the player's typed commands, one a line,
/// printing what a player would see.
/// </summary>
public class GameHost
{
    /// <summary>
    /// One simulated frame at 60 frames a second; each tick calls EngineHost.Step with this much
    /// time, so "tick 30" advances half a second.
    /// </summary>
    public const float FrameTime = 1f / 60f;
    readonly TextWriter m_out;

    public GameHost(TextWriter output)
    {
        m_out = output;
    }

    public void Run(TextReader input)
    {
        string line;
        while ((line = input.ReadLine()) != null)
        {
            if (!Execute(line)) break;
        }
        // Reached at the end of input as well as after a quit command, so the host is shut down in
        // both cases.
        EngineHost.Quit();
    }

    /// <summary>Runs one command; false on quit.</summary>
    public bool Execute(string line)
    {
        line = line.Trim();
        // Blank lines and lines starting with # are script comments and are skipped.
        if (line.Length == 0 || line.StartsWith("#")) return true;
        // Only the first space separates the command. The rest keeps its inner spaces because
        // object paths may contain them: "click Canvas/Title UI/Start" gives the command "click"
        // and the rest "Canvas/Title UI/Start".
        int space = line.IndexOf(' ');
        string command = space < 0 ? line : line.Substring(0, space);
        string rest = space < 0 ? "" : line.Substring(space + 1).Trim();
        try
        {
            switch (command)
            {
                // A bare "tick" runs one frame; a count that is not a number throws, and the catch
                // below reports it.
                case "tick": Tick(rest.Length == 0 ? 1 : int.Parse(rest)); break;
                // click sends both down and up; press and release split them, so a held press can
                // span ticks.
                case "click": click(rest, true, true); break;
                case "press": click(rest, true, false); break;
                case "release": click(rest, false, true); break;
                case "stick": stick(rest); break;
                // Key names are matched ignoring case, so "key space" adds KeyCode.Space.
                case "key": EngineHost.KeysDown.Add((KeyCode)Enum.Parse(typeof(KeyCode), rest, true)); break;
                case "show": Show(); break;
                case "look": look(rest); break;
                case "gui": EngineHost.GuiClicks.Add(rest); break;
                case "quit": return false;
                default: m_out.WriteLine("unknown command: " + command); break;
            }
        }
        catch (Exception e) when (!(e is OutOfMemoryException))
        {
            // Any failing command, such as an unknown object or a bad number, becomes one error
            // line and the script continues; out-of-memory is not caught.
            m_out.WriteLine("error: " + e.Message);
            if (EngineHost.Verbose) Console.Error.WriteLine(e);
        }
        return true;
    }

    public void Tick(int frames)
    {
        for (int i = 0; i < frames; i++) EngineHost.Step(FrameTime);
    }

    /// <summary>Finds an active object by its path from a root, "Canvas/Title UI/Start".</summary>
    public static GameObject Find(string path)
    {
        // The first part must name an active root; each later part goes one level down through
        // child. If several roots share the name, the next one is tried when the path fails under
        // the first.
        string[] parts = path.Split('/');
        foreach (var root in EngineHost.SceneObjects)
        {
            if (root.transform.parent != null || root.name != parts[0] || !root.activeInHierarchy) continue;
            Transform t = root.transform;
            for (int i = 1; i < parts.Length && t != null; i++) t = child(t, parts[i]);
            if (t != null) return t.gameObject;
        }
        return null;
    }

    /// <summary>The active child of that name; "name#n" is the n-th active child of that name.</summary>
    static Transform child(Transform parent, string name)
    {
        int hash = name.LastIndexOf('#');
        // A "#" at index 0 belongs to the name. A suffix that is not a number leaves n at 1 and
        // the name whole, so "Item#x" looks for a child with that literal name.
        int n = hash > 0 && int.TryParse(name.Substring(hash + 1), out int k) ? k : 1;
        // The suffix is stripped when it picks a later sibling or is an explicit "#1": "Slot#2"
        // looks for "Slot" with n = 2.
        if (hash > 0 && n != 1 || name.EndsWith("#1")) name = name.Substring(0, hash);
        for (int i = 0; i < parent.childCount; i++)
        {
            var c = parent.GetChild(i);
            // Only active children are counted, as in numbered, so "Slot#2" is the second active
            // Slot even when an inactive Slot sits between them.
            if (c.name == name && c.gameObject.activeInHierarchy && --n == 0) return c;
        }
        return null;
    }

    /// <summary>Splits "PATH [METHOD [ARG]]" where the path may hold spaces: the longest prefix that names an active object.</summary>
    static GameObject target(string rest, out string method, out string arg)
    {
        string[] words = rest.Split(' ');
        // Longest prefix first. For "Canvas/Title UI/Start OnClick 3", the whole string and the
        // first three words fail, two words name the object, "OnClick" becomes the method and "3"
        // the argument.
        for (int n = words.Length; n > 0; n--)
        {
            var go = Find(string.Join(" ", words, 0, n));
            if (go == null) continue;
            method = n < words.Length ? words[n] : null;
            // Everything after the method is one argument with its spaces kept; ClipEvents.Send
            // converts it to the method's parameter type.
            arg = n + 1 < words.Length ? string.Join(" ", words, n + 1, words.Length - n - 1) : null;
            return go;
        }
        throw new ArgumentException("no active object " + rest);
    }

    void click(string rest, bool down, bool up)
    {
        var go = target(rest, out string method, out string arg);
        // With a method name the call goes to the object's components by reflection, and no
        // pointer events are sent.
        if (method != null)
        {
            if (!ClipEvents.Send(go, method, arg)) m_out.WriteLine("no method " + method + " on " + go.name);
            return;
        }
        var data = pointer(go, Vector2.zero);
        // All handlers get one event data at the object's own position. Release brings both up and
        // click, so a press followed by a release acts as one click.
        if (down) foreach (var h in go.GetComponents<IPointerDownHandler>()) h.OnPointerDown(data);
        if (up)
        {
            foreach (var h in go.GetComponents<IPointerUpHandler>()) h.OnPointerUp(data);
            foreach (var h in go.GetComponents<IPointerClickHandler>()) h.OnPointerClick(data);
        }
    }

    static PointerEventData pointer(GameObject go, Vector2 offset)
    {
        var data = new PointerEventData(EventSystem.current);
        // The Vector3 position is cast to Vector2, dropping z; only position takes the offset, and
        // pressPosition stays at the object.
        data.position = (Vector2)go.transform.position + offset;
        data.pressPosition = go.transform.position;
        return data;
    }

    void stick(string rest)
    {
        string[] xy = rest.Split(' ');
        // Both axes are required and parsed with the invariant culture, so "stick 0.5 -1" reads
        // the same under any locale.
        var analog = new Vector2(float.Parse(xy[0], CultureInfo.InvariantCulture), float.Parse(xy[1], CultureInfo.InvariantCulture));
        var joystick = UnityEngine.Object.FindObjectOfType<JoyStickController>();
        if (joystick == null) throw new ArgumentException("no joystick on screen");
        var rt = (RectTransform)joystick.transform;
        // The stick value is scaled by half the joystick's width: with sizeDelta.x 200, "stick 1
        // 0" puts the pointer 100 units right of the centre.
        var data = pointer(joystick.gameObject, analog * (rt.sizeDelta.x / 2f));
        // A zero stick is the release; any other value presses and drags again, so each stick
        // command sets a new direction.
        if (analog == Vector2.zero)
        {
            joystick.OnPointerUp(data);
            return;
        }
        joystick.OnPointerDown(data);
        joystick.OnDrag(data);
    }

    public void Show()
    {
        // Every transform gets its depth-first index from the roots. Windows are printed highest
        // index first, so the one later in the hierarchy comes first; a window without an index
        // sorts as 0.
        var order = new Dictionary<Transform, int>();
        foreach (var root in EngineHost.SceneObjects.Where(g => g.transform.parent == null)) number(root.transform, order);
        var windows = UnityEngine.Object.FindObjectsOfType<UIWindow>().Where(w => w.gameObject.activeInHierarchy)
            .OrderByDescending(w => order.TryGetValue(w.transform, out int i) ? i : 0);
        foreach (var window in windows) print(window.name, window.transform);
        // Empty labels are skipped, and line breaks become " | " so each label stays on one line.
        foreach (var label in EngineHost.GuiLabels.Where(l => l.Length > 0)) m_out.WriteLine("[GUI] " + label.Replace("\n", " | "));
        var splash = UnityEngine.Object.FindObjectOfType<UISplash>();
        if (splash != null) m_out.WriteLine("[Splash] " + splash.spriteRenderer.sprite.name);
        var game = UnityEngine.Object.FindObjectOfType<GameManager>();
        // Without a GameManager, only the windows, GUI labels and splash are shown.
        if (game == null) return;
        // The stage's bunkers (the count over the door, the HP bar's text), the escape point and the
        // vehicle's seats and HP bar when shown, and where zombies stand.
        foreach (var bunker in UnityEngine.Object.FindObjectsOfType<Bunker>())
            if (bunker.bunkerInformation != null) m_out.WriteLine("bunker " + bunker.populationCountText.text + " inside  hp " + bunker.bunkerInformation.bunkerHPText.text);
        foreach (var point in UnityEngine.Object.FindObjectsOfType<EscapePoint>())
            m_out.WriteLine(string.Format(CultureInfo.InvariantCulture, "escape point {0:0},{1:0}", point.transform.position.x, point.transform.position.y));
        foreach (var v in UnityEngine.Object.FindObjectsOfType<VehicleUI>())
            m_out.WriteLine(string.Format(CultureInfo.InvariantCulture, "vehicle seats {0}  hp {1:0}%", v.SeatImageList.Count(i => i.gameObject.activeInHierarchy), v.VehicleHP.fillAmount * 100));
        var characters = Singleton<CharacterManager>.instance;
        var hero = characters.Player;
        if (characters.ZombieList.Count > 0)
            m_out.WriteLine("zombies at " + string.Join(" ", characters.ZombieList.Select(z => string.Format(CultureInfo.InvariantCulture, "{0:0},{1:0}", z.cachedTransform.position.x, z.cachedTransform.position.y))));
        // Positions are rounded to whole units; the player's state is appended only while the hero
        // object is active.
        m_out.WriteLine(string.Format(CultureInfo.InvariantCulture, "gold {0}  level {1}  stage {2}  state {3}  zombies {4}  civilians {5}  rescued {6}{7}",
            game.Gold, Singleton<LevelManager>.instance.getHeroLevel(), game.currentStageNumber, game.state,
            characters.ZombieList.Count, characters.CivilList.Count, game.RescueCount,
            hero != null && hero.gameObject.activeInHierarchy ? "  player " + hero.GetState() : ""));
        // The field and hero lines are printed only while the in-game window is active.
        if (!game.WindowInGame.gameObject.activeInHierarchy) return;
        // What the field shows over the characters: damage and gold popups, enemy HP bars; then the hero.
        foreach (Transform t in game.ingameFieldTransform)
        {
            if (!t.gameObject.activeInHierarchy) continue;
            var bar = t.GetComponent<EnemyHP>();
            var texts = t.GetComponentsInChildren<Text>().Where(x => x.text != "").Select(x => x.text);
            // A child with an EnemyHP shows its full bar as a whole percent, so fillAmount 0.5
            // gives 50; any other child lists its non-empty texts.
            if (bar != null || texts.Any()) m_out.WriteLine("  " + t.name + ": " + (bar != null ? bar.enemyHPFull.fillAmount.ToString("P0", CultureInfo.InvariantCulture) : string.Join(" ", texts)));
        }
        var map = ((RectTransform)UnityEngine.Object.FindObjectOfType<UIMinimapButton>().transform).sizeDelta;
        m_out.WriteLine(string.Format(CultureInfo.InvariantCulture, "hero {0:0.0},{1:0.0}  hp {2:0}  kills {3}  camera {4:0.0},{5:0.0}  indicators {6}  minimap {7}x{8}",
            hero.cachedTransform.position.x, hero.cachedTransform.position.y, hero.GetHP(), game.killCount, Camera.main.transform.position.x,
            Camera.main.transform.position.y, UnityEngine.Object.FindObjectsOfType<DangerIndicator>().Length, map.x, map.y));
    }

    /// <summary>What a player sees of one object: its picture and fill, tint, button (on/off), slider value,
    /// sound, fade (CanvasGroup alpha) and active children.</summary>
    void look(string path)
    {
        // Unlike target, the whole argument is the path, so names with spaces need no splitting.
        var go = Find(path) ?? throw new ArgumentException("no active object " + path);
        var parts = new List<string>();
        var graphic = go.GetComponent<Graphic>();
        var image = go.GetComponent<Image>();
        // An Image's sprite comes first; the SpriteRenderer is used when there is no Image or its
        // sprite is null.
        var sprite = image?.sprite ?? go.GetComponent<SpriteRenderer>()?.sprite;
        if (sprite != null) parts.Add("sprite " + sprite.name);
        // Only values that differ from the default are listed: a fill below 1 and a colour other
        // than white.
        if (image != null && image.fillAmount < 1f) parts.Add("fill " + image.fillAmount.ToString("0.###", CultureInfo.InvariantCulture));
        if (graphic != null && graphic.color != Color.white) parts.Add("color " + graphic.color);
        // A Selectable is "on" only when it is both interactable and enabled; a Slider adds its
        // value.
        foreach (var b in go.GetComponents<Selectable>()) parts.Add((b.interactable && b.enabled ? "on" : "off") + (b is Slider s ? " " + s.value.ToString("0.##", CultureInfo.InvariantCulture) : ""));
        foreach (var a in go.GetComponents<AudioSource>()) parts.Add((a.isPlaying ? "playing " + a.clip?.name : "silent") + " volume " + a.volume.ToString("0.##", CultureInfo.InvariantCulture));
        var group = go.GetComponent<CanvasGroup>();
        if (group != null) parts.Add("alpha " + group.alpha.ToString("0.##", CultureInfo.InvariantCulture));
        // activeSelf is enough here, because Find returns only objects that are active in the
        // hierarchy.
        var children = Enumerable.Range(0, go.transform.childCount).Select(i => go.transform.GetChild(i).gameObject).Where(c => c.activeSelf).Select(c => c.name);
        if (children.Any()) parts.Add("children " + string.Join(", ", children));
        m_out.WriteLine(path + ": " + string.Join("; ", parts));
    }

    /// <summary>A window's active texts; what a text can't say: a gauge's fill, the icon a button shows, the result's pictures.</summary>
    void print(string title, Transform root)
    {
        m_out.WriteLine("[" + title + "]");
        foreach (var text in root.GetComponentsInChildren<Text>())
        {
            // GetComponentsInChildren without includeInactive already leaves out inactive objects;
            // disabled or empty texts are skipped as well.
            if (!text.enabled || string.IsNullOrEmpty(text.text)) continue;
            m_out.WriteLine("  " + relative(text.transform, root) + ": " + text.text.Replace("\n", " | "));
        }
        foreach (var image in root.GetComponentsInChildren<Image>())
        {
            if (!image.enabled) continue;
            // A partly filled image is a gauge and shows only its fill. A full image with a sprite
            // and a pointer-down handler is treated as a button and shows its sprite name in angle
            // brackets.
            if (image.fillAmount < 1f) m_out.WriteLine("  " + relative(image.transform, root) + ": fill " + image.fillAmount.ToString("0.00", CultureInfo.InvariantCulture));
            else if (image.sprite != null && image.GetComponent<IPointerDownHandler>() != null) m_out.WriteLine("  " + relative(image.transform, root) + ": <" + image.sprite.name + ">");
            // Pictures that tell the outcome (the result's clear or defeated title and its rank).
            else if (image.sprite != null && (image.name == "Clear" || image.name == "Rank")) m_out.WriteLine("  " + image.name + ": " + image.sprite.name);
        }
    }

    static void number(Transform t, Dictionary<Transform, int> order)
    {
        // Pre-order numbering: order.Count is the next free index, so a root A with children B and
        // C gives A 0, B 1, C 2, and the next root gets 3.
        order[t] = order.Count;
        for (int i = 0; i < t.childCount; i++) number(t.GetChild(i), order);
    }

    static string relative(Transform t, Transform root)
    {
        string path = numbered(t);
        // The path is built upward and stops below root, so window texts print relative to their
        // window.
        for (var p = t.parent; p != null && p != root; p = p.parent) path = numbered(p) + "/" + path;
        return path;
    }

    /// <summary>The name, with "#n" where active siblings share it.</summary>
    static string numbered(Transform t)
    {
        // n is t's place among active siblings of the same name, and same is how many there are.
        // The second of three active Slots gives "Slot#2", a lone one gives plain "Slot", and an
        // object without a parent is never numbered.
        int n = 0, same = 0;
        for (int i = 0; t.parent != null && i < t.parent.childCount; i++)
        {
            var c = t.parent.GetChild(i);
            if (c.name != t.name || !c.gameObject.activeInHierarchy) continue;
            same++;
            if (c == t) n = same;
        }
        return same > 1 ? t.name + "#" + n : t.name;
    }
}
