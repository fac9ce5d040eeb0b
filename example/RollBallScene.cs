// The "RollBall" scene: the roll-ball mini game's controller and dungeon, its worlds and levels, the level selection,
// the in-game, pause and death panels, the ball, the water jets and the loading screen.
using System.Collections.Generic;
using DungeonArchitect.Builders.Grid;
using DungeonArchitect.Graphs;
using PirateGame;
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
    /// <summary>
    /// Template fields that the builders below pass to Make.Prefab.
    /// </summary>
    static GameObject levelButton, worldPanel, worldTab, floorTile, wallPiece, barrel, chest, crab;

    /// <summary>
    /// Builds the scene in this order: data, dungeon and ball; then the canvas panels, whose
    /// buttons target GameController; then the water jets, the loading screen and the animator
    /// driver.
    /// </summary>
    static partial void RollBall()
    {
        // An existing GameData is reused. One is instantiated only when none exists, so this scene
        // can also be loaded first on its own.
        if (GameData.instance == null) Object.Instantiate(Prefabs.GameData());
        MiniGamesData data = Make.Add<MiniGamesData>("MiniGamesData");
        // Two worlds of three levels each; only the second world turns its floor tiles.
        data.rollWorlds.Add(RollWorld(1, "Cabine", false, 6, 12, 14));
        data.rollWorlds.Add(RollWorld(2, "Cale", true, 3, 5, 13));

        // The dungeon, its grid config, CentreCabinePirate and the spawner all share the
        // GameController's object. Spawned enemies are parented under a separate Enemies object.
        GameController game = Make.Add<GameController>("Dungeon");
        game.dungeon = game.gameObject.AddComponent<DungeonArchitect.Dungeon>();
        game.gameObject.AddComponent<GridDungeonConfig>();
        game.gameObject.AddComponent<CentreCabinePirate>();
        game.gameObject.AddComponent<LevelNpcSpawner>().parentObject = Make.Go("Enemies").transform;

        GameObject ball = Make.Go("RollBall");
        // The ball is tagged Player and has a rigidbody without gravity; BallRoller moves it.
        ball.tag = GameTags.Player;
        ball.AddComponent<SphereCollider>();
        ball.AddComponent<Rigidbody>().useGravity = false;
        ball.AddComponent<BallRoller>();

        Transform canvas = Canvas();
        // InGame starts inactive. It holds the level, chrono and medal time texts, the countdown,
        // and the pause and give-up buttons.
        game.InGame = Make.Go("InGame", canvas, false);
        game.InGame.AddComponent<Animator>();
        game.Level = Make.Text("LevelText", game.InGame.transform);
        game.labelChrono = Make.Text("ChronoText", game.InGame.transform);
        game.Gold = Make.Text("GoldTime", game.InGame.transform);
        game.Argent = Make.Text("SilverTime", game.InGame.transform);
        game.Bronze = Make.Text("BronzeTime", game.InGame.transform);
        game.Compteur = Make.Go("Compteur", game.InGame.transform, false);
        game.Compteur.AddComponent<Animator>();
        Make.Button("PauseButton", game.InGame.transform, game, "PauseMenu", true);
        Make.Button("GiveUpButton", game.InGame.transform, game, "Dead");

        game.casqueUI = Make.Go("CasqueUI", canvas, false);
        game.casqueUI.AddComponent<Animator>();
        // RollBallAnimators sends the casque's event messages to this object, which is where
        // StateEventRollGame is attached.
        game.casqueUI.AddComponent<StateEventRollGame>();

        game.pausePanel = Make.Go("PausePanel", canvas, false);
        Animator pause = game.pausePanel.AddComponent<Animator>();
        // The pause animator starts in Paused, which runs StatePauseMenu_PG. RollBallAnimators
        // switches it to Hidden when the Pause bool is off while the panel is active.
        pause.Play("Paused");
        pause.AddBehaviour("Paused", new StatePauseMenu_PG());
        game.PauseLevel = Make.Text("PauseLevelText", game.pausePanel.transform);
        Make.Button("ResumeButton", game.pausePanel.transform, game, "PauseMenu", false);
        Make.Button("LevelSelectionButton", game.pausePanel.transform, game, "LevelSelection");
        Make.Button("MapButton", game.pausePanel.transform, game, "BackToMap");

        game.deathPanel = Make.Go("DeathPanel", canvas, false);
        Animator death = game.deathPanel.AddComponent<Animator>();
        // Restart works as a chain: the button sets the Restart trigger, RollBallAnimators
        // consumes it and plays ToRestart, and that state runs StateToRestart_PG.
        death.Play("Dead");
        death.AddBehaviour("ToRestart", new StateToRestart_PG());
        Make.Button("RestartButton", game.deathPanel.transform, death, "SetTrigger", "Restart");
        // This MapButton has the same name as the pause panel's, so a click by name reaches
        // whichever panel is active.
        Make.Button("MapButton", game.deathPanel.transform, game, "BackToMap");

        // The selection panel starts active, unlike the in-game, pause and death panels.
        game.levelSelectionPanels = Make.Go("LevelSelectionPanel", canvas);
        Transform selection = game.levelSelectionPanels.transform;
        Make.Button("MainMenuButton", selection, game, "BackToMainMenu");
        Transform tabs = Make.Go("WorldTabs", selection).transform, panels = Make.Go("WorldPanels", selection).transform;
        // Creates one panel and one tab per world. For w = 0 the panel is World1Panel, active,
        // with word 0; its tab shows Front and is not interactable. Later worlds start hidden and
        // have interactable tabs.
        for (int w = 0; w < data.rollWorlds.Count; w++)
        {
            LevelUiGenerate panel = Make.Add<LevelUiGenerate>("World" + (w + 1) + "Panel", panels, w == 0);
            panel.word = w;
            panel.PanelContainer = panel.transform;
            panel.levelButtonPrefab = LevelButton();
            game.levelPanels.Add(panel.gameObject);
            // Each tab calls OpenPanel with its own panel. levelPanels and levelPanelButtons are
            // filled together, so index w refers to the same world in both lists.
            Button tab = Make.Button("World" + (w + 1) + "Tab", tabs, game, "OpenPanel", panel.gameObject);
            Make.Go("Front", tab.transform, w == 0);
            tab.interactable = w != 0;
            game.levelPanelButtons.Add(tab);
        }
        // The all-worlds view builds its tabs and panels from templates and shares the level
        // button template with the per-world panels.
        RollBallLevelSelection all = Make.Add<RollBallLevelSelection>("AllWorlds", selection);
        all.worldButtonsContainer = Make.Go("AllWorldTabs", all.transform).transform;
        all.worldPanelsContainer = Make.Go("AllWorldPanels", all.transform).transform;
        all.worldButtonPrefab = WorldTab();
        all.worldPanelPrefab = Make.Prefab(ref worldPanel, () => Make.Go("WorldLevelsPanel"));
        all.levelButtonPrefab = LevelButton();

        // PushWater gets its two timings, two particle jets and a trigger collider that starts
        // inactive.
        PushWater water = Make.Add<PushWater>("PushWater");
        water.waitTime = 2f;
        water.betweenTime = 1f;
        water.jets = new[] { Make.Add<ParticleSystem>("Jet1", water.transform), Make.Add<ParticleSystem>("Jet2", water.transform) };
        water.pushCol = Make.Go("PushCollider", water.transform, false);
        water.pushCol.AddComponent<BoxCollider>().isTrigger = true;

        Object.Instantiate(Prefabs.LoadingScreen());
        // Added last, after all of game's panels exist, because its Update reads casqueUI,
        // pausePanel and deathPanel on every frame.
        Make.Add<RollBallAnimators>("Animators").game = game;
    }

    /// <summary>A level per seed (seeds whose layout gets one chest); the medal times grow with the level's number.</summary>
    static RollWorldData RollWorld(int w, string name, bool turned, params uint[] seeds)
    {
        // All levels of a world share one theme graph, and several props share one rotation rule
        // instance.
        var theme = new Graph { name = name + "Theme" };
        var spin = new Pirate_YTransformRule();
        // The floor is the first of the two Ground props and the only prop with consumeOnAttach
        // turned off. The barrel follows it at probability 0.1.
        theme.props.Add(new ThemeProp { marker = "Ground", template = FloorTile(), transformRule = turned ? new Pirate_RotationY90() : null, consumeOnAttach = false });
        theme.props.Add(new ThemeProp { marker = "Ground", template = Barrel(), probability = 0.1f, transformRule = spin });
        theme.props.Add(new ThemeProp { marker = "Wall", template = Make.Prefab(ref wallPiece, () => Make.Go("Wall")) });
        // Room centres list a chest at 0.3 before a barrel; corridors get only a barrel.
        theme.props.Add(new ThemeProp { marker = "RoomCenter", template = Chest(), probability = 0.3f });
        theme.props.Add(new ThemeProp { marker = "RoomCenter", template = Barrel(), transformRule = spin });
        theme.props.Add(new ThemeProp { marker = "CorridorCenter", template = Barrel(), transformRule = spin });
        var world = new RollWorldData { worldName = name, unlocked = true };
        // Levels are numbered from 1 and take the seeds in order. worldNb is the one-based world
        // number, unlike word on the level panels. Medal times scale with the level: level 2 gets
        // gold 40, silver 60 and bronze 80. An empty seed list gives a world with no levels.
        for (int l = 1; l <= seeds.Length; l++)
            world.levels.Add(new RollLevelData
            {
                worldNb = w, levelNb = l, unlocked = true, seed = seeds[l - 1], numCells = 12,
                gridSize = new Vector3(4f, 2f, 4f), listTheme = new List<Graph> { theme }, coffre = Chest(),
                ennemis = new[] { Crab() }, SpawnProbability = 0.6f,
                goldTime = 20 * l, silverTime = 30 * l, bronzeTime = 40 * l
            });
        return world;
    }

    /// <summary>
    /// The level button calls SelectLevel when clicked; both selection views reuse this template.
    /// </summary>
    static GameObject LevelButton()
    {
        return Make.Prefab(ref levelButton, () =>
        {
            RollBallLevelButton b = Make.Add<RollBallLevelButton>("LevelButton");
            b.lvlNameText = Make.Text("LevelName", b.transform);
            b.lockedImg = Make.Add<Image>("Locked", b.transform);
            b.gameObject.AddComponent<Button>().onClick.AddPersistent(b, "SelectLevel");
            return b.gameObject;
        });
    }

    static GameObject WorldTab()
    {
        return Make.Prefab(ref worldTab, () =>
        {
            GameObject tab = Make.Add<Button>("WorldTab").gameObject;
            Make.Text("WorldName", tab.transform);
            return tab;
        });
    }

    static GameObject FloorTile() { return Make.Prefab(ref floorTile, () => Make.Go("Floor")); }

    static GameObject Barrel()
    {
        return Make.Prefab(ref barrel, () =>
        {
            GameObject b = Make.Go("Barrel");
            Make.Add<Waypoint>("Waypoint", b.transform);
            return b;
        });
    }

    /// <summary>
    /// The chest is tagged LevelGoal and has a trigger collider, an animator, and effects that
    /// start inactive.
    /// </summary>
    static GameObject Chest()
    {
        return Make.Prefab(ref chest, () =>
        {
            LevelGoal goal = Make.Add<LevelGoal>("Chest");
            goal.gameObject.tag = "LevelGoal";
            goal.anim = goal.gameObject.AddComponent<Animator>();
            goal.effects = Make.Go("ChestEffects", goal.transform, false);
            goal.gameObject.AddComponent<BoxCollider>().isTrigger = true;
            return goal.gameObject;
        });
    }

    static GameObject Crab() { return Make.Prefab(ref crab, () => Make.Add<AIController>("Crab").gameObject); }

    /// <summary>The host's part of the scene's animator controllers: the triggers and bools the game sets become
    /// state changes (which call the StateMachineBehaviours) and the casque's animation events.</summary>
    public class RollBallAnimators : MonoBehaviour
    {
        /// <summary>
        /// Assigned right after the component is added; every Update dereferences it.
        /// </summary>
        public GameController game;

        void Update()
        {
            // Each trigger is consumed as it is read, so one Close or Open set by the game sends
            // its pair of messages once, in the order shown.
            Animator casque = game.casqueUI.GetComponent<Animator>();
            if (casque.ConsumeTrigger("Close"))
            {
                game.casqueUI.SendMessage("DisableSelection");
                game.casqueUI.SendMessage("ActiveInGame");
            }
            if (casque.ConsumeTrigger("Open"))
            {
                game.casqueUI.SendMessage("ActiveCompteur");
                game.casqueUI.SendMessage("LaunchGame");
            }
            Animator pause = game.pausePanel.GetComponent<Animator>();
            // Hidden plays only while the pause panel is active and the Pause bool is off.
            if (game.pausePanel.activeInHierarchy && !pause.GetBool("Pause")) pause.Play("Hidden");
            Animator death = game.deathPanel.GetComponent<Animator>();
            if (death.ConsumeTrigger("Restart")) death.Play("ToRestart");
        }
    }
}
