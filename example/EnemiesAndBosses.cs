// Enemies and the six world bosses: "1-2" is the common level with a few enemies, "1-12".."6-12" the common level
// with that world's boss arena. The bosses' animator controllers are played by AnimatorPart.
using System;
using UnityEngine;

public static partial class Scenes
{
    /// <summary>
    /// Prefab slots for this file's enemies and projectiles. Each one is handed by reference to
    /// Make.Prefab together with the code that builds that object. bossPrefabs has 7 slots so that
    /// a world number from 1 to 6 can index it directly; slot 0 is never used.
    /// </summary>
    static GameObject nano, bee, boulet, coconut, egg, tnt, rocket;
    static GameObject[] bossPrefabs = new GameObject[7];

    static partial void RegisterLevels()
    {
        // The common level at "1-2" gets its enemies. Enemies returns the same LevelParts it was
        // given.
        Host.RegisterScene("1-2", () => Enemies(Level()));
        // Registers the boss levels "1-12" through "6-12". Each world number is passed to
        // BossLevel, which takes every step based on that number.
        for (int w = 1; w <= 6; w++)
        {
            // This copy is required. A C# for loop has one shared variable, and it holds 7 once
            // the loop ends. A lambda that captured w would therefore call BossLevel(7) for every
            // scene, and BossPrefab(7) would read past the end of the 7-slot array.
            int world = w;
            Host.RegisterScene(w + "-12", () => BossLevel(world));
        }
    }

    /// <summary>
    /// Makes a child object with a box collider placed in the parent's local space. A null layer
    /// keeps the new object's default layer. With a null parent, pos is a world position.
    /// </summary>
    static BoxCollider2D Box(string name, Transform parent, Vector2 pos, Vector2 size, bool trigger, string layer = null)
    {
        BoxCollider2D box = Make.Add<BoxCollider2D>(name, parent);
        box.transform.localPosition = pos;
        box.size = size;
        box.isTrigger = trigger;
        if (layer != null) box.gameObject.layer = LayerMask.NameToLayer(layer);
        return box;
    }

    /// <summary>
    /// Replaces the position that Box set with a world position. Arena parts are children of the
    /// boss trigger at x 25, but they can still be placed with absolute x values such as 23 or 46.
    /// </summary>
    static BoxCollider2D At(BoxCollider2D box, float x, float y)
    {
        box.transform.position = new Vector3(x, y, 0f);
        return box;
    }

    /// <summary>
    /// Adds a trigger box on the default layer with the component T on the same object. It is used
    /// for sensing zones and weak spots.
    /// </summary>
    static T Dummy<T>(string name, Transform parent, Vector2 pos, Vector2 size) where T : Component
    {
        return Box(name, parent, pos, size, true).gameObject.AddComponent<T>();
    }

    static ParticlePlayer Particles(string name, Transform parent)
    {
        ParticlePlayer p = Make.Add<ParticleSystem>(name, parent).gameObject.AddComponent<ParticlePlayer>();
        return p;
    }

    /// <summary>A walking nano: its body hurts the player, its head is the weak spot.</summary>
    public static GameObject Nano()
    {
        // The body is a 0.8 x 1 trigger on "ennemys" with gravityScale 0, so the nano does not
        // fall. The head is a trigger 0.7 above the body's centre that carries HurtEnnemy. Dummy
        // sets no layer, so the head's layer is set here.
        return Make.Prefab(ref nano, () =>
        {
            GameObject n = Box("Nano", null, Vector2.zero, new Vector2(0.8f, 1f), true, "ennemys").gameObject;
            n.AddComponent<Rigidbody2D>().gravityScale = 0f;
            n.AddComponent<enemy>().model = Make.Go("Model", n.transform).transform;
            Dummy<HurtEnnemy>("Head", n.transform, new Vector2(0f, 0.7f), new Vector2(0.8f, 0.4f)).gameObject.layer = LayerMask.NameToLayer("ennemys");
            return n;
        });
    }

    /// <summary>
    /// Instantiates at a world x, y with no rotation and returns T from the root object. It returns
    /// null if the root has no T.
    /// </summary>
    static T Place<T>(GameObject prefab, float x, float y) where T : Component
    {
        return UnityEngine.Object.Instantiate(prefab, new Vector3(x, y, 0f), Quaternion.identity).GetComponent<T>();
    }

    /// <summary>A beehive at x -9, a spear thrower walking from x -6, a SpringFish in a pool above x 2, a nano taking two hits walking at x 4,
    /// a spider hanging at x 8 (its solid body lands it), a carnivorous plant at x 12, a sea mine at x 17 beside a nano, and a kill zone
    /// below the level's end (x 20).</summary>
    public static LevelParts Enemies(LevelParts level)
    {
        // The hive is at (-9, 5). Its 4 x 3 fly zone is centred 2 below the hive, so the zone
        // spans y 1.5 to 4.5.
        Ruche hive = Make.Add<Ruche>("Ruche");
        hive.transform.position = new Vector3(-9f, 5f, 0f);
        hive.flyZone = Dummy<DummyManager>("FlyZone", hive.transform, new Vector2(0f, -2f), new Vector2(4f, 3f));
        hive.rucheCollider = Dummy<DummyManager>("RucheCollider", hive.transform, Vector2.zero, new Vector2(1f, 1f));
        // A kinematic Rigidbody2D lets the hive's collider take part in contacts without gravity
        // or pushes moving it.
        hive.rucheCollider.gameObject.AddComponent<Rigidbody2D>().isKinematic = true;
        // Every bee is a NanoBee with a model child and a 0.4 trigger body on "ennemys".
        hive.beePrefab = Make.Prefab(ref bee, () =>
        {
            NanoBee b = Make.Add<NanoBee>("Bee");
            b.model = Make.Go("BeeModel", b.transform).transform;
            Box("BeeBody", b.transform, Vector2.zero, new Vector2(0.4f, 0.4f), true, "ennemys");
            return b.gameObject;
        });

        // The spear thrower is built from a nano instance. Its box body is replaced by a circle
        // trigger. DestroyImmediate removes the box at once; a deferred Destroy would leave both
        // colliders on the object until the end of the frame.
        enemy tarzan = Place<enemy>(Nano(), -6f, 0.5f);
        tarzan.name = "NanoTarzan";
        UnityEngine.Object.DestroyImmediate(tarzan.GetComponent<BoxCollider2D>());
        tarzan.gameObject.AddComponent<CircleCollider2D>().isTrigger = true;
        NanoTarzan t = tarzan.gameObject.AddComponent<NanoTarzan>();
        t.anim = Make.Add<Animator>("TarzanModel", tarzan.transform);
        t.anim.gameObject.AddComponent<EnemyAction>();
        // The Animator starts in Walk. The "throw" trigger moves it to Throw, and after 0.3 s it
        // returns to Walk. The extra name "Shoot" is passed with that step, the same way Phases
        // passes its start and end names.
        AnimatorPart.On(t.anim, "Walk").Trigger("Walk", "throw", "Throw").After("Throw", 0.3f, "Walk", "Shoot");
        // A 4 x 2 view zone is centred 2.5 ahead of the thrower and 0.5 up.
        t.viewFrustrum = Dummy<DummyManager>("ViewFrustrum", tarzan.transform, new Vector2(2.5f, 0.5f), new Vector2(4f, 2f));
        t.spearParent = Make.Go("SpearParent", tarzan.transform);
        t.spearParent.transform.localPosition = new Vector3(0.3f, 1f, 0f);
        t.spearParent.transform.localEulerAngles = new Vector3(-45f, 90f, 0f);
        // The spear has three colliders with separate roles. A solid kinematic box is colWood. A
        // trigger "col" on "ennemys" is the hurting part, and NanoTarzanSpear holds it. A trigger
        // on "TrigZone" tagged "Spear" is the pickup.
        BoxCollider2D spear = Box("Spear", t.spearParent.transform, Vector2.zero, new Vector2(0.2f, 0.2f), false);
        t.spear = spear.gameObject;
        t.colWood = spear;
        spear.gameObject.AddComponent<Rigidbody2D>().isKinematic = true;
        t.spearHurt = Box("col", spear.transform, Vector2.zero, new Vector2(0.3f, 0.3f), true, "ennemys").gameObject;
        spear.gameObject.AddComponent<NanoTarzanSpear>().hurtCol = t.spearHurt;
        Box("Pickup", spear.transform, Vector2.zero, new Vector2(0.4f, 0.4f), true, "TrigZone").tag = "Spear";

        // The water is centred at (2, 5.8) and is 8 x 8, so it spans x -2 to 6 and y 1.8 to 9.8.
        // The SpringFish zone spans y 4.5 to 7.5, which lies inside it.
        GameObject water = Box("Water", null, new Vector2(2f, 5.8f), new Vector2(8f, 8f), true).gameObject;
        water.tag = "Water";
        water.layer = 25;
        SpringFish fish = Box("SpringFish", null, new Vector2(2f, 6f), new Vector2(6f, 3f), true).gameObject.AddComponent<SpringFish>();
        fish.fish = Make.Go("Fish", fish.transform);
        fish.model = Make.Add<Animator>("FishModel", fish.fish.transform).transform;
        Box("FishBody", fish.fish.transform, Vector2.zero, new Vector2(0.8f, 0.4f), true, "ennemys");
        // The fish model is turned 90 degrees about Y, and its body box stays on "ennemys".
        fish.model.localEulerAngles = new Vector3(0f, 90f, 0f);
        fish.lookFrustrum = Dummy<DummyManager>("LookFrustrum", fish.transform, Vector2.zero, new Vector2(6f, 3f));
        fish.chargeSound = Make.Add<AudioSource>("ChargeSound", fish.transform);
        fish.attackSound = Make.Add<AudioSource>("AttackSound", fish.transform);
        // One chained assignment gives the charge and attack sources the same "fish" clip.
        fish.chargeSound.clip = fish.attackSound.clip = Make.Clip("fish");

        // This walking nano at x 4 starts with energy 2.
        Place<enemy>(Nano(), 4f, 0.5f).energy = 2;

        // The spider starts 4 units up and does not walk. It adds a solid body box to the nano's
        // trigger body. Its detect zone is centred 2.5 below the spider and is 5 tall, so it spans
        // world y -1 to 4 and reaches the floor under it. Its model is the nano's own "Model".
        enemy s = Place<enemy>(Nano(), 8f, 4f);
        s.name = "Spider";
        Spider spider = s.gameObject.AddComponent<Spider>();
        spider.reverse = true;
        s.walking = false;
        Box("Body", s.transform, Vector2.zero, new Vector2(0.8f, 1f), false, "ennemys");
        spider.detectPlayer = Dummy<DummyManager>("Detect", s.transform, new Vector2(0f, -2.5f), new Vector2(2f, 5f));
        spider.modelParent = Make.Go("ModelParent", s.transform);
        spider.model = s.model.gameObject;

        enemy p = Make.Add<enemy>("Plante");
        p.transform.position = new Vector3(12f, 0f, 0f);
        p.energy = -1;
        PlanteCarni plant = p.gameObject.AddComponent<PlanteCarni>();
        plant.anim = Make.Add<Animator>("Model", p.transform);
        plant.modelContainer = plant.anim.transform;
        // The head bone is a child of the Animator object, but HeadCol is a child of the plant
        // root. Copying the local position puts both at (-0.5, 1.5) only while the Animator object
        // sits at the root's origin.
        plant.headTransform = Make.Go("HeadBone", plant.anim.transform).transform;
        plant.headTransform.localPosition = new Vector3(-0.5f, 1.5f, 0f);
        plant.headCol = Make.Add<CircleCollider2D>("HeadCol", p.transform).transform;
        plant.headCol.localPosition = plant.headTransform.localPosition;
        plant.headCol.GetComponent<CircleCollider2D>().isTrigger = true;
        plant.headCol.gameObject.AddComponent<HurtEnnemy>();
        // The hit box is centred at (-1, 1) from the plant. The wake zone is centred at (-2, 1)
        // and is 4 x 2, so it spans local x -4 to 0 in front of the plant.
        plant.hitCol = Box("HitCol", p.transform, new Vector2(-1f, 1f), new Vector2(1f, 1f), true, "ennemys").transform;
        plant.wakeZone = Dummy<DummyManager>("WakeZone", p.transform, new Vector2(-2f, 1f), new Vector2(4f, 2f));
        plant.zzz = Make.Add<ParticleSystem>("Zzz", p.transform);

        Mine mine = Make.Add<Mine>("Mine");
        mine.transform.position = new Vector3(17f, 0.5f, 0f);
        // The mine's root gets a circle trigger. Its 3 x 3 hurt box on "ennemys" starts inactive,
        // and its explosion object is created inactive.
        mine.gameObject.AddComponent<CircleCollider2D>().isTrigger = true;
        mine.explosion = Make.Go("Explosion", mine.transform, false);
        mine.col = Box("MineHurt", mine.transform, Vector2.zero, new Vector2(3f, 3f), true, "ennemys").gameObject;
        mine.col.SetActive(false);
        mine.armedSound = Make.Add<AudioSource>("Armed", mine.transform);
        // The "mine" clip is set on armedSound and also on an AudioSource read from the mine's
        // root object.
        mine.armedSound.clip = mine.GetComponent<AudioSource>().clip = Make.Clip("mine");
        mine.objectsToDisable = new[] { Make.Go("MineModel", mine.transform) };
        Rigidbody piece = Make.Add<Rigidbody>("Piece", mine.transform);
        piece.isKinematic = true;
        mine.mineObjects = new[] { piece };
        mine.tetons = new[] { Make.Go("Teton", mine.transform).transform };
        // This nano does not walk. It stands at x 18.5, 1.5 from the mine, which is exactly where
        // the edge of the mine's 3 x 3 hurt box lies.
        Place<enemy>(Nano(), 18.5f, 0.5f).walking = false;
        // The kill zone is centred at (15, -8) and is 60 x 2, so it covers x -15 to 45 and y -9 to
        // -7, under the whole level.
        Zone<KillZone>("KillZone", new Vector2(15f, -8f), new Vector2(60f, 2f));
        return level;
    }

    /// <summary>
    /// Holds the shared arena pieces that Arena builds and that BossLevel hands to each boss
    /// controller.
    /// </summary>
    class ArenaParts
    {
        public Transform start, left, right, doorTarget, hide, ground, ceil;
        public BoxCollider2D camZone;
        public GameObject door, camZone2;
        /// <summary>
        /// Every ArenaParts builds its own Material and two 2 x 2 textures. Worlds 2 to 6 copy them
        /// into the boss.
        /// </summary>
        public Material mat = new Material("boss");
        public Texture tex1 = new Texture2D(2, 2), tex2 = new Texture2D(2, 2);
    }

    /// <summary>
    /// Creates a named marker and sets its world position, not its local one. The parent only
    /// groups the marker.
    /// </summary>
    static Transform Mark(string name, Transform parent, float x, float y)
    {
        Transform t = Make.Go(name, parent).transform;
        t.position = new Vector3(x, y, 0f);
        return t;
    }

    /// <summary>The arena from x 24 to 44 past the level's ground: its door at x 23, then the entry trigger at x 25 (the boss's controller),
    /// so the door shuts behind the player; a wall closes it at x 45.</summary>
    static T Arena<T>(LevelParts level, out ArenaParts a) where T : MonoBehaviour
    {
        // The floor runs from x 20 to 50 to hold the arena.
        Floor(level.ground, 20f, 50f);
        T boss = Zone<T>(typeof(T).Name, new Vector2(25f, 2f), new Vector2(1f, 4f));
        Transform t = boss.transform;
        a = new ArenaParts();
        // Every marker, collider and door below is a child of the boss trigger, but it is placed
        // by world x, y.
        a.start = Mark("StartPos", t, 40f, 0f);
        a.left = Mark("BossRoomLeft", t, 26f, 0f);
        a.right = Mark("BossRoomRight", t, 42f, 0f);
        a.hide = Mark("HidePlace", t, 34f, 12f);
        a.ground = Mark("GroundY", t, 34f, 0f);
        a.ceil = Mark("CeilY", t, 34f, 9f);
        // The camera zone is 22 x 10 and centred at (34, 5), so it covers x 23 to 45. It starts
        // disabled.
        a.camZone = At(Box("StartCamZone", t, Vector2.zero, new Vector2(22f, 10f), true), 34f, 5f);
        a.camZone.enabled = false;
        // The door is a solid "ground" box at x 23, 10 tall, and it starts inactive. PorteTarget
        // marks a point at the door's foot.
        a.door = At(Box("Porte", t, Vector2.zero, new Vector2(1f, 10f), false, "ground"), 23f, 5f).gameObject;
        a.door.SetActive(false);
        a.doorTarget = Mark("PorteTarget", t, 23f, 2f);
        // The wall is 2 wide and centred at x 46, so it spans x 45 to 47 and y 0 to 12.
        At(Box("Mur", t, Vector2.zero, new Vector2(2f, 12f), false, "ground"), 46f, 6f);
        // The level camera zone has no parent. It is centred at (5, 5) and is 30 x 12, so it
        // covers x -10 to 20, the ground before the arena.
        a.camZone2 = Box("LevelCamZone", null, new Vector2(5f, 5f), new Vector2(30f, 12f), true).gameObject;
        a.camZone2.AddComponent<CamZone>();
        return boss;
    }

    /// <summary>A boss body as BossControllerW2 holds it: body, checks, model with the animator, weak spot, hand.</summary>
    static BossControllerW2 BossBody(string name)
    {
        BossControllerW2 b = Make.Add<BossControllerW2>(name);
        // The 1.6 x 3 body box is offset 1.5 up, so its bottom edge sits at the boss's origin.
        // hurtZone copies that box as a HurtEnnemy trigger.
        BoxCollider2D col = b.gameObject.AddComponent<BoxCollider2D>();
        col.size = new Vector2(1.6f, 3f);
        col.offset = new Vector2(0f, 1.5f);
        b.body = b.gameObject.AddComponent<Rigidbody2D>();
        b.body.gravityScale = 0f;
        // GroundCheck is a thin box at the feet. LowGroundCheck is centred 0.5 below them, so it
        // spans from the feet down to 1 below.
        b.groundCheck = Box("GroundCheck", b.transform, new Vector2(0f, 0f), new Vector2(1f, 0.2f), true);
        b.lowGroundCheck = Box("LowGroundCheck", b.transform, new Vector2(0f, -0.5f), new Vector2(1f, 1f), true);
        b.anim = Make.Add<Animator>("Model", b.transform);
        b.model = b.anim.transform;
        // Head and LeftHand are children of the model, so they follow the Animator object. Pivot
        // is 1 up on the body.
        b.head = Mark("Head", b.model, 0f, 2.7f);
        b.leftHand = Mark("LeftHand", b.model, 0.6f, 2f);
        b.rotationPivot = Mark("Pivot", b.transform, 0f, 1f);
        b.bossExplode = Make.Go("BossExplode", b.transform, false);
        b.runParticle = Particles("RunParticle", b.transform);
        b.hurtParticle = Particles("HurtParticle", b.transform);
        b.hitParticle = Make.Go("HitParticle", b.transform, false);
        b.hurtZone = Dummy<HurtEnnemy>("HurtZone", b.transform, new Vector2(0f, 1.5f), new Vector2(1.6f, 3f));
        return b;
    }

    /// <summary>
    /// Builds the Animator graph of a phased boss. Intro goes to Run1 after 1 s. In phase p, Run p
    /// goes to Throw p after 1.5 s, and Throw p goes back to Run p after 0.5 s. The "Hit" trigger
    /// leads from either state to Hit p. Every phase except the last then goes to Jump p after 1 s,
    /// and a "Next" trigger moves it to Run p+1. With 3 phases this gives Run1 to Run3, Throw1 to
    /// Throw3, Hit1 to Hit3 and Jump1 to Jump2; Hit3 gets no way out here.
    /// </summary>
    static AnimatorPart Phases(AnimatorPart part, string intro, int phases, string start, string end, Func<StateMachineBehaviour> jump)
    {
        part.After(intro, 1f, "Run1");
        for (int p = 1; p <= phases; p++)
        {
            part.After("Run" + p, 1.5f, "Throw" + p, start).After("Throw" + p, 0.5f, "Run" + p, end)
                .Trigger("Run" + p, "Hit", "Hit" + p).Trigger("Throw" + p, "Hit", "Hit" + p);
            // jump is a factory, so each Jump state gets its own behaviour instance.
            if (p < phases) part.After("Hit" + p, 1f, "Jump" + p).Trigger("Jump" + p, "Next", "Run" + (p + 1)).Behaviour("Jump" + p, jump());
        }
        return part;
    }

    /// <summary>A boss's projectile, on the enemies' layer: it hurts the player it touches.</summary>
    static GameObject Projectile<T>(ref GameObject cache, string name, float radius, Action<T> setUp) where T : Component
    {
        // Every projectile is on "ennemys" with a circle collider and a Rigidbody2D left at its
        // defaults. setUp runs last, so it can make the body kinematic, weightless or a trigger.
        return Make.Prefab(ref cache, () =>
        {
            T t = Make.Add<T>(name);
            t.gameObject.layer = LayerMask.NameToLayer("ennemys");
            t.gameObject.AddComponent<CircleCollider2D>().radius = radius;
            t.gameObject.AddComponent<Rigidbody2D>();
            setUp(t);
            return t.gameObject;
        });
    }

    static GameObject BossPrefab(int world)
    {
        // World 1 builds its own BossControllerW1 body. Worlds 2 to 6 share the BossBody layout
        // and differ only in their Animator graph and extra parts.
        return Make.Prefab(ref bossPrefabs[world], () =>
        {
            if (world == 1)
            {
                BossControllerW1 b1 = Make.Add<BossControllerW1>("BossW1Body");
                b1.body = b1.gameObject.AddComponent<Rigidbody2D>();
                b1.body.gravityScale = 0f;
                b1.hitZone = Box("HitZone", b1.transform, new Vector2(0f, 1.5f), new Vector2(1.6f, 3f), true);
                b1.groundCheck = Box("GroundCheck", b1.transform, Vector2.zero, new Vector2(1f, 0.2f), true);
                b1.anim = Make.Add<Animator>("Model", b1.transform);
                b1.model = b1.anim.transform;
                b1.bossExplode = Make.Go("BossExplode", b1.transform, false);
                b1.runParticle = Particles("RunParticle", b1.transform);
                b1.hurtParticle = Particles("HurtParticle", b1.transform);
                b1.stunnedParticle = Particles("StunnedParticle", b1.transform);
                // The world 1 graph goes from Idle on "Next" to Start, and from Start to Run after
                // 0.5 s. The Hit, Jump, Death and Throw triggers each lead to their own state, and
                // each of those returns to Run or, for Death, goes on to Dead. Start, Hit, Jump
                // and Death get behaviours.
                AnimatorPart.On(b1.anim, "Idle").Trigger("Idle", "Next", "Start").After("Start", 0.5f, "Run")
                    .Trigger(null, "Hit", "Hit").After("Hit", 1f, "Run").Trigger(null, "Jump", "Jump").After("Jump", 1.5f, "Run")
                    .Trigger(null, "Death", "Death").After("Death", 1f, "Dead").Trigger(null, "Throw", "Throw").After("Throw", 0.5f, "Run")
                    .Behaviour("Start", new Boss_Start()).Behaviour("Hit", new BossPhaseHit()).Behaviour("Jump", new BossPhaseJump()).Behaviour("Death", new BossPhaseDeath());
                return b1.gameObject;
            }
            BossControllerW2 b = BossBody("BossW" + world + "Body");
            // World 3 leaves Idle for "Start". Every other world leaves it for "Intro", which
            // Phases and the world 5 and 6 graph start from.
            AnimatorPart part = AnimatorPart.On(b.anim, "Idle").Trigger("Idle", "Next", world == 3 ? "Start" : "Intro");
            if (world == 2)
            {
                BossW2_AnimEvents events = b.anim.gameObject.AddComponent<BossW2_AnimEvents>();
                events.leftHand = b.leftHand;
                // Both throwables are Coconut objects. The egg also holds the nano prefab; the
                // coconut does not. maxNanosInScene is set to 2.
                events.maxNanosInScene = 2;
                events.coconutPrefab = Projectile<Coconut>(ref coconut, "Coconut", 0.3f, c => c.GetComponent<Rigidbody2D>().isKinematic = true);
                events.eggPrefab = Projectile<Coconut>(ref egg, "Egg", 0.3f, c => { c.GetComponent<Rigidbody2D>().isKinematic = true; c.nanoPrefab = Nano(); });
                // World 2 runs three phases. Its start and end names are StartCoconut and
                // ThrowCoconut, and its Intro state gets BossW2_State_ActivatePlayer.
                Phases(part, "Intro", 3, "StartCoconut", "ThrowCoconut", () => new BossW2_State_JumpToNextPos()).Behaviour("Intro", new BossW2_State_ActivatePlayer());
            }
            else if (world == 3)
            {
                // World 3 has no Phases. Start goes to Run after 0.5 s. "Hit" leads to Explode,
                // Explode goes to Hide after 1 s, and "Next" moves it from Hide to Roll and from
                // Roll back to Run. W3 gives each of these states a BossW3_State with its own
                // action.
                part.Behaviour("Start", new Boss_Start()).After("Start", 0.5f, "Run")
                    .Trigger(null, "Hit", "Explode").After("Explode", 1f, "Hide").Trigger("Hide", "Next", "Roll").Trigger("Roll", "Next", "Run")
                    .Behaviour("Explode", W3(BossW3_State.StateAction.explodeIceBlock)).Behaviour("Hide", W3(BossW3_State.StateAction.JumpAndHide))
                    .Behaviour("Roll", W3(BossW3_State.StateAction.RollLoad));
            }
            else if (world == 4)
            {
                b.anim.gameObject.AddComponent<AttackEvents>();
                // World 4 reuses the world 2 jump behaviour, with Spawn and Throw as the names of
                // its phase steps.
                Phases(part, "Intro", 3, "Spawn", "Throw", () => new BossW2_State_JumpToNextPos()).Behaviour("Intro", new BossW4_State_ActivatePlayer());
            }
            else
            {
                // Worlds 5 and 6 share Intro, then Fight after 1 s, then the Hit state. The
                // NextPhase trigger names the full path "Base Layer.NextPhase.Fall", but the
                // following After calls name "Fall" and "Land" alone.
                part.After("Intro", 1f, "Fight").Behaviour("Intro", new BossW5_State_ActivatePlayer())
                    .Trigger(null, "Hit", "Hit").Trigger("Hit", "NextPhase", "Base Layer.NextPhase.Fall").After("Fall", 1f, "Land").After("Land", 0.5f, "Fight")
                    .Behaviour("Base Layer.NextPhase", new Bossw5_NextPhase()).Behaviour("Base Layer.NextPhase.Fall", new Bossw5_fallToGround());
                if (world == 5)
                {
                    // The grapple is a child of the model and has a maxLength of 20. Its hook is a
                    // 1 x 1 "ennemys" trigger 1.5 along the shoulder's local Z.
                    Grapple g = Make.Add<Grapple>("Grapple", b.model);
                    g.maxLength = 20f;
                    g.shoulder = Mark("Shoulder", g.transform, 0f, 1.5f);
                    g.hook = Box("Hook", g.shoulder, Vector2.zero, new Vector2(1f, 1f), true, "ennemys").transform;
                    g.hook.localPosition = new Vector3(0f, 0f, 1.5f);
                    part.After("Fight", 2f, "Grapple").After("Grapple", 1f, "Fight").Behaviour("Grapple", new BossW5_GrappleState()).Behaviour("Land", new BossW5_Land());
                }
                else
                {
                    ArthixBoss arthix = b.anim.gameObject.AddComponent<ArthixBoss>();
                    // The two hand markers mirror each other at x 0.6 and -0.6, both 2 up.
                    arthix.handDummies = new[] { Mark("HandL", b.model, 0.6f, 2f), Mark("HandR", b.model, -0.6f, 2f) };
                    arthix.rocketPrefab = Projectile<BossW6_Rocket>(ref rocket, "Rocket", 0.2f, r => r.GetComponent<Rigidbody2D>().gravityScale = 0f).transform;
                    // One inactive object serves as both the muzzle prefab and the impact prefab.
                    arthix.rocketMuzzlePrefab = arthix.rocketImpactPrefab = Make.Go("Muzzle", b.model, false).transform;
                    // World 6 loops from Fight, after 2 s, to Disappear. "Next" moves it to
                    // Reappear, and after 0.5 s it goes to Shoot. "Next" then brings it back to
                    // Fight.
                    part.After("Fight", 2f, "Base Layer.Teleport.Disappear").Trigger("Disappear", "Next", "Base Layer.Teleport.Reappear")
                        .After("Reappear", 0.5f, "Shoot").Trigger("Shoot", "Next", "Fight")
                        .Behaviour("Base Layer.Teleport", new Bossw6_Teleportations()).Behaviour("Base Layer.Teleport.Disappear", new Bossw6_Teleportations_Disappear())
                        .Behaviour("Base Layer.Teleport.Reappear", new Bossw6_Teleportations_Reappear()).Behaviour("Shoot", new Bossw6_Teleportations_Shoot())
                        .Behaviour("Fight", new Bossw6_Teleportations_LookAtPlayer());
                    b.anim.SetIKPass(0, true);
                }
            }
            return b.gameObject;
        });
    }

    /// <summary>
    /// Builds one BossW3_State set to the given action. It is called once for each world 3 state.
    /// </summary>
    static BossW3_State W3(BossW3_State.StateAction action)
    {
        BossW3_State s = new BossW3_State();
        s.stateAction = action;
        return s;
    }

    static LevelParts BossLevel(int world)
    {
        LevelParts level = Level();
        // A SoundManager must already be in the scene. Otherwise FindObjectOfType returns null and
        // reading bossMusic throws.
        AudioSource music = UnityEngine.Object.FindObjectOfType<SoundManager>().bossMusic;
        // The clip name comes from the world number, for example "boss3" for world 3.
        music.clip = Make.Clip("boss" + world);
        music.loop = true;
        ArenaParts a;
        Transform t;
        if (world == 1)
        {
            BossW1 b = Arena<BossW1>(level, out a);
            t = b.transform;
            b.bossPrefab = BossPrefab(1);
            // The same arena pieces are wired into each boss controller in turn. Only the fields
            // each type takes are set.
            b.startPos = a.start; b.startCamZone = a.camZone; b.porte = a.door; b.levelCamZones = new[] { a.camZone2 };
            b.bossRoomLeft = a.left; b.bossRoomRight = a.right;
            // The world 1 boulet has no gravity and a trigger collider. Its start and end
            // explosion share one inactive child.
            b.bouletPrefab = Projectile<bouletBoss>(ref boulet, "Boulet", 0.3f, f =>
            {
                f.GetComponent<Rigidbody2D>().gravityScale = 0f;
                f.GetComponent<CircleCollider2D>().isTrigger = true;
                f.explosionStart = f.explosionEnd = Make.Go("BouletExplosion", f.transform, false);
            });
            // BouletStart is at x 34, midway between BossRoomLeft at 26 and BossRoomRight at 42,
            // and 6 up.
            b.bouletStart = Mark("BouletStart", t, 34f, 6f);
            b.hurtSound = Make.Add<AudioSource>("HurtSound", t);
            b.laugh2Sound = Make.Add<AudioSource>("Laugh2Sound", t);
        }
        else if (world == 2)
        {
            BossW2 b = Arena<BossW2>(level, out a);
            t = b.transform;
            b.bossPrefab = BossPrefab(2);
            b.startPos = a.start; b.startCamZone = a.camZone; b.porte = a.door; b.levelCamZones = new[] { a.camZone2 };
            b.bossRoomLeft = a.left; b.bossRoomRight = a.right; b.mat = a.mat; b.tex1 = a.tex1; b.tex2 = a.tex2;
            // There are three landing points: the start at x 40, then x 28 and x 38.
            b.landingPositions = new[] { a.start, Mark("Landing1", t, 28f, 0f), Mark("Landing2", t, 38f, 0f) };
            // cocoSpeeds has three entries, the same as the three phases world 2's graph gets.
            // Their horizontal part grows from 6 to 10.
            b.cocoSpeeds = new[] { new Vector2(6f, 6f), new Vector2(8f, 6f), new Vector2(10f, 6f) };
            // Ledges over the floor, beside the walls until their phase slides them 4 units into the arena.
            b.blockToPhase2 = At(Box("BlockToPhase2", t, Vector2.zero, new Vector2(2f, 1f), false, "ground"), 46f, 3f).transform;
            b.blockToPhase3 = At(Box("BlockToPhase3", t, Vector2.zero, new Vector2(2f, 1f), false, "ground"), 22f, 3f).transform;
        }
        else if (world == 3)
        {
            BossW3 b = Arena<BossW3>(level, out a);
            t = b.transform;
            b.bossPrefab = BossPrefab(3);
            b.startPos = a.start; b.startCamZone = a.camZone; b.porte = a.door; b.levelCamZones = new[] { a.camZone2 };
            b.bossRoomLeft = a.left; b.bossRoomRight = a.right; b.mat = a.mat; b.tex1 = a.tex1; b.tex2 = a.tex2; b.hidePlace = a.hide;
            b.IceBlockContainer = Make.Go("IceBlock", t);
            // The ice block is at (34, 1) and holds three kinematic ExplodePiece bodies.
            b.IceBlockContainer.transform.position = new Vector3(34f, 1f, 0f);
            for (int i = 0; i < 3; i++) Make.Add<Rigidbody>("Ice" + i, b.IceBlockContainer.transform).gameObject.AddComponent<ExplodePiece>().GetComponent<Rigidbody>().isKinematic = true;
            // Six 2 x 1 "ennemys" triggers are placed every 3 units from x 28 to 43 at y 8, and
            // each has a "Rotor" child.
            for (int i = 0; i < 6; i++) Make.Go("Rotor", At(Box("Turbine" + i, t, Vector2.zero, new Vector2(2f, 1f), true, "ennemys"), 28f + 3f * i, 8f).transform);
            // Only the trigger's direct children named "Turbine" plus a suffix are added, in child
            // order, so the six turbines go into b.turbines.
            foreach (Transform turbine in t) if (turbine.name.StartsWith("Turbine")) b.turbines.Add(turbine);
            b.icebergExplosionSound = Make.Add<AudioSource>("IcebergSound", t);
            b.doorSound = Make.Add<AudioSource>("DoorSound", t);
            b.trapSound = Make.Add<AudioSource>("TrapSound", t);
            b.hurtSound = Make.Add<AudioSource>("HurtSound", t);
        }
        else if (world == 4)
        {
            BossW4 b = Arena<BossW4>(level, out a);
            t = b.transform;
            b.bossPrefab = BossPrefab(4);
            b.startPos = a.start; b.startCamZone = a.camZone; b.porte = a.door; b.porteTarget = a.doorTarget; b.levelCamZones = new[] { a.camZone2 };
            b.mat = a.mat; b.tex1 = a.tex1; b.tex2 = a.tex2;
            // The barrage is a solid 1 x 4 box at x 44, before the right wall, made of three
            // kinematic plank pieces.
            b.barrageContainer = At(Box("Barrage", t, Vector2.zero, new Vector2(1f, 4f), false, "ground"), 44f, 2f).gameObject;
            for (int i = 0; i < 3; i++) Make.Add<Rigidbody>("Plank" + i, b.barrageContainer.transform).gameObject.AddComponent<ExplodePiece>().GetComponent<Rigidbody>().isKinematic = true;
            b.barrageParticle = Make.Go("BarrageParticle", b.barrageContainer.transform, false);
            b.dynamiteStart = Make.Go("DynamiteStart", t);
            b.dynamiteStart.transform.position = new Vector3(40f, 3f, 0f);
            // Phase 2 lands at x 28. Phase 3 has two points, one raised to y 4 at x 34 and one at
            // x 40.
            b.landingPositionsPhase2 = new[] { Mark("Landing2", t, 28f, 0f) };
            b.landingPositionsPhase3 = new[] { Mark("Landing3a", t, 34f, 4f), Mark("Landing3b", t, 40f, 0f) };
            b.tntPrefab = Projectile<BossTNT>(ref tnt, "TNT", 0.3f, x =>
            {
                x.explodeParticule = Make.Go("TNTExplosion", x.transform, false);
                x.model = Make.Go("TNTModel", x.transform);
                x.hurtCollider = Box("TNTHurt", x.transform, Vector2.zero, new Vector2(3f, 3f), true, "ennemys");
                x.hurtCollider.enabled = false;
                x.GetComponent<Rigidbody2D>().isKinematic = true;
            });
            // SetParent keeps the world position, so the trigger stays at x 30 once it is under
            // the boss trigger.
            Zone<BossW2_TrigNextPos>("TrigNextPos", new Vector2(30f, 2f), new Vector2(1f, 4f)).transform.SetParent(t);
            b.speed = 10f;
            b.throwDir = new Vector2(1f, 1f);
            b.hurtSound = Make.Add<AudioSource>("HurtSound", t);
            b.tntExploSound = Make.Add<AudioSource>("TNTSound", t);
            b.throwSound = Make.Add<AudioSource>("ThrowSound", t);
        }
        else if (world == 5)
        {
            BossW5 b = Arena<BossW5>(level, out a);
            t = b.transform;
            b.bossPrefab = BossPrefab(5);
            b.startPos = a.start; b.startCamZone = a.camZone; b.porte = a.door; b.porteTarget = a.doorTarget; b.levelCamZones = new[] { a.camZone2 };
            b.bossRoomLeft = a.left; b.bossRoomRight = a.right; b.mat = a.mat; b.tex1 = a.tex1; b.tex2 = a.tex2;
            b.ceilY = a.ceil; b.groundY = a.ground; b.xMin = a.left; b.xMax = a.right;
            b.hurtSound = Make.Add<AudioSource>("HurtSound", t);
            b.landSound = Make.Add<AudioSource>("LandSound", t);
            b.landParticle = Make.Go("LandParticle", t, false);
            b.landCol = At(Box("LandCol", t, Vector2.zero, new Vector2(3f, 1f), true, "ennemys"), 40f, 0.5f).gameObject;
            b.landCol.SetActive(false);
            b.tapisFleches = Make.Go("TapisFleches", t, false);
            // The belt is 16 wide and centred at x 34, so it spans x 26 to 42, from BossRoomLeft
            // to BossRoomRight. Its top is at y 0. It starts disabled, and its direction marker
            // faces 90 degrees about Y.
            TapisGlissant tapis = At(Box("Tapis", t, Vector2.zero, new Vector2(16f, 0.5f), false, "ground"), 34f, -0.25f).gameObject.AddComponent<TapisGlissant>();
            tapis.dirTransform = Mark("TapisDir", tapis.transform, 34f, 0f);
            tapis.dirTransform.localEulerAngles = new Vector3(0f, 90f, 0f);
            tapis.forceToAdd = 4f;
            tapis.enabled = false;
            b.tapis = new[] { tapis };
            b.blocsTapis = new[] { tapis.gameObject.AddComponent<DG.Tweening.DOTweenAnimation>() };
        }
        else
        {
            BossW6 b = Arena<BossW6>(level, out a);
            t = b.transform;
            b.bossPrefab = BossPrefab(6);
            // World 6 gets no door or doorTarget, so the arena's door object stays inactive.
            b.startPos = a.start; b.startCamZone = a.camZone; b.levelCamZones = new[] { a.camZone2 };
            b.bossRoomLeft = a.left; b.bossRoomRight = a.right; b.mat = a.mat; b.tex1 = a.tex1; b.tex2 = a.tex2; b.groundY = a.ground;
            // The three teleport points are at both ends of the arena on the ground and in its
            // middle at y 4.
            b.teleportationPoints = new[] { Mark("TP1", t, 27f, 0f), Mark("TP2", t, 34f, 4f), Mark("TP3", t, 41f, 0f) };
            // The in and out effects share the same one-element array.
            b.teleportparticlesIn = b.teleportparticlesOut = new[] { Make.Go("TeleportFx", t, false).transform };
            b.hurtSound = Make.Add<AudioSource>("HurtSound", t);
            b.landSound = Make.Add<AudioSource>("LandSound", t);
            b.landParticle = Make.Go("LandParticle", t, false);
            b.landCol = Make.Go("LandCol", t, false);
        }
        return level;
    }
}
