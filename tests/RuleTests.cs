using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>The engine stand-in is process-global: every in-process test runs in this one collection, one at a time.</summary>
[CollectionDefinition("engine", DisableParallelization = true)]
public class EngineCollection { }

/// <summary>
/// The rules the game's own classes carry (UIWindow, ObjectPool, QuadTree, ToEnum), and the engine
/// behaviours the scripts rest on, shown through the game's scripts, in-process over stand-in frames.
/// The game's registries are static, so each test names its windows and pool keys after itself.
/// </summary>
[Collection("engine")]
public class RuleTests
{
    /// <summary>A window that logs its hooks with whether its object was active then; it may refuse.</summary>
    class Probe : UIWindow
    {
        /// <summary>
        /// Each hook is logged with activeSelf at that moment, so a test can tell that OnBeforeOpen
        /// runs while the object is still off and OnAfterOpen runs once it is on.
        /// </summary>
        public List<string> log = new List<string>();
        /// <summary>
        /// Setting either flag to false makes the matching hook refuse. When the flag is true, the
        /// base hook's own answer still decides.
        /// </summary>
        public bool allowOpen = true, allowClose = true;
        public override bool OnBeforeOpen() { log.Add("before " + gameObject.activeSelf); return allowOpen && base.OnBeforeOpen(); }
        /// <summary>
        /// Unity calls this on activation, so its place in the log between the two open hooks shows
        /// where open() switches the object on.
        /// </summary>
        void OnEnable() { log.Add("enable"); }
        public override void OnAfterOpen() { log.Add("after " + gameObject.activeSelf); base.OnAfterOpen(); }
        public override bool OnBeforeClose() { log.Add("close"); return allowClose && base.OnBeforeClose(); }
    }

    class Spot : IQuadTreeObject
    {
        public Vector2 p;
        /// <summary>
        /// p is set once, before Insert, so the brute-force filter and the tree see the same point.
        /// </summary>
        public Vector2 GetPosition() { return p; }
        public Color GetColliderColor() { return Color.white; }
    }

    /// <summary>A window as the scene holds it: inactive, so it never had Awake.</summary>
    static T Window<T>(string name) where T : UIWindow
    {
        var go = new GameObject(name);
        // The object is switched off before the component is added, so Unity holds back its Awake
        // and OnEnable. The first test checks that UIWindow.Get still finds such a window by its
        // object name.
        go.SetActive(false);
        return go.AddComponent<T>();
    }

    /// <summary>
    /// Each step is one engine frame, and the tests measure time in these frames.
    /// </summary>
    static void Frames(int n) { for (int i = 0; i < n; i++) EngineHost.Step(); }

    /// <summary>A prefab root registered as an asset, its scripts made by add.</summary>
    static GameObject Prefab(string path, Action<GameObject> add)
    {
        var root = new GameObject(path);
        // The root is off while add runs, so fields set there, such as an effect's duration, are
        // in place before the scripts' Awake and OnEnable.
        root.SetActive(false);
        add(root);
        EngineHost.RegisterPrefab(path, root);
        root.SetActive(true);
        return root;
    }

    [Fact]
    public void WindowHooksRunAroundActivationAndTheTopWindowFollowsTheCloses()
    {
        EngineHost.Reset();
        var probe = Window<Probe>("RuleProbe");
        Assert.Same(probe, UIWindow.Get("RuleProbe"));
        Assert.Null(UIWindow.GetTopWindow());

        // A refused OnBeforeOpen leaves the object off and keeps it out of the window stack.
        probe.allowOpen = false;
        probe.open();
        Assert.False(probe.gameObject.activeSelf);
        Assert.Null(UIWindow.GetTopWindow());

        probe.allowOpen = true;
        probe.log.Clear();
        probe.open();
        Assert.Equal(new[] { "before False", "enable", "after True" }, probe.log);

        // Two windows of the same type, told apart only by name, show that the stack tracks
        // instances.
        var a = Window<UIWindowGameOver>("RulePauseA");
        var b = Window<UIWindowGameOver>("RulePauseB");
        a.open();
        b.open();
        Assert.Same(b, UIWindow.GetTopWindow());
        a.close();
        Assert.Same(b, UIWindow.GetTopWindow());
        GameManager.isPause = true;
        // resome clears the pause flag and takes b off the stack. With a already closed, probe is
        // the top again.
        b.resome();
        Assert.False(GameManager.isPause);
        Assert.Same(probe, UIWindow.GetTopWindow());

        probe.allowClose = false;
        // A refused close keeps the window on and on top.
        probe.close();
        Assert.True(probe.gameObject.activeSelf);
        Assert.Same(probe, UIWindow.GetTopWindow());

        a.open();
        probe.open();
        Assert.Same(probe, UIWindow.GetTopWindow());
        probe.gameObject.SetActive(false); // switched off without close(): no longer open
        Assert.Same(a, UIWindow.GetTopWindow());
        a.close();
        Assert.Null(UIWindow.GetTopWindow());
    }

    [Fact]
    public void PoolGrowsNamesEveryCopyByKeyAndTakesBackForeignAndTwiceRecycledObjects()
    {
        EngineHost.Reset();
        var prefab = Prefab("RuleGrow", r => { });
        // The pool starts with one copy, so three spawns with nothing recycled must each get a
        // new, distinct object.
        ObjectPool.CreatePool(prefab, 1, "rule-grow");
        var spawned = Enumerable.Range(0, 3).Select(i => ObjectPool.Spawn("rule-grow", Vector3.zero)).ToList();
        Assert.Equal(3, spawned.Distinct().Count());
        // Every copy carries the key as its name, not the prefab path RuleGrow.
        Assert.All(spawned, go => { Assert.True(go.activeSelf); Assert.Equal("rule-grow", go.name); });

        var stranger = new GameObject("stranger");
        // An object the pool never made is still accepted and switched off, and the next spawn
        // hands it out under the key's name.
        ObjectPool.Recycle("rule-grow", stranger);
        Assert.False(stranger.activeSelf);
        var back = ObjectPool.Spawn("rule-grow", Vector3.one);
        Assert.Same(stranger, back);
        Assert.Equal("rule-grow", back.name);
        Assert.True(back.activeSelf);

        ObjectPool.Recycle("rule-grow", spawned[0]);
        // A second recycle of the same object must not queue it twice: the next two spawns return
        // it once and then a different object.
        ObjectPool.Recycle("rule-grow", spawned[0]);
        var first = ObjectPool.Spawn("rule-grow", Vector3.zero);
        var second = ObjectPool.Spawn("rule-grow", Vector3.zero);
        Assert.Same(spawned[0], first);
        Assert.NotSame(first, second);
        Assert.True(first.activeSelf && second.activeSelf);
    }

    [Fact]
    public void PooledEffectsRecycleByTheirNameAndRestartOnEveryReuseWhereTheyWerePut()
    {
        EngineHost.Reset();
        // EffectAutoRecycle recycles by its object name once its duration passes; its OnEnable restarts that.
        var effect = Prefab("RuleEffect", r => r.AddComponent<EffectAutoRecycle>().duration = 0.5f);
        ObjectPool.CreatePool(effect, 1, "rule-effect");
        var go = ObjectPool.Spawn("rule-effect", new Vector3(1, 2, 0));
        // With a 0.5 s duration the effect is still on after 20 frames and off after 40. A respawn
        // of the same object must restart the timer, so the same pattern repeats.
        Frames(20);
        Assert.True(go.activeSelf);
        Frames(20);
        Assert.False(go.activeSelf);
        Assert.Same(go, ObjectPool.Spawn("rule-effect", Vector3.zero));
        Frames(20);
        Assert.True(go.activeSelf);
        Frames(20);
        Assert.False(go.activeSelf);

        // AutoRecycleAlpha takes its target (2 above) from the local position it has in OnEnable.
        var drift = Prefab("RuleDrift", r => r.AddComponent<AutoRecycleAlpha>().alphaOn = false);
        ObjectPool.CreatePool(drift, 1, "rule-drift");
        var parent = new GameObject("RuleParent").transform;
        parent.position = new Vector3(100, 0, 0);
        foreach (var at in new[] { new Vector3(5, 5, 0), new Vector3(-3, 1, 0) })
        {
            var d = ObjectPool.Spawn("rule-drift", at, new Vector3(0, 0, 90), parent);
            Assert.Same(parent, d.transform.parent);
            Assert.Equal(90f, d.transform.localEulerAngles.z, 2);
            Frames(70);
            // After 70 frames x is unchanged and local y has risen by 2. World x is the parent's
            // 100 plus local x, e.g. 105 for the first spot. The second spawn rising from y 1 to 3
            // shows the target is taken again on each reuse.
            Assert.Equal(at.x, d.transform.localPosition.x, 2);
            Assert.Equal(at.y + 2f, d.transform.localPosition.y, 1);
            Assert.Equal(100f + at.x, d.transform.position.x, 2);
            ObjectPool.Recycle("rule-drift", d);
        }
    }

    [Fact]
    public void QuadTreeAreaQueriesMatchABruteForceFilterAcrossSplits()
    {
        // A fixed seed gives the same points and areas on every run, so a failure can be repeated.
        var rng = new System.Random(7);
        var all = new List<Spot>();
        var tree = new QuadTree<Spot>(4, new Rect(0, 0, 64, 64));
        for (int i = 0; i < 300; i++)
        {
            // On the split lines and edges, clustered, and a few outside the bounds.
            float x = i % 10 == 0 ? 32f : i % 17 == 0 ? 64f : (float)(rng.NextDouble() * 80 - 8);
            // Random coordinates fall in [-8, 72), past the 64 by 64 bounds on both sides. The
            // test for 7 comes before the test for 13, so i = 91 gets y 16.
            float y = i % 7 == 0 ? 16f : i % 13 == 0 ? 0f : (float)(rng.NextDouble() * 80 - 8);
            var s = new Spot { p = new Vector2(x, y) };
            all.Add(s);
            tree.Insert(s);
        }
        // Random areas, and areas starting on node edges (x 32 and 64, y 16).
        var areas = Enumerable.Range(0, 50).Select(k => new Rect((float)(rng.NextDouble() * 70 - 10), (float)(rng.NextDouble() * 70 - 10), (float)(rng.NextDouble() * 40), (float)(rng.NextDouble() * 40)))
            .Concat(new[] { new Rect(64, 0, 10, 20), new Rect(32, 16, 8, 8), new Rect(0, 16, 32, 16) });
        foreach (var area in areas)
        {
            var found = tree.RetrieveObjectsInArea(area);
            // Unity's Rect.Contains includes the minimum edges and excludes the maximum ones, so
            // the tree must treat points on an area's border the same way.
            var expected = all.Where(s => area.Contains(s.p)).ToList();
            // The count catches an object returned twice, which the set comparison alone would
            // miss.
            Assert.Equal(expected.Count, found.Count);
            Assert.True(new HashSet<Spot>(expected).SetEquals(found));
        }
        var whole = new Rect(-10, -10, 100, 100);
        var list = tree.RetrieveObjectsInArea(whole);
        var other = tree.RetrieveObjectsInArea(new Rect(0, 0, 1, 1));
        other.Clear(); // callers remove from the list they get
        Assert.Equal(all.Count, list.Count);
        // Clearing another result list must not shrink an earlier result or the tree's own
        // contents.
        Assert.Equal(all.Count, tree.RetrieveObjectsInArea(whole).Count);
        tree.Clear();
        Assert.Empty(tree.RetrieveObjectsInArea(whole));
    }

    [Fact]
    public void ToEnumTakesExactNamesAndFallsBackOnAnythingElse()
    {
        // The fallback differs from EQUIP, so a match and a fallback give different answers.
        var fallback = InteractionObject.InteractionType.EXPLOSIVE;
        Assert.Equal(InteractionObject.InteractionType.EQUIP, "EQUIP".ToEnum(fallback));
        Assert.Equal(StageManager.StageType.SCROLL_RESCUE, "SCROLL_RESCUE".ToEnum(StageManager.StageType.NORMAL_RESCUE));
        // Only an exact member name converts. Null, empty, wrong case, an unmatched name, numbers
        // and a comma list all give the fallback.
        foreach (var text in new[] { null, "", "equip", "GRENADE", "2", "99", "BROKEN,EQUIP" })
            Assert.Equal(fallback, text.ToEnum(fallback));
    }

    [Fact]
    public void LoadingDoorClosesSwapsWindowsAndOpensOnlyOnceTheOldWindowsAreOff()
    {
        EngineHost.Reset();
        new GameObject("Audio").AddComponent<AudioManager>();
        var loading = Window<UIWindowLoadingScreen>("RuleLoading");
        loading.DoorAnim = loading.gameObject.AddComponent<Animator>();
        var old = Window<UIWindowGameOver>("RuleOld");
        var slow = Window<Probe>("RuleSlow");
        var next = Window<UIWindowGameOver>("RuleNext");
        old.open();
        slow.open();

        var triggers = new List<string>();
        var frames = new List<int>();
        // Only triggers on the door's own Animator are recorded, each with the frame it arrived
        // in.
        Action<Animator, string> seen = (anim, trigger) => { if (anim == loading.DoorAnim) { triggers.Add(trigger); frames.Add(Time.frameCount); } };
        EngineHost.AnimatorTrigger += seen;
        try
        {
            int actions = 0;
            // Starting the load triggers CloseDoor at once and puts the loading window on top.
            // Showing next, running the action and closing the old windows all wait for
            // ChangeShow.
            loading.Loading(next, () => actions++, old, slow);
            Assert.Equal(new[] { "CloseDoor" }, triggers);
            Assert.Same(loading, UIWindow.GetTopWindow());
            Frames(30);

            slow.allowClose = false; // still playing its closing animation
            loading.ChangeShow(); // the door clip's event
            // ChangeShow opens next, closes old and runs the action once, even though slow refuses
            // to close.
            Assert.True(next.gameObject.activeSelf);
            Assert.False(old.gameObject.activeSelf);
            Assert.Equal(1, actions);
            Frames(30);
            // No OpenDoor yet: the door waits while slow stays on.
            Assert.Single(triggers);

            slow.allowClose = true;
            slow.close();
            int closedAt = Time.frameCount;
            Frames(30);
            Assert.Equal(new[] { "CloseDoor", "OpenDoor" }, triggers);
            Assert.InRange(frames[1] - closedAt, 1, 4); // polled every 0.05 s: three or four frames
            Assert.Equal(1, actions);

            // The loading window closes itself and leaves next on top.
            loading.LoadingEnd(); // the open clip's event
            Assert.False(loading.gameObject.activeSelf);
            Assert.Same(next, UIWindow.GetTopWindow());
        }
        finally { EngineHost.AnimatorTrigger -= seen; }
    }

    [Fact]
    public void CreditsRollUpFadeAndCloseTheirWindowByThemselves()
    {
        EngineHost.Reset();
        var window = Window<UIWindow>("Credit UI");
        // The credits list sits under the window and holds an NSScrollRect whose content has one
        // ScrollCell row.
        var list = new GameObject("Credits", typeof(RectTransform));
        list.transform.SetParent(window.transform, false);
        var scroll = list.AddComponent<NSScrollRect>();
        scroll.content = (RectTransform)new GameObject("Content", typeof(RectTransform)).transform;
        scroll.content.SetParent(list.transform, false);
        new GameObject("Row", typeof(RectTransform)).AddComponent<ScrollCell>().transform.SetParent(scroll.content, false);
        var credit = list.AddComponent<ScrollContentCredit>();
        credit.scrollRect = scroll;
        credit.canvasGroup = list.AddComponent<CanvasGroup>();

        // Two rounds: reopening the window must restart both the roll and the fade.
        for (int round = 0; round < 2; round++)
        {
            window.open();
            Frames(60);
            Assert.InRange(scroll.ContentCurrentPosition.y, 95f, 106f); // the second roll starts from the top again
            // After 60 frames the roll is near 100 units and alpha has dropped by about a tenth.
            Assert.InRange(credit.canvasGroup.alpha, 0.88f, 0.92f);
            Frames(380);
            Assert.True(window.gameObject.activeSelf);
            Frames(20); // past 750 units alpha is under 0.25 and the window closes
            Assert.False(window.gameObject.activeSelf);
        }
    }

    [Fact]
    public void SingletonFindsTheSceneObjectOrMakesOne()
    {
        EngineHost.Reset();
        var placed = new GameObject("Managers").AddComponent<CollisionManager>();
        // A component already in the scene is returned instead of a new one.
        Assert.Same(placed, Singleton<CollisionManager>.instance);

        EngineHost.Reset();
        // After Reset the placed object is gone, so the first access makes a new object named
        // after the type, and later accesses return that same one.
        var made = Singleton<CollisionManager>.instance;
        Assert.NotSame(placed, made);
        Assert.Equal("CollisionManager", made.gameObject.name);
        Assert.Same(made, Singleton<CollisionManager>.instance);
    }
}
