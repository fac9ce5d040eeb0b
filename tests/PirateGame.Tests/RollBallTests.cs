/*
 * Drives the RollBall scene end to end through the simulated host and checks the shared
 * GameController singleton. Each test calls Start to load the scene and optionally open a level,
 * then waits ten frames so the dungeon builds and its objects spawn. UI input goes through Click,
 * which sends a command to Program.Run and fails unless the reply is "ok". Assertions about the
 * chronometer, pauses, timed panels and water jets depend on simulated time from Host.Frame,
 * Frames and Seconds. Roll holds a movement input until a condition holds.
 */
using System.Linq;
using DungeonArchitect.Builders.Grid;
using PirateGame;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class RollBallTests : GameTest
{
    /// <summary>
    /// Set by Start once the first frame has run, so it is null in any test that skips Start.
    /// </summary>
    GameController game;

    /// <summary>
    /// Scenes.Register must come before LoadScene so the scene name resolves. The single frame lets
    /// the scene's objects initialise so GameController.Instance is set. With no level the test
    /// stays on level selection; otherwise the level button is clicked by its label and ten frames
    /// give the dungeon time to build.
    /// </summary>
    void Start(string level = null)
    {
        Scenes.Register();
        Host.LoadScene("RollBall");
        Host.Frame();
        game = GameController.Instance;
        if (level == null) return;
        Click(level);
        Host.Frames(10);
    }

    /// <summary>
    /// Any reply other than "ok" fails the calling test at the click itself, not at a later
    /// assertion.
    /// </summary>
    static void Click(string name) { Assert.Equal("ok", Program.Run("click " + name)); }

    /// <summary>
    /// Single throws when no object or more than one object has the name, so every name looked up
    /// here must be unique among loaded objects.
    /// </summary>
    static GameObject Find(string name) { return Object.FindObjectsOfType<GameObject>().Single(g => g.name == name); }

    /// <summary>
    /// Returns the captions of a panel's level buttons in hierarchy order, which is why the
    /// assertions can compare ordered arrays.
    /// </summary>
    static string[] Labels(Transform panel) { return panel.GetComponentsInChildren<RollBallLevelButton>().Select(b => b.lvlNameText.text).ToArray(); }

    [Fact]
    public void LevelSelectionShowsATabAndAPanelPerWorldWithItsLevels()
    {
        Start();
        Transform tabs = Find("AllWorldTabs").transform, panels = Find("AllWorldPanels").transform;
        // Tab captions come from the world names, not from the tab object names
        // "World1Tab"/"World2Tab" used further down.
        Assert.Equal(new[] { "Cabine", "Cale" }, tabs.GetComponentsInChildren<Text>().Select(t => t.text));
        Assert.Equal(new[] { "1-1", "1-2", "1-3" }, Labels(panels.GetChild(0)));
        Assert.False(panels.GetChild(1).gameObject.activeSelf);
        // A tab can be clicked by its visible caption as well as by its object name; both routes
        // are exercised.
        Click("Cale");
        Assert.False(panels.GetChild(0).gameObject.activeSelf);
        Assert.Equal(new[] { "2-1", "2-2", "2-3" }, Labels(panels.GetChild(1)));

        Assert.Equal(new[] { "1-1", "1-2", "1-3" }, Labels(Find("World1Panel").transform));
        Click("World2Tab");
        Assert.False(game.levelPanels[0].activeSelf);
        Assert.Equal(new[] { "2-1", "2-2", "2-3" }, Labels(game.levelPanels[1].transform));
        // Tab buttons are indexed by world. The selected world's button is made non-interactable
        // and its "Front" child is shown; the other world's button shows the reverse.
        Assert.Equal(new[] { true, false }, game.levelPanelButtons.Select(b => b.interactable));
        Assert.Equal(new[] { false, true }, game.levelPanelButtons.Select(b => b.transform.Find("Front").gameObject.activeSelf));

        // Opening the all-worlds container must keep the world chosen last (index 1) selected, not
        // fall back to the first world.
        game.OpenPanel(Find("AllWorlds"));
        Assert.True(game.levelPanels[1].activeSelf);
        Assert.False(game.levelPanelButtons[1].interactable);
    }

    [Fact]
    public void ALevelBuildsItsDungeonPlacesTheEnemiesAwayFromBallAndChestAndStartsTheChrono()
    {
        Start("1-2");
        // The seed is fixed per level, so every run builds the same layout; 1-3 and 1-1 are
        // checked against their own seeds further down.
        Assert.Equal(12u, game.GetComponent<GridDungeonConfig>().Seed);
        var model = (GridDungeonModel)game.dungeon.ActiveModel;
        GameObject[] chests = GameObject.FindGameObjectsWithTag("LevelGoal");
        Vector3 chest = Assert.Single(chests).transform.position;
        // The chest must sit at the centre of a room cell, scaled by four world units per grid
        // unit. For example, a room at x = 2 with width 3 has its centre at 3.5, which places the
        // chest at x = 14.
        Assert.Contains(model.Cells, c => c.CellType == CellType.Room && chest == new Vector3((c.Bounds.Location.x + c.Bounds.Size.x / 2f) * 4f, 0f, (c.Bounds.Location.z + c.Bounds.Size.z / 2f) * 4f));
        Assert.NotEmpty(Object.FindObjectsOfType<Waypoint>());
        AIController[] enemies = Object.FindObjectsOfType<AIController>();
        Assert.NotEmpty(enemies);
        Vector3 ball = GameObject.FindGameObjectWithTag("Player").transform.position;
        // Every enemy must spawn at least four units from both the ball and the chest.
        Assert.All(enemies, e => Assert.True(Vector3.Distance(e.transform.position, ball) >= 4 && Vector3.Distance(e.transform.position, chest) >= 4));
        // Enemies spawn exactly on waypoint positions, so their positions are compared with ==,
        // not within a tolerance.
        Assert.All(enemies, e => Assert.Contains(Object.FindObjectsOfType<Waypoint>(), w => w.transform.position == e.transform.position));

        Assert.Equal("Level 1 - 2", game.Level.text);
        Assert.Equal("Level 1 - 2", game.PauseLevel.text);
        // Medal times are shown in mm'ss form in gold, silver and bronze order.
        Assert.Equal(new[] { "00'40", "01'00", "01'20" }, new[] { game.Gold.text, game.Argent.text, game.Bronze.text });
        Assert.False(game.levelSelectionPanels.activeSelf);
        Assert.True(game.InGame.activeSelf && game.Compteur.activeSelf);
        Assert.True(game.Compteur.GetComponent<Animator>().GetBool("Reset"));
        // After 2.1 s the chronometer shows "00'02", so partial seconds are not rounded up.
        Host.Seconds(2.1f);
        Assert.Equal("00'02", game.labelChrono.text);

        game.LevelSelection();
        Click("1-3");
        Host.Frames(10);
        Assert.Equal(14u, game.GetComponent<GridDungeonConfig>().Seed);
        // Unity's overloaded == reports destroyed objects as null. These checks prove that the
        // previous level's chest and enemies were destroyed when the new level loaded.
        Assert.All(chests, c => Assert.True(c == null));
        Assert.All(enemies, e => Assert.True(e == null));
        Assert.NotEmpty(Object.FindObjectsOfType<AIController>());
        Assert.Equal("00'00", game.labelChrono.text);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void ThemeRulesTurnFloorsByRightAnglesAndBarrelsWithinSixtyDegrees()
    {
        Start();
        Click("World2Tab");
        Click("2-1");
        Host.Frames(10);
        Transform items = game.dungeon.transform.Find("DungeonItems");
        // Angles are rounded and reduced modulo 360 so that values such as 359.99 and 0 fall into
        // the same group before Distinct.
        float[] floors = items.GetComponentsInChildren<Transform>().Where(t => t.name == "Floor(Clone)").Select(t => (float)System.Math.Round(t.rotation.eulerAngles.y) % 360f).ToArray();
        Assert.Equal(new[] { 0f, 90f }, floors.Distinct().OrderBy(a => a));
        // Maps each yaw into [-180, 180). For example, 300° becomes (480 % 360) - 180 = -60, which
        // sits on the allowed edge; the extra 0.01 absorbs float error.
        float[] barrels = items.GetComponentsInChildren<Transform>().Where(t => t.name == "Barrel(Clone)").Select(t => (t.rotation.eulerAngles.y + 180f) % 360f - 180f).ToArray();
        Assert.NotEmpty(barrels);
        Assert.All(barrels, a => Assert.InRange(a, -60.01f, 60.01f));
        // More than one distinct barrel angle shows the rotation varies rather than being a single
        // fixed offset.
        Assert.True(barrels.Distinct().Count() > 1);
    }

    [Fact]
    public void PauseStopsTimeUntilResumedDeathRestartsTheLevel()
    {
        Start("1-1");
        Host.Seconds(1.5f);
        Click("PauseButton");
        // Pausing sets timeScale to zero. The chrono text must then stay unchanged through two
        // simulated seconds.
        Assert.Equal(0f, Time.timeScale);
        Assert.True(game.pausePanel.activeSelf);
        string chrono = game.labelChrono.text;
        Host.Seconds(2f);
        Assert.Equal(chrono, game.labelChrono.text);
        Click("ResumeButton");
        Host.Frame();
        Assert.Equal(1f, Time.timeScale);
        Assert.False(game.pausePanel.activeSelf);

        Transform dungeon = game.dungeon.transform.Find("DungeonItems");
        Transform ball = GameObject.FindGameObjectWithTag("Player").transform;
        // The ball is placed on an enemy before giving up, so the restart below has to move it
        // back onto a spawn point.
        ball.position = Object.FindObjectOfType<AIController>().transform.position;
        Click("GiveUpButton");
        Assert.True(game.deathPanel.activeSelf);
        Assert.True(game.InGame.GetComponent<Animator>().GetBool("HideInGameUI"));
        Click("RestartButton");
        Host.Frames(10);
        Assert.False(game.deathPanel.activeSelf);
        // The old DungeonItems transform now compares as null, so the restart rebuilt the level
        // instead of reusing it.
        Assert.True(dungeon == null);
        Assert.Equal(6u, game.GetComponent<GridDungeonConfig>().Seed);
        Assert.NotNull(game.dungeon.transform.Find("DungeonItems"));
        // After the restart the ball stands exactly on a waypoint, and every enemy is kept at
        // least four units away from it.
        Assert.Contains(Object.FindObjectsOfType<Waypoint>(), w => w.transform.position == ball.position);
        Assert.All(Object.FindObjectsOfType<AIController>(), e => Assert.True(Vector3.Distance(e.transform.position, ball.position) >= 4));
        Assert.Equal(1f, Time.timeScale);
        Assert.Equal("00'00", game.labelChrono.text);
        Assert.Empty(Host.Errors);
    }

    [Theory]
    [InlineData(false, "MainMenuButton", "MainMenu")]
    [InlineData(true, "MapButton", "Maximonde")]
    public void LeavingLoadsTheMenuOrTheMapBehindTheLoadingScreen(bool paused, string button, string scene)
    {
        Start("1-1");
        // Covers leaving from both states. The MapButton is reached from the pause panel, where
        // timeScale is zero, and the time scale must be back to 1 before the 1.2 s wait or the
        // scene change would not progress.
        if (paused) Click("PauseButton");
        else game.LevelSelection();
        Click(button);
        Assert.Equal(1f, Time.timeScale);
        Host.Seconds(1.2f);
        Assert.Equal(scene, SceneManager.GetActiveScene().name);
    }

    /// <summary>
    /// Checks the condition before each frame and gives up after 600 frames. Release is always
    /// sent, so a direction never stays held into the next Roll.
    /// </summary>
    static void Roll(string button, System.Func<bool> until)
    {
        Host.Press(button);
        for (int i = 0; i < 600 && !until(); i++) Host.Frame();
        Host.Release(button);
    }

    [Fact]
    public void TheBallReachingTheChestOpensItThenTheLevelSelectionThreeSecondsLater()
    {
        Start("1-1");
        GameObject chest = GameObject.FindGameObjectWithTag("LevelGoal");
        Transform ball = GameObject.FindGameObjectWithTag("Player").transform;
        Animator anim = chest.GetComponent<Animator>();
        // First aligns the ball with the chest on x to within 0.3 units. The chest must still be
        // closed afterwards, which proves that only the second roll reaches it.
        Roll(chest.transform.position.x - ball.position.x > 0 ? "Right" : "Left", () => Mathf.Abs(chest.transform.position.x - ball.position.x) < 0.3f);
        Assert.False(anim.GetBool("Open"));
        Roll(chest.transform.position.z - ball.position.z > 0 ? "Forward" : "Back", () => anim.GetBool("Open"));
        Assert.True(chest.transform.Find("ChestEffects").gameObject.activeSelf);
        // Level selection must reappear between 2.9 s and 3.1 s after the chest opens.
        Host.Seconds(2.9f);
        Assert.False(game.levelSelectionPanels.activeSelf);
        Host.Seconds(0.2f);
        Assert.True(game.levelSelectionPanels.activeSelf);
    }

    [Fact]
    public void WaterJetsPushForOneSecondEveryTwo()
    {
        Start();
        PushWater water = Object.FindObjectOfType<PushWater>();
        // Each pass covers 3.1 s. The checks fall at 1.9/2.1/3.1 s and 5.0/5.2/6.2 s, which is off
        // just before the jet starts, on just after it, and off again one second later. Both the
        // push collider and every particle jet must follow this pattern.
        for (int cycle = 0; cycle < 2; cycle++)
        {
            Host.Seconds(1.9f);
            Assert.False(water.pushCol.activeSelf);
            Host.Seconds(0.2f);
            Assert.True(water.pushCol.activeSelf);
            Assert.All(water.jets, j => Assert.True(j.isPlaying));
            Host.Seconds(1f);
            Assert.False(water.pushCol.activeSelf);
            Assert.All(water.jets, j => Assert.False(j.isPlaying));
        }
    }
}
