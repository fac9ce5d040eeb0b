// Level "1-3": the level's props and hazards along its path, one of each kind in its own bay (with its own floor and checkpoint,
// a gap with a kill zone under it before the next), and the character powers that each character prefab carries.
using System;
using DG.Tweening;
using DigitalRuby.ThunderAndLightning;
using UnityEngine;

public static class LevelProps
{
    /// <summary>
    /// Bays start at x 28 and are 26 apart, in the order of Kinds.
    /// </summary>
    public const float Start = 28f, Bay = 26f;
    public static readonly string[] Kinds = { "Liane", "BarreGym", "JumpPlatform", "TapisGlissant", "bounceCloud", "Plateforme", "Rail", "OneWay",
        "Stomp", "Laser", "MovingLava", "RocherRoulant", "Eboulement", "Pont_pierre", "Stalactite", "Rouleaux_Mine", "Canon", "Sabord",
        "popBoulet", "SpawnOnTrig", "StatueFlechette", "HiddenArea" };

    /// <summary>Where a kind's bay starts: its floor's top is at y = 0 there, from x - 6 to x + 18.</summary>
    public static Vector3 At(string kind) { return new Vector3(Start + Bay * Array.IndexOf(Kinds, kind), 0f, 0f); }

    /// <summary>Two enemies on the start's ground, then the bays; returns where the path ends.</summary>
    public static float Add(Scenes.LevelParts level)
    {
        // Two standing enemies are placed at x 8 and x 14, and the second has energy 2.
        Enemy(V(8f, 0f));
        Enemy(V(14f, 0f), 2);
        foreach (string kind in Kinds)
        {
            float x = At(kind).x;
            // pit holds the x offsets where a bay's floor breaks. With the default (18, 18), one
            // floor runs from x-6 to x+18. MovingLava's (2, 6) leaves a gap from x+2 to x+6.
            // Pont_pierre's (5, 11) leaves a gap from x+5 to x+11, which its three 2-wide stones
            // at x+8-2, x+8 and x+8+2 fill exactly.
            Vector2 pit = kind == "MovingLava" ? new Vector2(2f, 6f) : kind == "Pont_pierre" ? new Vector2(5f, 11f) : new Vector2(18f, 18f);
            // A bay's floor ends at x+18 and the next one begins at x+26-6 = x+20, so every bay is
            // followed by a 2-unit gap.
            Scenes.Floor(level.ground, x - 6f, x + pit.x);
            if (pit.y > pit.x) Scenes.Floor(level.ground, x + pit.y, x + 18f);
            CheckPoint(At(kind));
        }
        Liane(At("Liane")); BarreGym(At("BarreGym")); JumpPlatform(At("JumpPlatform")); TapisGlissant(At("TapisGlissant"));
        bounceCloud(At("bounceCloud")); Plateforme(At("Plateforme")); Rail(At("Rail")); OneWay(At("OneWay"));
        Stomp(At("Stomp")); Laser(At("Laser")); MovingLava(At("MovingLava")); RocherRoulant(At("RocherRoulant"));
        Eboulement(At("Eboulement")); Pont_pierre(At("Pont_pierre")); Stalactite(At("Stalactite")); Rouleaux_Mine(At("Rouleaux_Mine"));
        Canon(At("Canon")); Sabord(At("Sabord")); popBoulet(At("popBoulet")); SpawnOnTrig(At("SpawnOnTrig"));
        StatueFlechette(At("StatueFlechette")); HiddenArea(At("HiddenArea"));
        Make.Add<SpawnChariot>("SpawnChariot");
        // The path ends 14 past the last bay, at 574 + 14 = 588.
        return At("HiddenArea").x + 14f;
    }

    static Vector3 V(float x, float y) { return new Vector3(x, y, 0f); }

    /// <summary>
    /// The position is local to parent, and it is a world position when parent is null. The
    /// defaults make a solid "ground" box tagged "Untagged".
    /// </summary>
    static GameObject Box(string name, Vector3 at, Vector2 size, string layer = "ground", Transform parent = null, bool trigger = false, string tag = "Untagged")
    {
        GameObject go = Make.Go(name, parent);
        go.transform.localPosition = at;
        go.layer = LayerMask.NameToLayer(layer);
        go.tag = tag;
        var box = go.AddComponent<BoxCollider2D>();
        box.size = size;
        box.isTrigger = trigger;
        return go;
    }

    public static GameObject Child(string name, Transform parent, Vector3 local)
    {
        GameObject go = Make.Go(name, parent);
        go.transform.localPosition = local;
        return go;
    }

    /// <summary>
    /// Builds a one-object ParticleSystem through Make.Prefab. Each call hands it a new local slot
    /// that starts null.
    /// </summary>
    public static GameObject Particle(string name)
    {
        GameObject made = null;
        return Make.Prefab(ref made, () => Make.Add<ParticleSystem>(name).gameObject);
    }

    /// <summary>
    /// Sets up a DOTween component that does not start by itself and is not killed when it
    /// completes, so it can be played later by id. toFloat is the end value for float tweens such
    /// as Fade.
    /// </summary>
    static DOTweenAnimation Tween(GameObject go, DOTweenAnimation.AnimationType type, string id, float duration, Vector3 to, float toFloat = 0f)
    {
        var a = go.AddComponent<DOTweenAnimation>();
        a.animationType = type;
        a.id = id;
        a.duration = duration;
        a.endValueV3 = to;
        a.endValueFloat = toFloat;
        a.autoPlay = false;
        a.autoKill = false;
        return a;
    }

    /// <summary>
    /// In DOTween, loops = -1 repeats without end. This tween also starts by itself.
    /// </summary>
    static DOTweenAnimation Loop(DOTweenAnimation a, LoopType type)
    {
        a.autoPlay = true;
        a.loops = -1;
        a.loopType = type;
        return a;
    }

    /// <summary>An enemy standing still, whose body hurts the player, with a weak spot (HurtEnnemy) over it.</summary>
    public static enemy Enemy(Vector3 at, int energy = 1)
    {
        // The 1 x 2 body is centred 1 above at, so its bottom rests on at's y. The weak spot is
        // 1.2 above the body's centre, spanning 1.0 to 1.4, and sits on top of the body.
        GameObject go = Box("Enemy", at + Vector3.up, new Vector2(1f, 2f), "ennemys", null, true);
        go.AddComponent<Rigidbody2D>().isKinematic = true;
        Box("WeakSpot", V(0f, 1.2f), new Vector2(1f, 0.4f), "ennemys", go.transform, true).AddComponent<HurtEnnemy>();
        var e = go.AddComponent<enemy>();
        e.energy = energy;
        e.walking = false;
        return e;
    }

    // ---- Powers: each character prefab carries one beside its PlayerManager. ----

    public static MultiJumps MultiJumps(PlayerManager p, int jumps)
    {
        // The player object must already have a PlayerInfo component; without it, the call that
        // sets the jump icon throws.
        p.GetComponent<PlayerInfo>().alternateJumpIcon = Make.Sprite("DoubleJumpIcon");
        var m = p.gameObject.AddComponent<MultiJumps>();
        m.nbJumps = jumps;
        return m;
    }

    public static Mecaptain Mecaptain(PlayerManager p)
    {
        p.GetComponent<PlayerInfo>().alternateJumpIcon = Make.Sprite("HelicopterIcon");
        p.anim.gameObject.AddComponent<AttackEvents>();
        // The SwordHit bool moves Idle to Sword. After 0.1 s it goes to SwordStrike with
        // "WeaponOn", and after 0.3 s it returns to Idle with "WeaponOff".
        AnimatorPart.On(p.anim, "Idle").Bool("Idle", "SwordHit", true, "Sword").After("Sword", 0.1f, "SwordStrike", "WeaponOn")
            .After("SwordStrike", 0.3f, "Idle", "WeaponOff");
        var m = p.gameObject.AddComponent<Mecaptain>();
        // The sword's start and end points are children of the Animator object, so they move with
        // the model.
        m.swordStart = Child("SwordStart", p.anim.transform, new Vector3(0f, 0f, 0.5f)).transform;
        m.swordEnd = Child("SwordEnd", p.anim.transform, new Vector3(0f, 1.5f, 2.5f)).transform;
        m.hitLayers = LayerMask.GetMask("ennemys");
        m.OnHitParticle = Make.Add<ParticleSystem>("SwordSparks", p.transform);
        return m;
    }

    public static Janox Janox(PlayerManager p) { return p.gameObject.AddComponent<Janox>(); }

    public static MaximGun MaximGun(PlayerManager p)
    {
        GameObject bullet = null;
        var gun = Make.Add<MaximGun>("MaximGun", p.transform);
        gun.player = p;
        // A full magazine of 10, fired at a rate of 4. The muzzle is 1 forward and 1 up from the
        // gun.
        gun.totalAmmo = gun.currentAmmo = 10f;
        gun.shootRate = 4f;
        gun.shootDummy = Child("Muzzle", gun.transform, V(1f, 1f)).transform;
        // The bullet is a weightless trigger circle with MaximGunProjectile.
        gun.projectilePrefab = Make.Prefab(ref bullet, () =>
        {
            GameObject b = Make.Go("MaximBullet");
            b.AddComponent<Rigidbody2D>().gravityScale = 0f;
            b.AddComponent<CircleCollider2D>().isTrigger = true;
            b.AddComponent<MaximGunProjectile>();
            return b;
        });
        return gun;
    }

    public static Lightning Lightning(PlayerManager p)
    {
        // A 3-radius circle is centred 1 above the player and tests only "ennemys".
        GameObject go = Child("Lightning", p.transform, Vector3.up);
        go.AddComponent<CircleCollider2D>().radius = 3f;
        var l = go.AddComponent<Lightning>();
        l.mask = LayerMask.GetMask("ennemys");
        l.unlimited = true;
        l.lightnings = new LightningBoltPrefabScript[2];
        // Each bolt is created inactive. It starts at the Lightning object and ends at its own
        // "BoltEnd" child.
        for (int i = 0; i < 2; i++)
        {
            var bolt = Make.Add<LightningBoltPrefabScript>("Bolt" + i, go.transform, false);
            bolt.Source = go;
            bolt.Destination = Child("BoltEnd", bolt.transform, Vector3.zero);
            l.lightnings[i] = bolt;
        }
        return l;
    }

    // ---- Traversal ----

    public static Liane Liane(Vector3 at)
    {
        // The vine's root hangs 12 up. Each of the four bones is 2 below its parent, so Bone4 is 8
        // below the root, at y 4.
        GameObject go = Child("Liane", null, at + V(4f, 12f));
        var liane = go.AddComponent<Liane>();
        Transform bone = liane.rootBone = Child("Bone0", go.transform, Vector3.zero).transform;
        for (int i = 1; i <= 4; i++) bone = Child("Bone" + i, bone, V(0f, -2f)).transform;
        liane.dummy = Child("LianeDummy", go.transform, Vector3.zero).transform;
        liane.dummy.gameObject.AddComponent<LianeDummy>().liane = liane;
        return liane;
    }

    public static BarreGym BarreGym(Vector3 at)
    {
        GameObject go = Child("BarreGym", null, at + V(4f, 5f));
        var bar = go.AddComponent<BarreGym>();
        bar.pivot = Child("Pivot", go.transform, Vector3.zero).transform;
        // The swing point is 2 below a pivot that is 5 up. The grip is a 1 x 0.5 trigger.
        bar.dummy = Child("SwingDummy", bar.pivot, V(0f, -2f)).transform;
        Box("Grip", Vector3.zero, new Vector2(1f, 0.5f), "TrigZone", go.transform, true);
        return bar;
    }

    public static JumpPlatform JumpPlatform(Vector3 at)
    {
        // Centred at 0.25 with a height of 0.5, the pad spans y 0 to 0.5, on top of the bay's
        // floor.
        var pad = Box("JumpPad", at + V(4f, 0.25f), new Vector2(2f, 0.5f)).AddComponent<JumpPlatform>();
        pad.gameObject.AddComponent<AudioSource>();
        pad.smallBounceSound = Make.Clip("SmallBounce");
        pad.bigBounceSound = Make.Clip("BigBounce");
        return pad;
    }

    public static TapisGlissant TapisGlissant(Vector3 at)
    {
        var belt = Box("Conveyor", at + V(4f, 0.25f), new Vector2(6f, 0.5f)).AddComponent<TapisGlissant>();
        belt.gameObject.AddComponent<TapisRoulant>();
        belt.dirTransform = Child("Direction", belt.transform, Vector3.zero).transform;
        // The belt is 6 wide and its direction marker faces 90 degrees about Y. forceToAdd is 4.
        belt.dirTransform.localEulerAngles = new Vector3(0f, 90f, 0f);
        belt.forceToAdd = 4f;
        return belt;
    }

    public static bounceCloud bounceCloud(Vector3 at)
    {
        GameObject go = Box("Cloud", at + V(4f, 3f), new Vector2(3f, 0.5f), "oneWayCollider");
        // The cloud stays inactive while its parts are wired and is then activated, so its
        // components start up with the model, tweens and callback already in place.
        go.SetActive(false);
        var cloud = go.AddComponent<bounceCloud>();
        GameObject model = Child("model", go.transform, Vector3.zero);
        Tween(model, DOTweenAnimation.AnimationType.Scale, "ScaleOut", 0.3f, Vector3.zero);
        Tween(model, DOTweenAnimation.AnimationType.Scale, "ScaleBack", 0.3f, Vector3.one);
        GameObject sprite = Child("Sprite", model.transform, Vector3.zero);
        sprite.AddComponent<SpriteRenderer>().sprite = Make.Sprite("Cloud");
        // When the sprite's 1 s fade completes, the tween calls the cloud's "Disappear".
        Tween(sprite, DOTweenAnimation.AnimationType.Fade, "fadeOut", 1f, Vector3.zero, 0f).onComplete.AddPersistent(cloud, "Disappear");
        go.SetActive(true);
        return cloud;
    }

    public static Plateforme Plateforme(Vector3 at)
    {
        GameObject go = Child("PlatformPath", null, at + V(4f, 0f));
        var path = go.AddComponent<plateformPath>();
        // The path runs from local (0, 1) to (10, 1). The platform starts at the path's origin,
        // and the mover starts switched off.
        go.AddComponent<Ferr2D_Path>().pathVerts.AddRange(new[] { new Vector2(0f, 1f), new Vector2(10f, 1f) });
        var mover = go.AddComponent<Plateforme>();
        mover.chemin = go;
        mover.plateforme = path.plateforme = Box("Platform", Vector3.zero, new Vector2(3f, 0.5f), "ground", go.transform);
        Box("DetectPlayer", V(0f, 0.75f), new Vector2(3f, 1f), "TrigZone", mover.plateforme.transform, true).AddComponent<plateformDetectPlayer>();
        mover.turnedOn = false;
        // The switch is a 1 x 2 trigger at x-2, y 1 from the bay's start, which turns the platform
        // on through Interrupteur.
        mover.interrupteur = Box("Switch", at + V(-2f, 1f), new Vector2(1f, 2f), "TrigZone", null, true).AddComponent<Interrupteur>();
        return mover;
    }

    public static Rail Rail(Vector3 at)
    {
        GameObject loftPrefab = null;
        GameObject go = Child("Rail", null, at + V(4f, 1f));
        // The rail stays inactive until its line, spline, follower and loft prefab are set.
        go.SetActive(false);
        go.layer = LayerMask.NameToLayer("ground");
        var rail = go.AddComponent<Rail>();
        rail.line = Make.Add<MegaShapeLine>("Line", go.transform);
        var spline = new MegaSpline();
        // The spline has two knots, from local 0 to (12, 2), and its handles point along the way.
        // The follower moves along it at speed 5.
        spline.knots.Add(new MegaKnot { p = Vector3.zero, outvec = V(4f, 0f) });
        spline.knots.Add(new MegaKnot { p = V(12f, 2f), invec = V(8f, 2f) });
        rail.line.splines.Add(spline);
        rail.dummy = Make.Add<MegaPathFollow>("RailDummy", go.transform);
        rail.dummy.path = rail.line;
        rail.dummy.speed = 5f;
        rail.railLoftPrefab = Make.Prefab(ref loftPrefab, () =>
        {
            var loft = Make.Add<MegaShapeLoft>("RailLoft");
            var layer = loft.gameObject.AddComponent<MegaLoftLayerCloneSplineSimple>();
            layer.mainObj = new Mesh { vertices = new[] { V(-1f, -0.1f), V(1f, 0.1f) } };
            loft.Layers = new MegaLoftLayerBase[] { layer };
            return loft.gameObject;
        });
        go.SetActive(true);
        // Below, a Ferr2D terrain path runs from 0 to (12, 0) and then down to (12, -2). Its
        // follower starts with an empty node list.
        GameObject terrain = Child("FerrTerrain", null, at + V(4f, -3f));
        terrain.AddComponent<Ferr2D_Path>().pathVerts.AddRange(new[] { Vector2.zero, new Vector2(12f, 0f), new Vector2(12f, -2f) });
        terrain.AddComponent<Ferr2DT_PathTerrain>();
        var follow = terrain.AddComponent<FerrPathFollow>();
        follow.info = new FerrPathFollow.PathInfo { nodes = new System.Collections.Generic.List<FerrPathFollow.NodeInfo>() };
        follow.dummy = Child("FerrDummy", null, at).transform;
        return rail;
    }

    public static oneWayCollider OneWay(Vector3 at)
    {
        GameObject go = Box("OneWay", at + V(4f, 3f), new Vector2(4f, 0.5f), "oneWayCollider");
        // A one-way "oneWayCollider" box hangs 3 up, and a right-facing Ledge child is attached to
        // it.
        Make.Add<Ledge>("Ledge", go.transform).ledgeDir = Ledge.LedgeDir.Right;
        return go.AddComponent<oneWayCollider>();
    }

    // ---- Hazards ----

    public static Stomp Stomp(Vector3 at)
    {
        GameObject go = Child("Stomp", null, at + V(4f, 0f));
        var stomp = go.AddComponent<Stomp>();
        // The crusher starts 5 up. Its yoyo tween moves it to 1.5 and back every second, without
        // end. Bottom is the fixed second crush box at the floor, which is why staticZone2 is
        // true.
        GameObject crusher = Box("Crusher", V(0f, 5f), new Vector2(2f, 1f), "ground", go.transform);
        Loop(Tween(crusher, DOTweenAnimation.AnimationType.LocalMove, "", 1f, V(0f, 1.5f)), LoopType.Yoyo);
        GameObject bottom = Box("Bottom", V(0f, 0.15f), new Vector2(2f, 0.3f), "TrigZone", go.transform);
        stomp.crushZones.Add(new Stomp.CrushZoneDuo { crushZone1 = crusher.GetComponent<BoxCollider2D>(), crushZone2 = bottom.GetComponent<BoxCollider2D>(), staticZone2 = true });
        return stomp;
    }

    public static Laser Laser(Vector3 at)
    {
        GameObject go = Child("Laser", null, at + V(4f, 0f));
        // The laser is tagged "Piques" and stays inactive until it is fully wired. The beam runs
        // from 0.5 up to 4 up.
        go.SetActive(false);
        go.tag = "Piques";
        go.AddComponent<EdgeCollider2D>().isTrigger = true;
        go.AddComponent<AudioSource>();
        var laser = go.AddComponent<Laser>();
        laser.start = Child("Start", go.transform, V(0f, 0.5f)).transform;
        laser.end = Child("End", go.transform, V(0f, 4f)).transform;
        laser.start.gameObject.AddComponent<SpriteRenderer>();
        laser.end.gameObject.AddComponent<SpriteRenderer>();
        laser.onSprite = Make.Sprite("LaserOn");
        laser.offSprite = Make.Sprite("LaserOff");
        Make.Add<LineRenderer>("Beam", go.transform);
        laser.particles = Make.Add<ParticleSystem>("Sparks", go.transform);
        // The first shot comes after 2 s, and then the laser is on for 1 s and off for 1 s.
        laser.waitSecondsBeforeFirst = 2f;
        laser.secondsOn = laser.secondsOff = 1f;
        go.SetActive(true);
        return laser;
    }

    public static MovingLava MovingLava(Vector3 at)
    {
        // The lava starts 12 below in the bay's floor gap and moves up 5 over 10 s. Its top goes
        // from y -11 to -6, which is still below the floor.
        GameObject lava = Box("Lava", at + V(4f, -12f), new Vector2(4f, 2f), "Default", null, true);
        lava.AddComponent<KillZone>();
        var m = lava.AddComponent<MovingLava>();
        m.relativeMove = V(0f, 5f);
        m.duration = 10f;
        return m;
    }

    /// <summary>
    /// Every bay gets a 1 x 2 trigger 2 before its start.
    /// </summary>
    static void CheckPoint(Vector3 at) { Box("CheckPoint", at + V(-2f, 1f), new Vector2(1f, 2f), "TrigZone", null, true).AddComponent<CheckPoint>(); }

    public static RocherRoulant RocherRoulant(Vector3 at)
    {
        var rocher = Box("BoulderTrigger", at + V(4f, 1f), new Vector2(2f, 2f), "TrigZone", null, true).AddComponent<RocherRoulant>();
        rocher.timeToExplode = 3f;
        rocher.explosion = Particle("BoulderExplosion");
        // The boulder waits kinematic 8 above its trigger, and it explodes 3 s after it is set
        // off.
        GameObject ball = Child("Boulder", rocher.transform, V(0f, 8f));
        rocher.boule = ball.AddComponent<Rigidbody2D>();
        rocher.boule.isKinematic = true;
        ball.AddComponent<CircleCollider2D>().radius = 1f;
        var stone = ball.AddComponent<RollingStone>();
        GameObject death = Child("Death", ball.transform, Vector3.zero);
        stone.deathCol = death.AddComponent<CircleCollider2D>();
        // The kill circle, with radius 1.1, is just larger than the solid body, with radius 1, so
        // contact with it counts before the two bodies touch.
        stone.deathCol.radius = 1.1f;
        stone.deathCol.isTrigger = true;
        death.AddComponent<KillZone>();
        return rocher;
    }

    public static Eboulement Eboulement(Vector3 at)
    {
        var fall = Box("RockFall", at + V(4f, 1f), new Vector2(2f, 2f), "TrigZone", null, true).AddComponent<Eboulement>();
        // Three solid 0.8 rocks on "ennemys" sit at x -1, 0 and 1, and at heights 7, 8 and 9 above
        // the trigger.
        for (int i = 0; i < 3; i++) Box("Rock" + i, V(i - 1f, 7f + i), new Vector2(0.8f, 0.8f), "ennemys", fall.transform);
        return fall;
    }

    public static Pont_pierre Pont_pierre(Vector3 at)
    {
        GameObject go = Child("StoneBridge", null, at + V(8f, 0f));
        // The 6 x 2 trigger covers the three stones. Each stone's top is at y 0, level with the
        // floors on both sides.
        var bridge = Box("BridgeTrigger", V(0f, 1f), new Vector2(6f, 2f), "TrigZone", go.transform, true).AddComponent<Pont_pierre>();
        bridge.Pierres = new GameObject[3];
        for (int i = 0; i < 3; i++) bridge.Pierres[i] = Box("Stone" + i, V(2f * i - 2f, -0.25f), new Vector2(2f, 0.5f), "ground", go.transform);
        return bridge;
    }

    public static Stalactite Stalactite(Vector3 at)
    {
        // The trigger spans y 0 to 6. The spike starts 5 above the trigger's centre, at y 8.
        var stalactite = Box("Stalactite", at + V(4f, 3f), new Vector2(2f, 6f), "TrigZone", null, true).AddComponent<Stalactite>();
        stalactite.stal = Box("Stal", V(0f, 5f), new Vector2(0.6f, 1.5f), "TrigZone", stalactite.transform, true, "Piques");
        stalactite.stal.AddComponent<Rigidbody2D>().isKinematic = true;
        var shake = Tween(stalactite.stal, DOTweenAnimation.AnimationType.ShakePosition, "", 0.5f, V(0.1f, 0f));
        // When the 0.5 s shake completes, it calls "Lache" on the stalactite.
        shake.onComplete.AddPersistent(stalactite, "Lache");
        // The tip is 0.7 below the centre of the 1.5-tall spike, just inside its lower end.
        var stop = Box("Tip", V(0f, -0.7f), new Vector2(0.2f, 0.2f), "TrigZone", stalactite.stal.transform, true).AddComponent<StalactiteStop>();
        stop.Particle = Particle("StalactiteDust");
        return stalactite;
    }

    public static Rouleaux_Mine Rouleaux_Mine(Vector3 at)
    {
        GameObject roller = Box("MineRoller", at + V(4f, 1f), new Vector2(2f, 2f), "TrigZone", null, true);
        // A solid 2 x 1.5 log sits on the floor under the roller's trigger.
        Box("Log", at + V(4f, 0.75f), new Vector2(2f, 1.5f), "ground");
        return roller.AddComponent<Rouleaux_Mine>();
    }

    static GameObject Ball(ref GameObject cache, string name, Action<GameObject> extra)
    {
        // Shared base for ball prefabs: a weightless 0.3 circle on "ennemys". extra adds each
        // kind's own parts last.
        return Make.Prefab(ref cache, () =>
        {
            GameObject b = Make.Go(name);
            b.layer = LayerMask.NameToLayer("ennemys");
            b.AddComponent<Rigidbody2D>().gravityScale = 0f;
            b.AddComponent<CircleCollider2D>().radius = 0.3f;
            extra(b);
            return b;
        });
    }

    static GameObject canonBall, snowBall, sabordBall, dart;

    /// <summary>
    /// The canon and popBoulet both use this one cached ball.
    /// </summary>
    static GameObject CanonBall() { return Ball(ref canonBall, "Boulet", b => b.AddComponent<boulet>().explosion = Particle("BouletExplosion")); }

    public static Canon Canon(Vector3 at)
    {
        // The canon fires every 2 s from an origin 1 to its right, turned 90 degrees about Y. The
        // wall 10 further on stops the balls inside the bay.
        var canon = Child("Canon", null, at + V(2f, 1f)).AddComponent<Canon>();
        canon.origin = Child("Origin", canon.transform, Vector3.right).transform;
        canon.origin.localEulerAngles = new Vector3(0f, 90f, 0f);
        canon.projectile = CanonBall();
        canon.timeBetweenShoot = 2f;
        Box("Wall", at + V(12f, 1f), new Vector2(1f, 2f));
        return canon;
    }

    public static Sabord Sabord(Vector3 at)
    {
        GameObject go = Box("Sabord", at + V(4f, 1f), new Vector2(6f, 4f), "TrigZone", null, true);
        // The "Fire" trigger moves Idle to Shoot, and after 0.2 s it returns to Idle with "Fire".
        AnimatorPart.On(go.AddComponent<Animator>(), "Idle").Trigger("Idle", "Fire", "Shoot").After("Shoot", 0.2f, "Idle", "Fire");
        var sabord = go.AddComponent<Sabord>();
        sabord.launcher = Child("Launcher", go.transform, V(3f, 0f)).transform;
        sabord.launcher.localEulerAngles = new Vector3(0f, -90f, 0f);
        sabord.startVelocity = 10f;
        // The ball has a 3D Rigidbody and SphereCollider plus a CircleCollider2D trigger, and it
        // is tagged "Piques". It leaves from 3 ahead at a speed of 10.
        sabord.projectile = Make.Prefab(ref sabordBall, () =>
        {
            var b = Make.Add<Rigidbody>("SabordBall").gameObject;
            b.AddComponent<SphereCollider>();
            b.AddComponent<CircleCollider2D>().isTrigger = true;
            b.tag = "Piques";
            return b;
        });
        sabord.Particules = Particle("SabordSmoke");
        return sabord;
    }

    public static popBoulet popBoulet(Vector3 at)
    {
        var pop = Child("PopCanon", null, at + V(4f, 1f)).AddComponent<popBoulet>();
        pop.pos = Child("Mouth", pop.transform, Vector3.right);
        pop.boulet = CanonBall();
        Box("Wall", at + V(12f, 1f), new Vector2(1f, 2f));
        return pop;
    }

    public static SpawnOnTrig SpawnOnTrig(Vector3 at)
    {
        // The spawner is a 2 x 6 trigger 10 into the bay and 6 up. Snowballs have gravity and a
        // trigger collider.
        var spawn = Box("SnowSpawner", at + V(10f, 6f), new Vector2(2f, 6f), "TrigZone", null, true).AddComponent<SpawnOnTrig>();
        spawn.SpawnObject = Ball(ref snowBall, "SnowBall", b =>
        {
            b.GetComponent<Rigidbody2D>().gravityScale = 1f;
            b.GetComponent<CircleCollider2D>().isTrigger = true;
            b.AddComponent<BouleDeNeige>().bouleParticule = Make.Add<ParticleSystem>("Snow", b.transform);
        }).transform;
        GameObject cart = Box("Chariot", at + V(-12f, 4f), new Vector2(2f, 1f), "ground");
        cart.AddComponent<Rigidbody2D>().isKinematic = true;
        // The cart has no parent, so its local move is a world move. It covers 26 units, from x-12
        // to x+14, in 3.25 s, which is 8 per second at an even speed, and then it starts again.
        Loop(Tween(cart, DOTweenAnimation.AnimationType.LocalMove, "", 3.25f, at + V(14f, 4f)), LoopType.Restart).easeType = Ease.Linear;
        return spawn;
    }

    public static StatueFlechette StatueFlechette(Vector3 at)
    {
        var statue = Box("Statue", at + V(16f, 2f), new Vector2(10f, 4f), "TrigZone", null, true).AddComponent<StatueFlechette>();
        // With its -5 offset, the 10-wide trigger is centred at x+11 and spans x+6 to x+16, in
        // front of the statue.
        statue.GetComponent<BoxCollider2D>().offset = new Vector2(-5f, 0f);
        statue.posFlechette = Child("DartOut", statue.transform, V(-1f, -0.5f));
        statue.ShootRate = 3f;
        // A dart has no gravity. It has a solid standing box on "Default" and a trigger hurting
        // box on "TrigZone" tagged "Piques", with the same size.
        statue.flechette = Make.Prefab(ref dart, () =>
        {
            GameObject d = Make.Go("Flechette");
            d.AddComponent<Rigidbody2D>().gravityScale = 0f;
            var f = d.AddComponent<Flechette>();
            f.container = d;
            f.standElement = Box("Stand", Vector3.zero, new Vector2(1f, 0.2f), "Default", d.transform);
            f.hurtElement = Box("Hurt", Vector3.zero, new Vector2(1f, 0.2f), "TrigZone", d.transform, true, "Piques");
            f.model = Make.Add<SpriteRenderer>("model", d.transform).transform;
            return d;
        });
        Box("DartWall", at + V(2f, 1f), new Vector2(1f, 2f));
        // The ledge top is at 2.75 + 0.25 = 3. The statue shoots every 3 s.
        Box("Ledge", at + V(12f, 2.75f), new Vector2(3f, 0.5f));
        return statue;
    }

    // ---- Areas ----

    public static HiddenArea HiddenArea(Vector3 at)
    {
        // A 4 x 4 trigger 2 up, given a MeshRenderer with a new "HiddenWall" material.
        GameObject go = Box("HiddenArea", at + V(4f, 2f), new Vector2(4f, 4f), "TrigZone", null, true);
        go.AddComponent<MeshRenderer>().sharedMaterial = new Material("HiddenWall");
        return go.AddComponent<HiddenArea>();
    }
}
