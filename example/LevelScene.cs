// A level scene ("1-1"): the Manager, the player, the ground, the camera, the HUD with its panels and animators (GuiManager brings the popup),
// a sound manager, and the level's collectibles, checkpoint, kill zone and end. Level() builds the common part
// that other scenes (props, enemies, boss arenas) build on.
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public static partial class Scenes
{
    /// <summary>
    /// Holds what Level() builds, so that a scene's own setup can reach the Manager, the HUD, the
    /// ground parent, the camera controller and the canvas without searching the scene for them.
    /// </summary>
    public class LevelParts
    {
        public Manager manager;
        public GuiManager gui;
        public Transform ground, canvas;
        public CameraController cam;
    }

    /// <summary>"1-1": coins, gems, a big coin, a checkpoint and the decor before the flag at x 34; "1-3": the props and hazards (LevelProps) before it.</summary>
    static partial void Level(string sceneName)
    {
        // The shared objects must come first: Decor looks up the SoundManager that Level()
        // creates, and Floor parents new floors under level.ground.
        LevelParts level = Level();
        // The flag's x for the 1-1 layout; the kill zone and level end below are both sized and
        // placed from this value.
        float end = 34f;
        // Only the exact name "1-3" takes this branch, and there LevelProps.Add chooses the end x
        // itself; every other scene name gets the 1-1 layout.
        if (sceneName == "1-3") end = LevelProps.Add(level);
        else
        {
            // A second floor from x 23 to 40 (centre 31.5, width 17). With the common floor ending
            // at x 20, no floor spans x 20 to 23.
            Floor(level.ground, 23f, 40f);
            // Two coins, Coin0 at x 3 and Coin1 at x 4, each given the CoinSpark particle.
            for (int i = 0; i < 2; i++) Pickup<PartCoin>("Coin" + i, 3f + i).particle = LevelProps.Particle("CoinSpark");
            // Three gems at x 6, 7 and 8. The particle goes on a PartGem added beside the Gem, not
            // on the Gem itself.
            for (int i = 0; i < 3; i++) Pickup<Gem>("Gem" + i, 6f + i).gameObject.AddComponent<PartGem>().particle = LevelProps.Particle("GemSpark");
            // The level's one big coin at x 10 is tied to the bigCoin1 value, the same enum value
            // that the first HUD slot takes in BigCoinSlots.
            Pickup<bigCoin>("BigCoin1", 10f).bigPiece = Manager.bigCoinSelect.bigCoin1;
            Zone<CheckPoint>("CheckPoint", new Vector2(14f, 2f), new Vector2(1f, 4f));
            Decor(level);
        }
        // The centre is end/2 and the width is end+100, so the strip always reaches from x -50 to
        // end+50. With end 34 the centre is 17, the width is 134 and the span runs from -50 to 84,
        // between y -9 and -7, under both floors and the gap.
        Zone<KillZone>("KillZone", new Vector2(end / 2f, -8f), new Vector2(end + 100f, 2f));
        // A trigger 20 high centred at y 10 spans y 0 to 20 at the end x, so it stands on the
        // floor top.
        Zone<LevelEnd>("LevelEnd", new Vector2(end, 10f), new Vector2(1f, 20f));
    }

    /// <summary>
    /// Static, so they outlive a single build. Each is passed by ref to Make.Prefab together with
    /// the factory that builds its rock.
    /// </summary>
    static GameObject snowRock, skullRock;

    /// <summary>1-1's decor and sound: the decorations of the remote "Theme" (a tree, a pumpkin or a basket at x 5; the rock at x 12
    /// swapped for a snowy or a skull rock), the intro comic at the start and the cave comic at x 24, the level music fading out
    /// at x 30 and the waterfall at x 36, heard within 20 of the camera.</summary>
    static void Decor(LevelParts level)
    {
        // Each theme's decoration is built at once at (5, 1, 0) by Themed and handed to the
        // ThemeObject in a list.
        ThemeObject themed = Make.Add<ThemeObject>("ThemedDecor");
        themed.themes = new[] { Themed("Christmas", "ChristmasTree"), Themed("Halloween", "Pumpkin"), Themed("Easter", "EasterBasket") };
        ThemeSwap swap = themed.gameObject.AddComponent<ThemeSwap>();
        // The plain rock is built in the scene at (12, 0.3, 0); the ThemeSwap entries below hold
        // the snowy and skull variants for the Christmas and Halloween themes.
        swap.objectToReplace = Decoration("Rock", new Vector3(12f, 0.3f, 0f));
        swap.themes = new[]
        {
            new ThemeSwap.ThemeSwapElement { theme = ThemeSwap.ThemeName.Christmas, randomPrefabs = new[] { Make.Prefab(ref snowRock, () => Decoration("SnowRock", Vector3.zero)) } },
            new ThemeSwap.ThemeSwapElement { theme = ThemeSwap.ThemeName.Halloween, randomPrefabs = new[] { Make.Prefab(ref skullRock, () => Decoration("SkullRock", Vector3.zero)) } }
        };

        // Set to launch when the level starts, unlike the cave cinematic, which sits in a trigger
        // zone at x 24.
        LevelCinematic intro = Make.Add<LevelCinematic>("IntroCinematic");
        intro.launchAtStartLevel = true;
        intro.firstCinematicElement = Comic(level.canvas, "IntroComicPanel", "intro_1-1");
        Zone<LevelCinematic>("CaveCinematic", new Vector2(24f, 2f), new Vector2(1f, 4f)).firstCinematicElement = Comic(level.canvas, "CaveComicPanel", "cave_1-1");
        Zone<MusicStop>("MusicStop", new Vector2(30f, 2f), new Vector2(1f, 4f));

        // Requires the SoundManager built in Level(); if none exists, FindObjectOfType returns
        // null and the .levelMusic access throws.
        Looping(Object.FindObjectOfType<SoundManager>().levelMusic, "level1");
        AudioSource waterfall = Looping(Make.Add<AudioSource>("Waterfall"), "waterfall");
        waterfall.transform.position = new Vector3(36f, 2f, 0f);
        // The source gets SpatializedSource and the camera gets SpatializedListener; both halves
        // are added here.
        waterfall.gameObject.AddComponent<SpatializedSource>();
        level.cam.gameObject.AddComponent<SpatializedListener>();
    }

    static ThemeObject.Theme Themed(string theme, string decoration)
    {
        // All three themes use the same spot, (5, 1, 0), so the themes differ only in which sprite
        // stands there.
        return new ThemeObject.Theme { themeName = theme, objects = new[] { Decoration(decoration, new Vector3(5f, 1f, 0f)) } };
    }

    static GameObject Decoration(string name, Vector3 at)
    {
        // The name serves three uses: it names the object, it is the sprite key passed to
        // Make.Sprite, and it is the key Themed and Decor pass in.
        SpriteRenderer r = Make.Add<SpriteRenderer>(name);
        r.sprite = Make.Sprite(name);
        r.transform.position = at;
        return r.gameObject;
    }

    /// <summary>A comic page of a cutscene, with its skip button.</summary>
    static GameObject Comic(Transform canvas, string name, string cutscene)
    {
        // The panel is made under the canvas with false passed for its last argument, the same
        // flag that Animated and Img pass on as active.
        Cinematique comic = Make.Add<Cinematique>(name, canvas, false);
        comic.cinematiqueName = cutscene;
        // The cutscene key serves two uses: Make.Sprite loads the page image with it, and the same
        // string is set as cinematiqueName.
        Make.Add<Image>("ComicPage", comic.transform).sprite = Make.Sprite(cutscene);
        // The skip button's name drops "ComicPanel", so "IntroComicPanel" gives "SkipIntro" and
        // "CaveComicPanel" gives "SkipCave". It calls comic.Skip, and a persistent listener also
        // calls SetActive(false) on the panel.
        Make.Button("Skip" + name.Replace("ComicPanel", ""), comic.transform, comic, "Skip").onClick.AddPersistent(comic.gameObject, "SetActive", false);
        return comic.gameObject;
    }

    /// <summary>A looping source that plays while its object is enabled.</summary>
    static AudioSource Looping(AudioSource source, string clip)
    {
        source.clip = Make.Clip(clip);
        source.loop = true;
        // Starting is left to PlaySoundOnEnabled; nothing here calls Play.
        source.gameObject.AddComponent<PlaySoundOnEnabled>();
        return source;
    }

    /// <summary>The objects every level holds: GameData (when none exists), the store's characters, the Manager (which spawns
    /// the chosen character at the origin), the HUD, the sound manager, the ground from x -10 to 20 (top at y 0) and the main camera.</summary>
    public static LevelParts Level()
    {
        var level = new LevelParts();
        // Both the static instance and a scene search must come up empty before a new GameData is
        // instantiated, so an existing one is not duplicated.
        if (GameData.instance == null && Object.FindObjectOfType<GameData>() == null) Object.Instantiate(Prefabs.GameData());
        Store();
        level.manager = Make.Add<Manager>("Manager");
        // 0.8 is half the 1.6 height of the player box built in Player, so a box centred here
        // rests on the floor top at y 0.
        level.manager.transform.position = new Vector3(0f, 0.8f, 0f);
        SoundManager sound = Make.Add<SoundManager>("SoundManager");
        sound.levelMusic = Make.Add<AudioSource>("LevelMusic", sound.transform);
        sound.bossMusic = Make.Add<AudioSource>("BossMusic", sound.transform);
        level.ground = Make.Go("Ground").transform;
        // The common floor spans x -10 to 20 (centre 5, width 30); scene-specific floors are added
        // to the same parent.
        Floor(level.ground, -10f, 20f);

        Camera camera = Make.Add<Camera>("Main Camera");
        // The MainCamera tag is what Unity's Camera.main looks up.
        camera.tag = "MainCamera";
        camera.orthographic = true;
        // An orthographic size of 6 shows 12 units of height, and z -10 keeps the camera in front
        // of the sprites at z 0.
        camera.orthographicSize = 6f;
        camera.transform.position = new Vector3(0f, 0f, -10f);
        level.cam = camera.gameObject.AddComponent<CameraController>();

        level.canvas = Make.Go("Canvas").transform;
        // Unity UI buttons only receive clicks when an EventSystem is in the scene, so every HUD
        // and comic button relies on this object.
        Make.Add<UnityEngine.EventSystems.EventSystem>("EventSystem");
        level.gui = Hud(level.canvas);
        Object.Instantiate(Prefabs.LoadingScreen());
        return level;
    }

    /// <summary>A character's level player as its prefab holds it: the body, the model facing right, the hat's place, the points
    /// of the body that vines and bars hold (the hands and the left foot) and the zone that shots hit.</summary>
    public static PlayerManager Player(string name, Transform parent)
    {
        GameObject p = Make.Go(name, parent);
        p.tag = "Player";
        p.layer = LayerMask.NameToLayer("player");
        // The assignment's value is kept in size, so the hurt zone can be sized from the same box
        // further down.
        Vector2 size = p.AddComponent<BoxCollider2D>().size = new Vector2(0.8f, 1.6f);
        p.AddComponent<Rigidbody2D>();
        p.AddComponent<CharacterController2D>();
        PlayerManager player = p.AddComponent<PlayerManager>();
        player.anim = Make.Add<Animator>("Model", p.transform);
        // The model is turned 90° about y. The hat containers are children of the model, so they
        // turn with it; GymHang and LeftFoot are children of the body.
        player.anim.transform.localEulerAngles = new Vector3(0f, 90f, 0f);
        player.sounds.source = p.AddComponent<AudioSource>();
        PlayerHat hat = p.AddComponent<PlayerHat>();
        hat.hatContainer = LevelProps.Child("HatContainer", player.anim.transform, new Vector3(0f, 0.8f, 0f)).transform;
        hat.defaultHatContainer = Make.Go("DefaultHat", player.anim.transform).transform;
        player._dummies.GymHang = LevelProps.Child("GymHang", p.transform, new Vector3(0f, 1.6f, 0f)).transform;
        player._dummies.LeftFoot = LevelProps.Child("LeftFoot", p.transform, new Vector3(-0.2f, 0f, 0f)).transform;
        GameObject hurt = Make.Go("HurtZone", p.transform);
        hurt.layer = LayerMask.NameToLayer("playerHurtZone");
        BoxCollider2D zone = hurt.AddComponent<BoxCollider2D>();
        // The hurt zone is the body box grown by 0.2 on each axis, 0.1 per side: 0.8×1.6 becomes
        // 1.0×1.8. It is a trigger on the separate playerHurtZone layer.
        zone.size = size + new Vector2(0.2f, 0.2f);
        zone.isTrigger = true;
        return player;
    }

    public static void Floor(Transform ground, float fromX, float toX)
    {
        GameObject floor = Make.Go("Floor", ground);
        floor.layer = LayerMask.NameToLayer("ground");
        // The box is 1 high and centred at y -0.5, so its top is at y 0. The x centre is the
        // midpoint: -10 and 20 give 5, with width 30.
        floor.transform.position = new Vector3((fromX + toX) / 2f, -0.5f, 0f);
        floor.AddComponent<BoxCollider2D>().size = new Vector2(toX - fromX, 1f);
    }

    /// <summary>A pickup standing on the ground at x: a trigger circle.</summary>
    public static T Pickup<T>(string name, float x) where T : Component
    {
        T t = Make.Add<T>(name);
        // At y 0.8 with radius 0.3, the circle's bottom sits at 0.5, clear of the floor top at 0.
        t.transform.position = new Vector3(x, 0.8f, 0f);
        CircleCollider2D c = t.gameObject.AddComponent<CircleCollider2D>();
        c.radius = 0.3f;
        c.isTrigger = true;
        return t;
    }

    public static T Zone<T>(string name, Vector2 center, Vector2 size) where T : Component
    {
        T t = Make.Add<T>(name);
        // The Vector2 centre is assigned to a Vector3 position, so z becomes 0. The BoxCollider2D
        // has no offset, so center is the box's middle.
        t.transform.position = center;
        BoxCollider2D box = t.gameObject.AddComponent<BoxCollider2D>();
        box.size = size;
        box.isTrigger = true;
        return t;
    }

    static Animator Animated(string name, Transform parent, bool active = true)
    {
        return Make.Add<Animator>(name, parent, active);
    }

    static Image Img(string name, Transform parent, bool active = true)
    {
        return Make.Add<Image>(name, parent, active);
    }

    static Image Tweened(string name, Transform parent, bool active = true)
    {
        Image i = Img(name, parent, active);
        // autoPlay is off, so DOTween does not start this tween by itself; the image waits to be
        // played.
        i.gameObject.AddComponent<DOTweenAnimation>().autoPlay = false;
        return i;
    }

    /// <summary>GuiManager with the casque intro, the in-game HUD, the timer, and the death, pause and end panels.</summary>
    static GuiManager Hud(Transform canvas)
    {
        GuiManager g = Make.Add<GuiManager>("GUI", canvas);
        Transform t = g.transform;
        g.popupPrefab = Prefabs.Popup();
        g.bigCoinSpriteOn = Make.Sprite("bigCoinOn");
        g.loadGradient = new Gradient();
        // The UI is laid out against a 1920×1080 reference resolution.
        g.gameObject.AddComponent<CanvasScaler>().referenceResolution = new Vector2(1920f, 1080f);

        Animator casque = Animated("CasqueUI", t);
        g.casqueUI = casque.gameObject;
        casque.gameObject.AddComponent<StateEvent>();
        // The casque animator's states and transitions are declared through AnimatorPart's chain.
        // The names passed here must match the triggers that other code sets on this animator.
        AnimatorPart.On(casque, "Intro").After("Intro", 0.75f, "Out", "ActiveInGame", "ActiveCompteur", "LaunchGame")
            .Trigger(null, "checkpoint", "Intro").Trigger(null, "EndToRestart", "Restart")
            .Behaviour("Restart", new StateToRestart());

        Animator inGame = Animated("InGame", t, false);
        g.InGame = inGame.gameObject;
        Transform ig = inGame.transform;
        AnimatorPart.On(inGame, "inGame").Trigger(null, "HideInGameUI", "Hidden");
        g.labelLevelName = Make.Text("LevelName", ig);
        g.labelCoins = Make.Text("Coins", ig);
        g.iconCoins = Img("CoinsIcon", ig);
        g.labelGems = Make.Text("Gems", ig);
        g.iconLives = Img("LivesIcon", ig);
        g.enemiesKilled = Make.Text("EnemiesKilled", ig);
        g.bigCoin1 = Img("BigCoin1", ig);
        g.bigCoin2 = Img("BigCoin2", ig);
        g.bigCoin3 = Img("BigCoin3", ig);
        // Must run after bigCoin1–3 are assigned and after bigCoinSpriteOn is set, because it
        // reads both.
        BigCoinSlots(g);
        g.centerCogWheelContainer = Make.Go("CenterCogWheelContainer", ig);
        g.centerCogWheel = Tweened("CenterCogWheel", g.centerCogWheelContainer.transform).gameObject;
        g.health0 = Img("Health0", ig);
        g.health1 = Img("Health1", ig);
        g.health2 = Img("Health2", ig);
        // Array order matches the field numbers, so health0 is index 0.
        g.healthSprites = new[] { g.health0, g.health1, g.health2 };
        g.iconPouvoir = Img("PowerIcon", ig);
        g.iconPouvoir2 = Img("PowerIcon2", ig);
        g.pouvoirLoaderExt = Img("PowerLoaderExt", ig);
        g.pouvoirLoaderInt = Img("PowerLoaderInt", ig);
        g.touchControlsContainer = Make.Go("TouchControls", ig);
        Transform tc = g.touchControlsContainer.transform;
        g.analogJoy = Make.Go("AnalogJoy", tc);
        Joystick(g.analogJoy);
        g.digitalJoy = Make.Go("DigitalJoy", tc);
        g.jumpButton = Make.Add<InGameButton>("JumpButton", tc);
        g.iconJump = g.jumpButton.gameObject.AddComponent<Image>();
        g.defaultJumpSprite = Make.Sprite("jump");
        g.actionButton = Make.Add<InGameButton>("ActionButton", tc);
        g.actionButton2 = Make.Add<InGameButton>("ActionButton2", tc);
        g.zoomToggleButton = Make.Add<Button>("ZoomButton", ig);
        g.zoomContainer = Make.Go("ZoomContainer", ig, false).AddComponent<RectTransform>();
        g.zoomSlider = Make.Add<Slider>("ZoomSlider", g.zoomContainer);
        // Only the maximum is set here; the minimum is left at the slider's own.
        g.zoomSlider.maxValue = 4f;
        // The pause button calls PauseMenu(true), and the pause panel's resume button calls the
        // same method with false.
        Make.Button("PauseButton", ig, g, "PauseMenu", true);

        Animator compteur = Animated("Compteur", t, false);
        g.Compteur = compteur.gameObject;
        g.labelChrono = Make.Text("Chrono", compteur.transform);

        Animator death = Animated("DeathPanel", t, false);
        g.deathPanel = death.gameObject;
        Transform d = death.transform;
        // The "restart" trigger declared here is the one RestartButton below sets on this same
        // animator. ToCheckPoint gets a Restart(true) behaviour, while the casque's Restart state
        // uses a plain StateToRestart.
        AnimatorPart.On(death, "Death").Trigger("Death", "deathToCheckPoint", "ToCheckPoint").Trigger("Death", "restart", "ToRestart")
            .After("ToCheckPoint", 0.5f, "Gone")
            .Behaviour("ToCheckPoint", Restart(true)).Behaviour("ToCheckPoint", new disable_on_exit())
            .Behaviour("ToRestart", new StateToCasqueRestart());
        CheckPointByer byer = d.gameObject.AddComponent<CheckPointByer>();
        g.respawnPanel = Make.Go("RespawnPanel", d);
        Make.Button("RespawnButton", g.respawnPanel.transform, byer, "BuyCheckPointWithAd");
        // Created with no target or method; its only click action is the listener added once
        // premiumPanel exists.
        g.checkpointPremiumButton = Make.Button("CheckpointPremiumButton", d, null, null).gameObject;
        g.noCheckPointPanel = Make.Go("NoCheckPointPanel", d);
        Make.Button("RestartButton", d, death, "SetTrigger", "restart");
        Make.Button("DeathMapButton", d, g, "BackToMap");
        g.premiumPanel = Make.Go("PremiumPanel", t, false);
        // premiumPanel must already exist when this listener is added, which is why the panel is
        // made on the line before.
        g.checkpointPremiumButton.GetComponent<Button>().onClick.AddPersistent(g.premiumPanel, "SetActive", true);
        g.offlinePanel = Make.Go("OfflinePanel", t, false);

        Animator pause = Animated("PausePanel", t, false);
        g.pausePanel = pause.gameObject;
        AnimatorPart.On(pause, "Open").Bool("Open", "Pause", false, "Closed").Behaviour("Open", new StatePauseMenu());
        g.pauseLevelText = Make.Text("PauseLevel", pause.transform);
        g.pauseTxt = Make.Text("PauseText", pause.transform, "Pause");
        Make.Button("ResumeButton", pause.transform, g, "PauseMenu", false);
        Make.Button("PauseRestartButton", pause.transform, g, "CasqueRestart");
        Make.Button("PauseMapButton", pause.transform, g, "BackToMap");

        EndPanel(g, t);

        g.gemUpdateSound = Make.Add<AudioSource>("GemSound", t);
        g.gemX2Sound = Make.Add<AudioSource>("GemX2Sound", t);
        g.cogUpdateSound = Make.Add<AudioSource>("CogSound", t);
        g.enemyUpdateSound = Make.Add<AudioSource>("EnemySound", t);
        g.timeUpdateSound = Make.Add<AudioSource>("TimeSound", t);
        return g;
    }

    /// <summary>The HUD's three big-coin slots, lit by the level's big coins.</summary>
    static void BigCoinSlots(GuiManager gui)
    {
        // The slots are read from fields that Hud has just filled.
        Image[] slots = { gui.bigCoin1, gui.bigCoin2, gui.bigCoin3 };
        for (int i = 0; i < 3; i++)
        {
            // Each slot gets an Animator that starts disabled.
            slots[i].gameObject.AddComponent<Animator>().enabled = false;
            var slot = slots[i].gameObject.AddComponent<bigCoinGui>();
            // The loop index is cast straight to Manager.bigCoinSelect, so slot i takes the enum
            // value whose underlying number is i.
            slot.bigPiece = (Manager.bigCoinSelect)i;
            slot.imageOn = gui.bigCoinSpriteOn;
        }
    }

    /// <summary>The analog stick at (200, 200): a circle of 200 with a knob of 80.</summary>
    static void Joystick(GameObject analog)
    {
        UIJoystick joy = analog.AddComponent<UIJoystick>();
        joy.joyCanvasGroup = analog.AddComponent<CanvasGroup>();
        // The background is 100 square and placed at (200, 200); the 200 circle and 80 knob are
        // its children, so they move with it.
        joy.joyBackground = Rect("JoyBackground", analog.transform, 100f);
        joy.joyBackground.position = new Vector3(200f, 200f, 0f);
        joy.cercleImage = Rect("JoyCircle", joy.joyBackground, 200f);
        joy.joy = Rect("JoyKnob", joy.joyBackground, 80f);
        // moveScale and deadZone are set as fixed numbers, with no other tuning in this scene.
        joy.moveScale = 1.2f;
        joy.deadZone = 10f;
    }

    static RectTransform Rect(string name, Transform parent, float size)
    {
        // The RectTransform is added to an object made by Make.Go, and an Image is attached so the
        // square is drawn.
        RectTransform r = Make.Go(name, parent).AddComponent<RectTransform>();
        r.sizeDelta = new Vector2(size, size);
        r.gameObject.AddComponent<Image>();
        return r;
    }

    static StateToRestart Restart(bool toCheckPoint)
    {
        StateToRestart s = new StateToRestart();
        // Only the death panel's ToCheckPoint state uses this helper, and only with true.
        s.restartToCheckPoint = toCheckPoint;
        return s;
    }

    /// <summary>
    /// Like snowRock, a static field passed by ref to Make.Prefab; here the factory builds a
    /// ranking row.
    /// </summary>
    static GameObject rankRow;

    static void EndPanel(GuiManager g, Transform t)
    {
        Animator end = Animated("EndPanel", t, false);
        g.EndPanel = end.gameObject;
        Transform e = end.transform;
        // "Continue" is the trigger that ContinueButton sets on this animator, moving the panel
        // from Appeared to Leaving.
        AnimatorPart.On(end, "Hidden").Trigger("Hidden", "EndLevel", "Appeared").Trigger("Appeared", "Continue", "Leaving")
            .Behaviour("Appeared", new StateAppearedState())
            .Behaviour("Appeared", new StateEndToBack());
        g.Star_1 = 0.3f;
        g.Star_2 = 0.6f;
        // The three thresholds are set in rising order.
        g.Star_3 = 0.9f;
        Ranking ranking = Make.Add<Ranking>("ES_Classement", e);
        ranking.rankPrefab = Make.Prefab(ref rankRow, () =>
        {
            Rank r = Make.Add<Rank>("Rank");
            r.playerName = Make.Text("RankName", r.transform);
            r.time = Make.Text("RankTime", r.transform);
            r.rankNb = Make.Text("RankNb", r.transform);
            r.background = r.gameObject.AddComponent<Image>();
            r.characterImg = Img("RankCharacter", r.transform);
            return r.gameObject;
        }).GetComponent<Rank>();
        g.ES_Classement = ranking.transform;
        g.ES_StageName = Make.Text("ES_StageName", e);
        g.ES_Perfect = Make.Text("ES_Perfect", e, "Perfect !");
        // "Perfect !" and, below, "x2" are created and then deactivated, so they start hidden.
        g.ES_Perfect.gameObject.SetActive(false);
        g.ES_Coin = Img("ES_Coin", e);
        g.ES_Coin_Active = Tweened("ES_Coin_Active", e, false);
        g.ES_CoinCount = Make.Text("ES_CoinCount", e);
        g.ES_GoldenNano = Img("ES_GoldenNano", e);
        g.ES_GoldenNano_Active = Tweened("ES_GoldenNano_Active", e, false);
        g.ES_GoldenNanoCount = Make.Text("ES_GoldenNanoCount", e);
        g.ES_BigCoin_1 = Img("ES_BigCoin_1", e);
        g.ES_BigCoin_2 = Img("ES_BigCoin_2", e);
        g.ES_BigCoin_3 = Img("ES_BigCoin_3", e);
        g.ES_BigCoin_Active_1 = Tweened("ES_BigCoin_Active_1", e, false);
        g.ES_BigCoin_Active_2 = Tweened("ES_BigCoin_Active_2", e, false);
        g.ES_BigCoin_Active_3 = Tweened("ES_BigCoin_Active_3", e, false);
        g.ES_RubysIcon = Tweened("ES_RubysIcon", e);
        g.ES_HeaderCont = Make.Go("ES_HeaderCont", e).transform;
        g.ES_Rubys = Make.Text("ES_Rubys", e);
        // ES_Rubys and ES_Rubys_Plus are texts rather than images, so they get their paused tweens
        // directly instead of through Tweened.
        g.ES_Rubys.gameObject.AddComponent<DOTweenAnimation>().autoPlay = false;
        g.ES_Rubys_x2 = Make.Text("ES_Rubys_x2", e, "x2");
        g.ES_Rubys_x2.gameObject.SetActive(false);
        g.ES_Rubys_Plus = Make.Text("ES_Rubys_Plus", e);
        g.ES_Rubys_Plus.gameObject.AddComponent<DOTweenAnimation>().autoPlay = false;
        g.ES_YourTime = Make.Text("ES_YourTime", e);
        g.ES_YourMedal = Img("ES_YourMedal", e);
        g.ES_YourMedal_bronze = Tweened("ES_YourMedal_bronze", e, false);
        g.ES_YourMedal_argent = Tweened("ES_YourMedal_argent", e, false);
        g.ES_YourMedal_or = Tweened("ES_YourMedal_or", e, false);
        g.ES_GoldTime = Make.Text("ES_GoldTime", e);
        g.ES_SilverTime = Make.Text("ES_SilverTime", e);
        g.ES_BronzeTime = Make.Text("ES_BronzeTime", e);
        g.ES_Star_1 = Tweened("ES_Star_1", e, false);
        g.ES_Star_2 = Tweened("ES_Star_2", e, false);
        g.ES_Star_3 = Tweened("ES_Star_3", e, false);
        // Calls ShowAds with the "endLevelIncentive" argument; unlike ShareButton, this button is
        // not stored on the GuiManager.
        Make.Button("DoubleGemsButton", e, g, "ShowAds", "endLevelIncentive");
        g.ShareButton = Make.Button("ShareButton", e, g, "FeedShareScore").gameObject;
        // The button targets the end panel's own animator with the "Continue" trigger declared in
        // the chain above.
        Make.Button("ContinueButton", e, end, "SetTrigger", "Continue");
    }
}
