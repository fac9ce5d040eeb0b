/*
 * Plays level 1-1 end to end through the simulated host. It covers start-up counters and control,
 * movement by keys, the on-screen stick and a jump pad, damage and death, the camera, pickups, and
 * the death panel with and without a checkpoint. It also covers ads, pause, and the end-of-level
 * rewards online and offline. Load registers the scenes, loads the level and caches the manager,
 * player and GUI, and Play adds the 1.1-second start-up wait. Text and Click find UI objects by
 * name, Until steps frames until a condition holds, and RunTo holds right until the player reaches
 * an x.
 */
using System;
using System.Linq;
using PlayFab;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class LevelTests : GameTest
{
    Manager manager;
    PlayerManager player;
    GuiManager gui;

    /// <summary>
    /// Caches references after loading. Tests that reload the level compare Manager.MasterGame with
    /// the cached manager to detect that the reload happened.
    /// </summary>
    void Load()
    {
        Scenes.Register();
        Host.LoadScene("1-1");
        manager = Manager.MasterGame;
        player = UnityEngine.Object.FindObjectOfType<PlayerManager>();
        gui = GuiManager.instance;
    }

    void Play()
    {
        Load();
        Host.Seconds(1.1f);
    }

    /// <summary>
    /// First throws if no Text has that name, so a renamed UI object fails the test at this call.
    /// </summary>
    static string Text(string name) { return UnityEngine.Object.FindObjectsOfType<Text>().First(t => t.name == name).text; }

    static void Click(string name)
    {
        // Invokes onClick directly with no pointer event, then runs one frame so handlers that act
        // on the next update take effect.
        UnityEngine.Object.FindObjectsOfType<Button>().First(b => b.name == name).onClick.Invoke();
        Host.Frame();
    }

    /// <summary>
    /// Steps at most frames frames, stopping early once done returns true. The condition is checked
    /// again after the loop so that a timeout fails the assertion instead of passing silently.
    /// </summary>
    static void Until(Func<bool> done, int frames = 1200)
    {
        for (int i = 0; i < frames && !done(); i++) Host.Frame();
        Assert.True(done());
    }

    void RunTo(float x)
    {
        // Holds the positive horizontal key until the player's x reaches the target, then releases
        // it.
        Host.Press("Horizontal+");
        Until(() => player.transform.position.x >= x);
        Host.Release("Horizontal+");
    }

    [Fact]
    public void LevelStartsWithTheCountsAndTheCasqueGivesThePlayerControl()
    {
        bool started = false;
        Load();
        // Subscribes before the first frame so that OnGameStart cannot fire unseen.
        manager.OnGameStart += () => started = true;
        Host.Frame();
        Assert.Equal("1-1", GameData.instance.currentLevel.sceneName);
        // Control is withheld until the start-up sequence ends within 1.1 seconds, which is also
        // when OnGameStart fires.
        Assert.False(player._states.canPlay);
        Host.Seconds(1.1f);
        Assert.True(started);
        Assert.True(player._states.canPlay);
        Assert.True(gui.InGame.activeSelf);
        // The counters read collected over total: this level has 2 coins, 3 gems and 0 enemies.
        Assert.Equal("0 / 2", Text("Coins"));
        Assert.Equal("0 / 3", Text("Gems"));
        Assert.Equal("0 / 0", Text("EnemiesKilled"));
        Assert.True(gui.touchControlsContainer.activeSelf);
        Assert.True(gui.analogJoy.activeSelf && !gui.digitalJoy.activeSelf);
        // Changing joyType alone does nothing; the swap from the analog stick to the digital one
        // happens when Options.OnOptionChange is called.
        GameData.instance.options.joyType = JoyType.digital;
        Options.OnOptionChange();
        Assert.True(!gui.analogJoy.activeSelf && gui.digitalJoy.activeSelf);
        Host.Seconds(2f);
        // Chrono shows minutes and seconds, here two seconds after the start.
        Assert.Equal("00'02", Text("Chrono"));
        gui.zoomSlider.value = 2f;
        Assert.Equal(2f, CameraController.instance.ZoomOffset);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void PlayerRunsAndFacesByKeysAndStickAndJumpsByButtonAndPad()
    {
        Play();
        Host.Press("Horizontal-");
        Host.Seconds(0.3f);
        Assert.True(player.transform.position.x < -1f);
        Assert.Equal(-1, player._states.facing);
        Host.Release("Horizontal-");
        UIJoystick stick = gui.analogJoy.GetComponent<UIJoystick>();
        // A pointer at (400, 200) is expected to push the stick fully right, giving
        // UIJoystick.input.x of exactly 1.
        var touch = new PointerEventData(EventSystem.current) { position = new Vector2(400f, 200f) };
        stick.OnPointerDown(touch);
        Host.Seconds(0.5f);
        Assert.Equal(1f, UIJoystick.input.x);
        Assert.Equal(1, player._states.facing);
        Assert.True(player._velocity.x > 7f);
        stick.OnPointerUp(touch);
        // The jump button is driven by an OnPress message carrying true, as if pressed.
        gui.jumpButton.SendMessage("OnPress", true);
        Host.Frame();
        Assert.True(player._velocity.y > 10f);
        // A temporary pad on the ground layer at x -6 catches the player dropped from y 3. After
        // landing, the pad must launch them upward faster than 4.
        GameObject pad = new GameObject("Pad");
        pad.layer = LayerMask.NameToLayer("ground");
        pad.transform.position = new Vector3(-6f, 0.1f, 0f);
        pad.AddComponent<BoxCollider2D>().size = new Vector2(2f, 0.2f);
        pad.AddComponent<JumpPlatform>();
        player.transform.position = new Vector3(-6f, 3f, 0f);
        Until(() => player.transform.position.y < 1.5f, 120);
        Until(() => player._velocity.y > 4f, 60);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void EachHurtCostsHealthAndTheLastOneKills()
    {
        Play();
        int hurts = 0;
        player.OnHurtEnter.AddListener(() => hurts++);
        // Two hurts in a row count only once: the second falls inside the protection that follows
        // a hurt, which the 1.6-second waits below let run out.
        player.SendMessage("Hurt");
        player.SendMessage("Hurt");
        Assert.Equal(1, hurts);
        Host.Seconds(1.6f);
        player.SendMessage("Hurt");
        Host.Seconds(1.6f);
        // After two hurts the first health icon is still fully opaque; the third hurt then kills.
        Assert.Equal(1f, gui.health1.color.a, 2);
        player.SendMessage("Hurt");
        Assert.Equal(3, hurts);
        Assert.True(player._states.isDead);
        // The death panel appears after a delay, shown only after 0.4 more seconds.
        Assert.False(gui.deathPanel.activeSelf);
        Host.Seconds(0.4f);
        Assert.True(gui.deathPanel.activeSelf);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void CameraFollowsThePlayerWithinItsZoom()
    {
        Play();
        CameraController cam = CameraController.instance;
        Camera c = cam.GetComponent<Camera>();
        RunTo(8f);
        Host.Seconds(2f);
        // Precision 0 rounds both values to whole units before comparing, so the camera only has
        // to follow loosely.
        Assert.Equal(player.transform.position.x, cam.transform.position.x, 0);
        gui.zoomSlider.value = 10f;
        Host.Seconds(3f);
        // A slider value past the limit leaves the size at MaximumZoom. ForceCurrentZoom then sets
        // the size at once, with no frame needed.
        Assert.Equal(cam.MaximumZoom, c.orthographicSize, 1);
        cam.ForceCurrentZoom(3f);
        Assert.Equal(3f, c.orthographicSize);
        // With ConstraintX on, the camera's x must stay exactly where it was while the player runs
        // from 8 to 12.
        cam.ConstraintX = true;
        float x = cam.transform.position.x;
        RunTo(12f);
        Assert.Equal(x, cam.transform.position.x);
    }

    [Fact]
    public void PickupsCountIntoTheLevelAndLightTheBigCoin()
    {
        Play();
        // Running to x 11 passes every coin and gem and the first big coin, after which none of
        // the pickup objects remain.
        RunTo(11f);
        Assert.Equal(2, GameData.instance.tempLevel.collectedCoins);
        Assert.Equal(3, GameData.instance.tempLevel.collectedGems);
        Assert.True(GameData.instance.tempLevel.bigPiece1);
        Assert.Equal("2 / 2", Text("Coins"));
        Assert.Equal("3 / 3", Text("Gems"));
        Assert.Same(gui.bigCoinSpriteOn, gui.bigCoin1.sprite);
        Assert.Empty(UnityEngine.Object.FindObjectsOfType<Gem>());
        Assert.Empty(UnityEngine.Object.FindObjectsOfType<PartCoin>());
        Assert.Empty(UnityEngine.Object.FindObjectsOfType<bigCoin>());
    }

    [Fact]
    public void WithoutACheckpointTheDeathPanelOffersOnlyARestart()
    {
        Play();
        // Dropping the player below the level kills them. With no checkpoint reached, only the
        // no-checkpoint panel shows.
        player.transform.position = new Vector3(30f, -6f, 0f);
        Host.Seconds(0.5f);
        Assert.True(gui.noCheckPointPanel.activeSelf);
        Assert.False(gui.respawnPanel.activeSelf || gui.checkpointPremiumButton.activeSelf);
        Click("RestartButton");
        // Restarting reloads the scene, which is detected by a new MasterGame instance.
        Until(() => Manager.MasterGame != manager);
        Assert.Equal("1-1", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void AfterACheckpointTheAdRevivesThePlayerThere()
    {
        Play();
        CheckPoint recorded = null;
        int respawns = 0, checkpoints = 0;
        manager.OnCheckPoint += c => { recorded = c; checkpoints++; };
        manager.OnRespawn += () => respawns++;
        // The run passes a checkpoint before x 22, and the player then dies, which the Until on
        // the death panel waits for.
        RunTo(22f);
        Assert.Same(manager.lastCheckPoint, recorded);
        Until(() => gui.deathPanel.activeSelf);
        Assert.True(gui.respawnPanel.activeSelf && gui.checkpointPremiumButton.activeSelf);
        // An adCooldown of 1 makes the respawn show the "shortvideo" ad before the player comes
        // back.
        StatsManager.instance.adCooldown = 1f;
        Click("RespawnButton");
        Assert.Contains("shortvideo", Advertisement.shown);
        Host.Frame();
        Assert.Equal(1, respawns);
        // The checkpoint is at x 14, where the player reappears. Control only returns after
        // another 1.1-second start-up.
        Assert.Equal(14f, player.transform.position.x);
        Assert.False(player._states.canPlay);
        Host.Seconds(1.1f);
        Assert.True(player._states.canPlay);
        Assert.False(gui.deathPanel.activeSelf);
        Assert.Equal(1, checkpoints);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void APremiumPlayerRevivesAtTheCheckpointWithoutAnAd()
    {
        Play();
        // With GamePremium set, the respawn shows no ad and still lands at the checkpoint at x 14.
        GameData.instance.gameSave.GamePremium = true;
        int respawns = 0;
        manager.OnRespawn += () => respawns++;
        RunTo(22f);
        Until(() => gui.deathPanel.activeSelf);
        StatsManager.instance.adCooldown = 0f;
        Click("RespawnButton");
        Assert.Empty(Advertisement.shown);
        Assert.Equal(1, respawns);
        Assert.Equal(14f, player.transform.position.x);
    }

    [Fact]
    public void PauseStopsTimeAndResumeGivesItBack()
    {
        Load();
        Host.Frame();
        // PauseMenu(true) before the start-up has ended leaves the panel closed and time running.
        gui.PauseMenu(true);
        Host.Frame();
        Assert.False(gui.pausePanel.activeSelf);
        Assert.Equal(1f, Time.timeScale);
        Host.Seconds(1.1f);
        Click("PauseButton");
        Assert.True(gui.pausePanel.activeSelf);
        Assert.Equal(0f, Time.timeScale);
        Assert.Equal("Level 1-1", Text("PauseLevel"));
        Host.Frame();
        Click("ResumeButton");
        Host.Frame();
        Assert.False(gui.pausePanel.activeSelf);
        // Resuming restores GameData's time scale rather than a fixed 1.
        Assert.Equal(GameData.instance.GetTimeScale, Time.timeScale);
    }

    [Fact]
    public void RestartFromPauseShowsThePrelevelAdWhenDueThenReloads()
    {
        Play();
        // With an ad due, restarting from pause shows the prelevel ad and restores the time scale.
        // It also uses up the allowance, so CanShowAd becomes false.
        StatsManager.instance.adCooldown = 1f;
        Click("PauseButton");
        Click("PauseRestartButton");
        Until(() => Manager.MasterGame != manager, 10);
        Assert.Equal(new[] { "prelevel" }, Advertisement.shown);
        Assert.Equal(GameData.instance.GetTimeScale, Time.timeScale);
        Assert.False(StatsManager.instance.CanShowAd);
    }

    [Fact]
    public void BackToMapLoadsTheWorldMap()
    {
        Play();
        Click("PauseButton");
        Click("PauseMapButton");
        // Maximonde is the scene the map button leads to; the switch is expected within 1.2
        // seconds.
        Host.Seconds(1.2f);
        Assert.Equal("Maximonde", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void ReachingTheEndRewardsSavesUnlocksPostsTheTimeAndReturnsToTheMap()
    {
        Load();
        // Logs in and seeds a statistic for 1-1 before the run, so the end screen has a Rank row
        // to show.
        PlayFabManager.instance.Login();
        Host.Seconds(1.1f);
        Assert.True(PlayFabClientAPI.IsClientLoggedIn());
        PlayFabBackend.SetStatistic(PlayFabManager.instance.PlayFabId, "1-1", 3000 * 100);
        RunTo(18f);
        // Holds right and jump from x 18. The loop releases and re-presses jump twice so that each
        // press counts as a new jump, ending with two jumps used and the player above y 5 when the
        // end panel opens.
        Host.Press("Horizontal+");
        Host.Press("Jump");
        Until(() => player.transform.position.x >= 29f);
        for (int i = 0; i < 2; i++)
        {
            Host.Release("Jump");
            Host.Frame();
            Host.Press("Jump");
            Host.Frames(12);
        }
        Until(() => gui.EndPanel.activeSelf);
        Assert.True(player._states.currentJumpNb == 2 && player.transform.position.y > 5f);
        // Once the end panel is up, kill leaves the player alive.
        manager.kill(false, 300f);
        Assert.False(player._states.isDead);
        Host.Seconds(12f);
        LevelSaveData saved = GameData.instance.LoadLevel(GameData.instance.gameSave, "1-1");
        // Finishing with every pickup saves the level as finished with gold, GoldenNano and three
        // stars, and unlocks 1-2.
        Assert.True(saved.finished && saved.gold && saved.GoldenNano);
        Assert.Equal(3, saved.starCount);
        Assert.True(GameData.instance.LoadLevel(GameData.instance.gameSave, "1-2").unlocked);
        Rank row = UnityEngine.Object.FindObjectOfType<Rank>();
        Assert.Equal(0, row.characterNumber);
        Assert.True(GameData.instance.tempLevel.bestTime > 3f);
        // The row's time is compared with Helpers.TimeString(3f, true) rather than with bestTime,
        // which the line above requires to be above 3.
        Assert.Equal(Helpers.TimeString(3f, true), row.time.text);
        int gems = int.Parse(Text("ES_Rubys"));
        Assert.True(gems > 0);
        // Sharing leaves the gem reward unchanged. DoubleGemsButton shows the endLevelIncentive ad
        // and doubles the reward.
        Click("ShareButton");
        Host.Seconds(3.5f);
        Assert.Equal(gems.ToString(), Text("ES_Rubys"));
        Click("DoubleGemsButton");
        Host.Seconds(3.5f);
        Assert.Equal((gems * 2).ToString(), Text("ES_Rubys"));
        Assert.Contains("endLevelIncentive", Advertisement.shown);
        Click("ContinueButton");
        Host.Seconds(1.2f);
        Assert.Equal("Maximonde", SceneManager.GetActiveScene().name);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void OfflineTheRewardWaitsInTheSaveAndDoublingNeedsTheNet()
    {
        // Offline status is set before the level loads.
        InternetReachabilityVerifier.SetStatus(InternetReachabilityVerifier.Status.Offline);
        Play();
        RunTo(11f);
        manager.endStage();
        Host.Seconds(8f);
        int rubys = int.Parse(Text("ES_Rubys"));
        // Offline, the reward waits in the save: 2 cogs for the 2 coins, and gems equal to the
        // shown reward plus the 3 gems collected.
        Assert.Equal(2, GameData.instance.gameSave.cogsToAdd);
        Assert.Equal(rubys + 3, GameData.instance.gameSave.gemsToAdd);
        Click("DoubleGemsButton");
        // Doubling needs the network, so the offline panel opens and no ad is shown.
        Assert.True(gui.offlinePanel.activeSelf);
        Assert.Empty(Advertisement.shown);
    }
}
