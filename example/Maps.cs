using System.Collections.Generic;
using UnityEngine;
using static Kit;

/// <summary>
/// Host part, not the game's: the stage maps Map/@Stage_1..50 the editor held, one builder per
/// stage type (Data/Stage.tsv: n%3 = 1 NORMAL, 2 SITIN, 0 SCROLL). A map spans (0,0)..(Width,Height)
/// in units from the Stage's own position (CameraFollow clamps to that box) and is walled on its
/// edges; spawners outside the walls let zombies walk in (they ignore walls until inside).
/// </summary>
public static class Maps
{
    static Stage s_stage;
    static Transform s_objects, s_spawners;

    public static void RegisterMaps()
    {
        for (int n = 1; n <= 50; n++)
        {
            int stage = n, i = n - 1;
            int objective = 2 + i / 15, enemies = 5 + i * 15 / 49; // as in Data/Stage.tsv
            Prefab("Map/@Stage_" + n, r =>
            {
                s_stage = r.GetComponent<Stage>();
                if (stage % 3 == 1) normal(stage, objective, enemies);
                else if (stage % 3 == 2) sitin(stage, objective);
                else scroll(stage, enemies);
            }, false, typeof(Stage));
        }
    }

    /// <summary>Player left, civilians spread in two rows, bunkers, escape right; three waves.</summary>
    static void normal(int n, int objective, int enemies)
    {
        int citizens = objective + 4;
        // Stage 7 is wide: a far bunker at x 130 with the spawners and two civilians beside it,
        // more than 100 units from the hero's start, so its zombies go for the bunker, not the hero.
        // Stage 10 is as wide, its zombies coming late from the left: a hero gone far right leaves
        // them the bunker by the start.
        bool wide = n == 7, left = n == 10;
        frame(n, wide || left ? 140 : 40, 16, citizens + (wide ? 2 : 0), new Vector2(4f, 8f), new Vector2(35f, 8f));
        for (int k = 0; k < citizens; k++) civilian(7f + k * 3.5f, k % 2 == 0 ? 3f : 13f);
        var all = wide ? new List<Spawner> { spawner(142f, 4f), spawner(142f, 12f), spawner(134f, 18f), spawner(134f, -2f) }
            : left ? new List<Spawner> { spawner(-2f, 4f), spawner(-2f, 12f) }
            : new List<Spawner> { spawner(42f, 4f), spawner(42f, 12f), spawner(26f, 18f), spawner(14f, -2f) };
        if (wide) { civilian(124f, 3f); civilian(124f, 13f); bunker(130f, 8f); }
        for (int k = 0; k < 3; k++)
        {
            // The middle wave comes from the two right spawners only.
            var used = k == 1 ? all.GetRange(0, 2) : new List<Spawner>();
            s_stage.WaveDataList.Add(new WaveData
            {
                EnemyTime = k == 0 ? (left ? 35 : 8) : 15,
                Cougher = enemies / 3 + (k == 2 ? enemies % 3 : 0),
                Giant = (k == 2 ? n / 12 : 0) + (wide || left ? 2 : 0), // the wide stages' bunkers meet giants too
                Range = k > 0 ? n / 16 : 0,
                SpawnerList = used,
                IndicatorTargetList = used.Count > 0 ? used : new List<Spawner>(all),
            });
        }
        bunker(12f, 12f);
        if (n > 25) bunker(26f, 4f);
        objects(n, new Vector2(17f, 8f), new Vector2(22f, 11f), new Vector2(30f, 5f));
    }

    /// <summary>Hold out: civilians sit below the escape point; the helicopter's ladder reaches it.</summary>
    static void sitin(int n, int objective)
    {
        int citizens = objective + 3;
        frame(n, 30, 16, citizens, new Vector2(15f, 6f), new Vector2(15f, 12f));
        var area = s_stage.gameObject.AddComponent<BoxCollider2D>();
        area.size = new Vector2(30f, 16f);
        area.offset = new Vector2(15f, 8f);
        for (int k = 0; k < citizens; k++) civilian(11f + k % 5 * 2f, 9f + k / 5 * 1.5f);
        spawner(-2f, 4f);
        spawner(-2f, 12f);
        spawner(32f, 4f);
        spawner(32f, 12f);
        objects(n, new Vector2(8f, 5f), new Vector2(22f, 5f), new Vector2(15f, 2f));
    }

    /// <summary>Long run to the right escorting the vehicle; a grenade near the start; civilians on every other one.</summary>
    static void scroll(int n, int enemies)
    {
        frame(n, 100, 14, n % 6 == 0 ? 3 : 0, new Vector2(4f, 7f), new Vector2(95f, 7f));
        // Every other scroll stage (6, 12, ...) has three civilians by the first spawner, in its
        // zombies' way (zombies there go for a civilian within 4 units when the hero is not).
        if (n % 6 == 0) { civilian(18f, 5f); civilian(21f, 6f); civilian(24f, 7f); }
        var data = s_stage.SpawnData;
        data.IndicatorTargetList.Add(pickup("id4_grenade", 8f, 5f, "grenade").transform);
        pickup("id2_box", 13f, 5f, "box"); // in the first grenade's reach: it breaks and drops another
        int count = 3 + n / 15;
        for (int k = 0; k < count; k++)
        {
            var s = spawner(24f + k * 60f / count, k % 2 == 0 ? 4f : 10f);
            s.SpawnData.NormalZombie = enemies / count + (k < enemies % count ? 1 : 0);
            s.SpawnData.GiantZombie = n >= 12 && k == count - 1 ? 1 : 0;
            s.SpawnData.RangeZombie = n >= 21 && k % 2 == 1 ? 1 : 0;
            s.SpawnData.FastZombie = n >= 9 && k % 2 == 0 ? 1 : 0;
            data.SpawnerList.Add(s);
        }
        // A boss alone on the last spawner of stages 15, 30 and 45, met first, near the start
        // (UIWindowGame.BossWarning queues it).
        if (n % 15 == 0) { var boss = spawner(20f, 7f); boss.SpawnData.BossZombie = 1; data.SpawnerList.Add(boss); }
        objects(n, new Vector2(30f, 10f), new Vector2(45f, 4f), new Vector2(70f, 10f));
        pickup("id6_crate", 60f, 4f, "crate");
    }

    /// <summary>What every map has: Stage fields, child 0 (the ground FollowUItoRenderer follows),
    /// walls, Objects/PlayerPosition, Spawners, Escape, and Civilians when it has citizens.</summary>
    static void frame(int n, int width, int height, int citizens, Vector2 player, Vector2 escape)
    {
        var root = s_stage.transform;
        s_stage.TileSize = Vector2.one;
        s_stage.Width = width;
        s_stage.Height = height;
        s_stage.stageData = new StageData(citizens, n / 20f);
        s_stage.WaveDataList = new List<WaveData>();
        s_stage.SpawnData = new StageSpawnData { SpawnerList = new List<Spawner>(), IndicatorTargetList = new List<Transform>() };

        var ground = Prefabs.Renderer("Ground", root, "ground");
        ground.transform.localPosition = new Vector3(width / 2f, height / 2f);
        ground.transform.localScale = new Vector3(width, height, 1f);
        var walls = Node("Walls", root).transform;
        wall(walls, width / 2f, -0.5f, width + 2f, 1f);
        wall(walls, width / 2f, height + 0.5f, width + 2f, 1f);
        wall(walls, -0.5f, height / 2f, 1f, height + 2f);
        wall(walls, width + 0.5f, height / 2f, 1f, height + 2f);

        s_objects = Node("Objects", root).transform;
        at(Node("PlayerPosition", s_objects), player.x, player.y);
        s_spawners = Node("Spawners", root).transform;
        if (citizens > 0) Node("Civilians", root);

        // Scaled 2: EscapePoint.Init's radius (3, 1) becomes world half-extents (3, 1).
        var point = at(Node("Escape", root, typeof(EscapePoint)), escape.x, escape.y).GetComponent<EscapePoint>();
        point.transform.localScale = new Vector3(2f, 2f, 1f);
        point.RadiusRenderer = Prefabs.Renderer("Radius", point.transform, "escape_radius");
        point.ArraowRenderer = Prefabs.Renderer("Arrow", point.transform, "escape_arrow");
    }

    static void wall(Transform parent, float x, float y, float w, float h)
    {
        var box = Node<BoxCollider2D>("Wall", parent);
        box.gameObject.layer = LayerMask.NameToLayer("Wall");
        box.size = new Vector2(w, h);
        at(box.gameObject, x, y);
    }

    static void civilian(float x, float y)
    {
        at(Node("Civilian", s_stage.transform.Find("Civilians")), x, y);
    }

    static Spawner spawner(float x, float y)
    {
        var s = at(Node("Spawner", s_spawners, typeof(SpriteRenderer), typeof(Spawner)), x, y).GetComponent<Spawner>();
        s.SpawnData = new SpawnerData();
        return s;
    }

    /// <summary>One EXPLOSIVE, BROKEN and ATTENTION object each (ids 1-3 or 5-7); digits in a name are its id.</summary>
    static void objects(int n, Vector2 explosive, Vector2 broken, Vector2 attention)
    {
        bool odd = n % 2 == 1;
        pickup(odd ? "id1_gastank" : "id5_oildrum", explosive.x, explosive.y, odd ? "gastank" : "oildrum");
        pickup(odd ? "id2_box" : "id6_crate", broken.x, broken.y, odd ? "box" : "crate");
        pickup(odd ? "id3_caralarm" : "id7_siren", attention.x, attention.y, odd ? "caralarm" : "siren");
    }

    static InteractionObject pickup(string name, float x, float y, string art)
    {
        return Prefabs.Pickup(at(Node(name, s_objects, typeof(InteractionObject)), x, y), art);
    }

    /// <summary>Bunker reads child 1 as its sprite, and plays its own Animation when hit.</summary>
    static void bunker(float x, float y)
    {
        var go = at(Node("Bunker", s_stage.transform, typeof(Animation), typeof(Bunker)), x, y);
        var b = go.GetComponent<Bunker>();
        b.rangeTransform = Prefabs.Renderer("Range", go.transform, "bunker_range").transform;
        b.m_bunkerSprite = Prefabs.Renderer("Sprite", go.transform, "bunker");
        b.bunkerCondition = Prefabs.Renderer("Condition", go.transform, "bunker_condition");
        b.populationCountText = Node<TextMesh>("Count", go.transform);
        b.warningAnim = Node<Animation>("Warning", go.transform);
    }

    static GameObject at(GameObject go, float x, float y)
    {
        go.transform.localPosition = new Vector3(x, y);
        return go;
    }
}
