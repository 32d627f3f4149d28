/*
 * Builds in code every prefab that the game scripts load from Resources, plus the character
 * prefabs and the scene's hero. RegisterAll hands each Resources path to Prefab, together with a
 * builder for the root and the components the root gets. The builders wire child nodes, sprites
 * and inspector fields. Shared helpers (character, body, fx, particles, projectile, vehicle) give
 * each family one layout, so scripts find children at fixed indices. Scenes.Load runs RegisterAll
 * once before the first scene is built, and Scenes.Game calls Characters and Player while it
 * assembles the game scene.
 */
using UnityEngine;
using UnityEngine.UI;
using static Kit;

/// <summary>
/// Host part, not the game's: the prefabs that the scripts load from Resources (pooled UI, effects,
/// projectiles, vehicles, the grenade pickup, stage previews), the character prefabs of
/// CharacterManager._prefabs and the scene's hero, built as the editor held them.
/// </summary>
public static class Prefabs
{
    /// <summary>
    /// Each call gives a Resources path, a builder run on the root, a flag and the root's
    /// components. The flag is true for the pooled UI entries and the stage previews and false for
    /// world objects and effects.
    /// </summary>
    public static void RegisterAll()
    {
        // UI pooled under the in-game field.
        Prefab("Prefabs/@GoldText", Fill, true, typeof(CanvasGroup), typeof(GoldText));
        // The clip calls "recycle" 0.8 seconds after it starts, so a damage number returns itself
        // to the pool without help from another script.
        Prefab("Prefabs/@DamageText", r =>
        {
            var clip = r.GetComponent<ClipEvents>();
            clip.times = new[] { 0.8f };
            clip.methods = new[] { "recycle" };
            Fill(r);
        }, true, typeof(DamageText), typeof(ClipEvents));
        // The bar floats 2 units above its target. Back is created before Full, so Full is the
        // later sibling and draws over it.
        Prefab("Prefabs/@EnemyHP", r =>
        {
            var e = r.GetComponent<EnemyHP>();
            e.cachedCanvasGroup = r.GetComponent<CanvasGroup>();
            e.offset = new Vector3(0f, 2f);
            Ui<Image>("Back", r.transform);
            e.enemyHPFull = Ui<Image>("Full", r.transform);
        }, true, typeof(CanvasGroup), typeof(EnemyHP));
        // Durability is a plain node that holds the Gauge image, so deactivating durabilityObject
        // hides the gauge with it.
        Prefab("Prefabs/@PlayerUI", r =>
        {
            var p = r.GetComponent<PlayerUI>();
            p.cachedCanvasGroup = r.GetComponent<CanvasGroup>();
            p.offset = new Vector3(0f, 2.2f);
            p.durabilityObject = Ui("Durability", r.transform);
            p.weaponDurability = Ui<Image>("Gauge", p.durabilityObject.transform);
            Fill(r);
        }, true, typeof(CanvasGroup), typeof(PlayerUI));
        Prefab("Prefabs/@CivilianUI", Fill, true, typeof(CivilianUI));
        Prefab("Prefabs/@VehicleUI", r =>
        {
            // Seat frames (parents) are shown by Init, the seat image inside each by SetSeatImage.
            var v = r.GetComponent<VehicleUI>();
            v.SeatImageList = new System.Collections.Generic.List<Image>();
            // SeatImageList keeps the inner Civilian images in frame order, so entry i is the
            // image inside the i-th of the six frames. Every frame starts hidden.
            foreach (var frame in Many<Image>(6, r.transform, "Seat"))
            {
                frame.gameObject.SetActive(false);
                v.SeatImageList.Add(Ui<Image>("Civilian", frame.transform));
            }
            Fill(r);
        }, true, typeof(VehicleUI));
        Prefab("Prefabs/@VehicleCoolDown", r =>
        {
            var v = r.GetComponent<VehicleCoolDown>();
            // The Time fill is a child of a Gauge image, which is created first and so draws
            // behind it.
            v.TimeGauage = Ui<Image>("Time", Ui("Gauge", r.transform, typeof(Image)).transform);
            v.VehicleImage = Ui<Image>("Vehicle", r.transform);
        }, true, typeof(VehicleCoolDown));
        Prefab("Prefabs/@DangerIndicator", r =>
        {
            var d = r.GetComponent<DangerIndicator>();
            // The pointer starts 30 units below the indicator's centre.
            d.PointerTrans = Ui<Image>("Pointer", r.transform).transform;
            d.PointerTrans.localPosition = new Vector3(0f, -30f);
            d.DangerImageTrans = Ui("Danger", r.transform).transform;
            d.IndicatorImage = Ui<Image>("Icon", d.DangerImageTrans);
            d.WaveTimeImage = Ui<Image>("WaveTime", r.transform);
        }, true, typeof(DangerIndicator));
        Prefab("Prefabs/@TextBalloon", r =>
        {
            var b = r.GetComponent<TextBalloon>();
            // The text is a child of Area, so moving or resizing TextArea carries the text with
            // it.
            b.TextArea = (RectTransform)Ui<Image>("Area", r.transform).transform;
            b.Text = Ui<Text>("Text", b.TextArea);
        }, true, typeof(TextBalloon));
        Prefab("Prefabs/@BunkerInformation", r =>
        {
            var b = r.GetComponent<BunkerInformation>();
            b.offset = new Vector3(0f, 2.5f);
            b.bunkerHPFull = Ui<Image>("HP", r.transform);
            b.bunkerHPText = Ui<Text>("Text", r.transform);
        }, true, typeof(BunkerInformation));
        // This makes twenty previews, Prefabs/Preview/Preview1 to Preview20; preview 3, for
        // example, gets the sprite "Preview/preview3". The sprite name is copied into a fresh
        // local on each pass, so each builder keeps its own number even if it runs after the loop
        // has ended, when i alone would read 21.
        for (int i = 1; i <= 20; i++)
        {
            string art = "Preview/preview" + i;
            Prefab("Prefabs/Preview/Preview" + i, r => r.GetComponent<Image>().sprite = Sprite(art), true, typeof(Image));
        }

        // World objects.
        Prefab("Prefabs/@DestroyedShelter", r => r.GetComponent<SpriteRenderer>().sprite = Sprite("shelter_destroyed"), false, typeof(SpriteRenderer));
        // Ranged spit flies straight at speed 10, while the grenade is thrown at speed 8 and arcs,
        // as projectile sets from the flag.
        projectile("Prefabs/@RangeProjectile", 10f, false);
        projectile("Prefabs/@GrenadeProjectile", 8f, true);
        // The ground vehicle passes a ladder offset of 0, so its ladder sits at its origin.
        vehicle("Prefabs/@EscapeVehicle", "vehicle", 0f);
        vehicle("Prefabs/@EscapeHelicopter", "helicopter", -5.6f); // hangs down to the escape point
        // In AreaSprites, index 0 is the rectangle and index 1 the circle.
        Prefab("Prefabs/@SkillWarningArea", r =>
        {
            var s = r.GetComponent<SkillWarningArea>();
            s.AreaRenderer = r.GetComponent<SpriteRenderer>();
            s.AreaSprites = new[] { Sprite("warning_rect"), Sprite("warning_circle") };
        }, false, typeof(SpriteRenderer), typeof(SkillWarningArea));
        // The grenade pickup goes through Pickup, which reads the InteractionObject that this call
        // adds to the root.
        Prefab("Prefabs/Objects/id4_grenade", r => Pickup(r, "grenade"), false, typeof(InteractionObject));

        // Effects. Pooled ones that no script recycles go back by EffectAutoRecycle or AutoRecycleAlpha.
        Prefab("Prefabs/@Cough", r => particles(r.transform), false, typeof(Cough));
        // particles runs before anything else is added, so Cloud becomes child 0, where
        // ReleaseCough looks for it. The cough covers a full 360-degree circle of radius 1.5.
        Prefab("Prefabs/@ReleaseCough", r =>
        {
            particles(r.transform);
            var c = r.GetComponent<ReleaseCough>();
            c.Radius = 1.5f;
            c.Angle = 360f;
        }, false, typeof(ReleaseCough));
        Prefab("Prefabs/@FireBall", r => Renderer("Ball", r.transform, "fireball"), false, typeof(FireBall));
        Prefab("Prefabs/@ThunderBolt", r =>
        {
            // Each bolt deals 30 damage.
            r.GetComponent<ThunderBolt>().damage = 30f;
            r.GetComponent<SpriteRenderer>().sprite = Sprite("thunderbolt");
            // The strike clip hits as the bolt lands (SkillThor only spawns them); the bolt recycles itself.
            var clip = r.GetComponent<ClipEvents>();
            clip.times = new[] { 0f };
            clip.methods = new[] { "shootThunderBolt" };
        }, false, typeof(SpriteRenderer), typeof(ThunderBolt), typeof(ClipEvents));
        // The seven hit-style effects share the fx_hit clip and recycle themselves 0.5 seconds
        // after they start.
        foreach (var hit in new[] { "@HitEffect", "@HitEffect2", "@HitEffect3", "@HitEffect4", "@HitEffect5", "@PushEffect", "@DieEffect" })
            fx(hit, "fx_hit", 0.5f, false);
        // Explosions last a full second. Only @CarpetBomb plays its own fx_carpetbomb clip; the
        // rest play fx_hit.
        foreach (var boom in new[] { "@ExplosionEffect", "@ExplosionEffect2", "@ExplosionEffect3", "@BunkerDestroyEffect", "@BunkerBombEffect", "@CarpetBomb" })
            fx(boom, boom == "@CarpetBomb" ? "fx_carpetbomb" : "fx_hit", 1f, false);
        fx("@TestCarSiren", "fx_hit", 5f, false);
        // Rising effects pass no clip kind and no life, so they go back through AutoRecycleAlpha
        // as they fade rather than by a timer.
        foreach (var rise in new[] { "@RescueRepair", "@ShelterHitEffect", "@BunkerHealEffect" })
            fx(rise, null, 0f, true);
        fx("@Sturn", "Sturn", 0f, false); // recycled by Character when the stun ends
        // @Invincible holds only a particle child and gets no recycle component here.
        Prefab("Prefabs/Effects/@Invincible", r => Node<ParticleSystem>("Particles", r.transform), false);
        Prefab("Prefabs/Effects/@SaveEffect", r => r.GetComponent<SpriteRenderer>().sprite = Sprite("save"), false, typeof(SpriteRenderer));
        Prefab("Prefabs/@Linker", r => r.GetComponent<SpriteRenderer>().sprite = Sprite("linker"), false, typeof(SpriteRenderer));
        // @Ping recycles itself one second after it starts, through EffectAutoRecycle.
        Prefab("Prefabs/@Ping", r =>
        {
            r.GetComponent<SpriteRenderer>().sprite = Sprite("ping");
            r.GetComponent<EffectAutoRecycle>().duration = 1f;
        }, false, typeof(SpriteRenderer), typeof(EffectAutoRecycle));
    }

    /// <summary>CharacterManager._prefabs, indexed by (int)Character.TYPE - 1; the hero (PLAYER) is the scene's.</summary>
    public static GameObject[] Characters()
    {
        // Slot 0 stays null; the hero comes from Player and reaches CharacterManager through its
        // Player field instead. Stats vary widely by type: Fast moves at 12 with 35 HP, Boss at
        // 1.5 with 500 HP.
        return new[]
        {
            null,
            character<CharacterCivilian>("Civilian", "Male 1", 3f, 50f),
            character<CharacterCougher>("Cougher", "", 3f, 50f),
            character<CharacterRescue>("Rescue", "Rescue", 4f, 100f),
            character<CharacterGiant>("Giant", "", 1.5f, 100f),
            character<CharacterRange>("Range", "", 3f, 75f),
            character<CharacterBoss>("Boss", "", 1.5f, 500f),
            character<CharacterFast>("Fast", "", 12f, 35f),
        };
    }

    /// <summary>The hero, inactive until CharacterPlayer.Init (GameStart); the lead sets its controller.</summary>
    public static CharacterPlayer Player(Transform parent)
    {
        var go = Node("Player", parent);
        go.SetActive(false);
        // body runs before CharacterPlayer is added, so the shadow and the sprite are already
        // children 0 and 1 when the script appears.
        body(go, "Hero");
        var p = go.AddComponent<CharacterPlayer>();
        // The two particle effects come after the body's children, as children 2 and 3. The hero
        // moves at 5 and has 500 HP.
        p.KiEffect = Node<ParticleSystem>("KiEffect", go.transform);
        p.WarpEffect = Node<ParticleSystem>("WarpEffect", go.transform);
        p.MoveSpeed = 5f;
        p.MaxHP = 500f;
        return p;
    }

    /// <summary>A stage object's parts: the ObjectRenderer and the bobbing arrow.</summary>
    public static InteractionObject Pickup(GameObject go, string art)
    {
        // go must already carry InteractionObject. The renderer child is created before the arrow.
        var o = go.GetComponent<InteractionObject>();
        o.ObjectRenderer = Renderer("Renderer", go.transform, art);
        o.ArrowTransform = Renderer("Arrow", go.transform, "arrow").transform;
        return o;
    }

    /// <summary>
    /// Creates a child node with a SpriteRenderer and assigns the named sprite, then returns the
    /// renderer so callers can keep it or take its transform.
    /// </summary>
    public static SpriteRenderer Renderer(string name, Transform parent, string art)
    {
        var r = Node<SpriteRenderer>(name, parent);
        r.sprite = Sprite(art);
        return r;
    }

    /// <summary>
    /// Characters load from Prefabs/Characters/&lt;name&gt;; for example, Prefabs/Characters/Giant
    /// moves at 1.5 with 100 HP. The minimap dot is added after the body, so it leaves the body's
    /// child indices unchanged.
    /// </summary>
    static GameObject character<T>(string name, string kind, float speed, float hp) where T : Character
    {
        return Prefab("Prefabs/Characters/" + name, r =>
        {
            body(r, kind);
            var c = r.GetComponent<T>();
            c.MoveSpeed = speed;
            c.MaxHP = hp;
            var minimap = Renderer("Minimap", r.transform, "minimap_dot");
            // Only zombie and rescue characters keep the dot in minimapSprite. The type patterns
            // also match their subclasses.
            if (c is CharacterZombie z) z.minimapSprite = minimap;
            if (c is CharacterRescue rescue) rescue.minimapSprite = minimap;
        }, false, typeof(T));
    }

    /// <summary>Child 0 the shadow sprite, child 1 the animated body (Character reads GetChild(1)).</summary>
    static void body(GameObject go, string kind)
    {
        Renderer("Shadow", go.transform, "shadow");
        // The SpriteRenderer goes on the Sprite child itself, so the animation draws on child 1
        // and the shadow renderer on child 0 stays separate.
        var a = Node<SpriteAnimation>("Sprite", go.transform);
        a.targetRenderer = a.gameObject.AddComponent<SpriteRenderer>();
        a.curAnimationKind = kind;
    }

    static void fx(string key, string kind, float life, bool rise)
    {
        // Effects load from Prefabs/Effects/<key>. For "@HitEffect", the starting sprite is
        // "HitEffect", the key without its first character.
        Prefab("Prefabs/Effects/" + key, r =>
        {
            var a = r.GetComponent<SpriteAnimation>();
            a.targetRenderer = r.GetComponent<SpriteRenderer>();
            a.targetRenderer.sprite = Sprite(key.Substring(1));
            a.curAnimationKind = kind;
            // Only the stun effect loops from Awake.
            a.awakeLoop = kind == "Sturn";
            // A rising effect fades out through AutoRecycleAlpha at speed 2 and ignores life.
            // Otherwise, a positive life adds a timer. A life of 0, as for @Sturn, adds neither,
            // leaving recycling to other code.
            if (rise) r.AddComponent<AutoRecycleAlpha>().alphaSpeed = 2f;
            else if (life > 0f) r.AddComponent<EffectAutoRecycle>().duration = life;
        }, false, typeof(SpriteRenderer), typeof(SpriteAnimation));
    }

    /// <summary>Cough and ReleaseCough read their ParticleSystem at GetChild(0).GetChild(0).</summary>
    static void particles(Transform root)
    {
        // The inner Particles node is child 0 of Cloud, which gives the two-step child path the
        // readers use. Callers must run this before adding other children to root.
        Node<ParticleSystem>("Particles", Node("Cloud", root).transform);
    }

    static void projectile(string path, float speed, bool thrown)
    {
        Prefab(path, r =>
        {
            // The thrown flag sets Parabolic and Spin together and clears Rotatable, so a grenade
            // arcs and spins while a straight shot keeps Rotatable. The image is the grenade or
            // spit sprite to match.
            var p = r.GetComponent<Projectile>();
            p.Speed = speed;
            p.Parabolic = p.Spin = thrown;
            p.Rotatable = !thrown;
            p.projectileImage = Renderer("Image", r.transform, thrown ? "grenade" : "spit").transform;
        }, false, typeof(Projectile));
    }

    static void vehicle(string path, string art, float ladder)
    {
        Prefab(path, r =>
        {
            // ImageTrans and VehicleRenderer point at the same Image child. Hit sits 0.5 above the
            // origin and Ladder at the given height, -5.6 for the helicopter. maxHP and curHP both
            // start at 200, so the vehicle begins at full health.
            var v = r.GetComponent<EscapeVehicle>();
            v.VehicleRenderer = Renderer("Image", r.transform, art);
            v.ImageTrans = v.VehicleRenderer.transform;
            v.HitTrans = Node("Hit", r.transform).transform;
            v.HitTrans.localPosition = new Vector3(0f, 0.5f);
            v.LadderTrans = Node("Ladder", r.transform).transform;
            v.LadderTrans.localPosition = new Vector3(0f, ladder);
            v.maxHP = v.curHP = 200f;
        }, false, typeof(EscapeVehicle));
    }
}
