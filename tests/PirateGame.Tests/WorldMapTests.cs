/*
 * Exercises the "Maximonde" world map: level nodes, the level panel and leaderboard, world
 * purchases, lives, ads, the intro and rate panels and the tiki bar. Open seeds the CO balance,
 * loads the map, runs 60 frames for start-up and hides the intro comic unless asked not to. Edit
 * changes one level's saved data through GameData so the map reads it on the next click. Click
 * presses a Button or, for nodes and decorations, fires the object's EventTrigger, then runs 30
 * frames and fails on any logged error.
 */
using System.Linq;
using PlayFab;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class WorldMapTests : GameTest
{
    void Open(int cogs = 0, bool intro = false)
    {
        Scenes.Register();
        PlayFabBackend.SetCurrency("CO", cogs);
        Host.LoadScene("Maximonde");
        // Sixty frames let the map finish start-up, including login and camera placement, before
        // any assertion.
        Host.Frames(60);
        if (!intro) Find("IntroComicPanel").SetActive(false);
    }

    /// <summary>
    /// Walks every root object and all their children, inactive ones included, so hidden panels can
    /// be found; First throws if none matches.
    /// </summary>
    static GameObject Find(string name) { return Object.FindObjectsOfType<Transform>().Where(t => t.parent == null).SelectMany(t => t.GetComponentsInChildren<Transform>(true)).First(t => t.name == name).gameObject; }
    static string Text(string name) { return Find(name).GetComponent<Text>().text; }
    static LevelSaveData Save(string level) { return GameData.instance.LoadLevel(GameData.instance.gameSave, level); }

    /// <summary>
    /// Load, change and save back, so the map sees the edit the next time it reads the level.
    /// </summary>
    static void Edit(string level, System.Action<LevelSaveData> change)
    {
        LevelSaveData d = Save(level);
        change(d);
        GameData.instance.SaveLevel(d, level);
    }

    static void Click(string name)
    {
        // Nodes and decorations carry no Button, so they are clicked through their EventTrigger
        // instead.
        Button b = Object.FindObjectsOfType<Button>().FirstOrDefault(x => x.name == name);
        if (b != null) b.onClick.Invoke();
        else Find(name).GetComponent<EventTrigger>().OnPointerClick(new PointerEventData(EventSystem.current));
        // Every click is followed by 30 frames and a check that nothing was logged as an error.
        Host.Frames(30);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void NodesShowTheSaveAndAClickCentresTheCameraMovesTheCharacterAndOpensThePanel()
    {
        Open();
        // Unlocking 1-2 directly does not move lastUnlockedNode, which stays on 1-1.
        Edit("1-2", d => d.unlocked = true);
        Assert.Equal("1-1", WorldManager.instance.lastUnlockedNode.name);
        Assert.Equal("2", Find("1-2").GetComponentInChildren<TMPro.TMP_Text>().text);
        // Only unlocked nodes hide their verrou; world 2's first node shows its worldPancarte.
        Assert.False(Find("1-1").GetComponent<Node>().verrou.activeSelf);
        Assert.True(Find("1-3").GetComponent<Node>().verrou.activeSelf);
        Assert.True(Find("2-1").GetComponent<Node>().worldPancarte.activeSelf);

        Click("1-2");
        // 240 frames let the camera settle within 0.1 of node plus offset and the character within
        // 0.5 of the node.
        Host.Frames(240);
        Vector3 node = Find("1-2").transform.position;
        Assert.True(Vector3.Distance(node + WorldMapCam.instance.offset, WorldMapCam.instance.transform.position) < 0.1f);
        Assert.True(Vector3.Distance(node, Object.FindObjectOfType<WorldMapCharacterManager>().players["char_maxim"].transform.position) < 0.5f);
        Assert.True(Find("LevelPanel").activeSelf);
        Assert.Equal("Level 1 - 2", Text("LevelName"));
    }

    [Fact]
    public void LockedLevelsShowTheBlockedBoxAndComingSoonWorldsTheirPanelUnlessAllLevelsAreUnlocked()
    {
        Open();
        // 1-2 is locked by default, so the blocked box opens at scale one and closing shrinks it
        // to zero.
        Click("1-2");
        GameObject box = Find("BlockedLevelPanel");
        Assert.True(box.activeSelf);
        Assert.Equal(Vector3.one, box.transform.localScale);
        Assert.False(Find("LevelPanel").activeSelf);
        Click("CloseBlockedLevelPanel");
        Assert.False(box.activeSelf);
        Assert.Equal(Vector3.zero, box.transform.localScale);
        Click("4-1");
        Assert.True(Find("ComingSoonPanel").activeSelf);
        Assert.Equal("Coming soon", Text("UnlockTitle"));
        Click("CloseUnlock");
        // AllLevels opens any level directly, even 3-5 in a later world.
        GameData.instance.gameSave.AllLevels = true;
        Click("3-5");
        Assert.Equal("Level 3 - 5", Text("LevelName"));
    }

    [Fact]
    public void LevelPanelShowsTheRecordsAndLeaderboardAndSwipesWithButtonsAndTriggers()
    {
        Scenes.Register();
        // The rival is added before loading so the leaderboard holds another player beside the
        // current one.
        PlayFabBackend.AddPlayer("rival", "Rival");
        Open();
        Edit("1-1", d => { d.bestTime = 90f; d.starCount = 2; d.bigPiece2 = true; d.collectedCoins = 42; d.ennemiesKilled = 7; });
        Edit("1-2", d => d.unlocked = true);
        Edit("1-3", d => d.unlocked = true);
        // The player's own statistic puts them first, shown with a time starting "01'05".
        PlayFabBackend.SetStatistic(PlayFabManager.instance.PlayFabId, "1-1", 65432 * 100);

        Click("1-1");
        // A bestTime of 90 seconds is shown as 01'30".
        Assert.Equal("01'30\"", Text("BestTime").Substring(0, 6));
        Assert.Equal("gold", Find("Medal").GetComponent<Image>().sprite.name);
        Assert.True(Find("Star2").activeSelf && !Find("Star3").activeSelf);
        Assert.True(Find("BigPiece2").activeSelf && !Find("BigPiece1").activeSelf);
        Assert.Equal("42", Text("Coins"));
        Assert.Equal("7", Text("Enemies"));
        // 1-1 is the first level, so there is no previous-level button.
        Assert.False(Find("PreviousLevel").activeSelf);
        Rank rank = Find("RankingPanel").GetComponentInChildren<Rank>();
        Assert.Equal("1", rank.rankNb.text);
        Assert.StartsWith("01'05", rank.time.text);

        Click("NextLevel");
        Assert.Equal("Level 1 - 2", Text("LevelName"));
        Assert.Equal("1-2", Node.targetNode.name);
        // RB is held for one frame to swipe forward, then 60 frames let the panel update; LB
        // swipes back.
        Host.Press("RB"); Host.Frame(); Host.Release("RB");
        Host.Frames(60);
        Assert.Equal("Level 1 - 3", Text("LevelName"));
        Assert.False(Find("NextLevel").activeSelf);
        Host.Press("LB"); Host.Frame(); Host.Release("LB");
        Host.Frames(60);
        Assert.Equal("Level 1 - 2", Text("LevelName"));
    }

    [Fact]
    public void PlayShowsTheAdWhenDueThenLoadsTheLevelAndSavesTheMapPosition()
    {
        Open();
        // A one-second cooldown makes the ad due, so Play shows "shortvideo" before loading the
        // level.
        StatsManager.instance.adCooldown = 1f;
        Click("1-1");
        Click("Play");
        Assert.Equal(new[] { "shortvideo" }, Advertisement.shown);
        Host.Seconds(1.5f);
        Assert.Equal("1-1", SceneManager.GetActiveScene().name);
        // The map position is saved to lp.dat for the return to the map.
        Assert.Equal(new Vector3(2f, 0f, 4f), ES2.Load<Vector3>(Application.persistentDataPath + "/lp.dat"));
    }

    [Fact]
    public void PlayWithoutConnectionNorPremiumShowsTheNoConnectionPanel()
    {
        Open();
        Click("1-1");
        // Going offline after the panel opens makes Play show the no-connection panel and stay on
        // the map.
        InternetReachabilityVerifier.SetStatus(InternetReachabilityVerifier.Status.Offline);
        Click("Play");
        Assert.True(Find("NoConnectionPanel").activeSelf);
        Assert.Equal("Maximonde", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void TheIntroComicShowsOnTheFirstRunAndTheRatePanelAfterAGoodGame()
    {
        Open(0, true);
        Assert.True(Find("IntroComicPanel").activeSelf);
        Assert.False(Find("RatePanel").activeSelf);
        // A good game makes the map show the rate panel on its next load, while the intro stays
        // hidden after the first run.
        StatsManager.instance.goodGame = true;
        Click("BackToMainMenu");
        Host.Seconds(1.5f);
        Assert.Equal("MainMenu", SceneManager.GetActiveScene().name);
        Host.LoadScene("Maximonde");
        Host.Frames(30);
        Assert.False(Find("IntroComicPanel").activeSelf);
        Assert.True(Find("RatePanel").activeSelf);
    }

    void OpenWorld2(int cogs)
    {
        Open(cogs);
        Edit("2-1", d => d.unlocked = true);
        // 2-1 is unlocked but not bought, so clicking it opens the world purchase panel.
        Click("2-1");
    }

    [Fact]
    public void BuyingAWorldOnTheBackendUnlocksItAndOpensItsLevel()
    {
        OpenWorld2(1500);
        Assert.True(Find("UnlockWorldPanel").activeSelf);
        // 1500 seeded cogs minus the 1200 price leaves 300 on the backend.
        Assert.Equal("1200", Text("WorldPrice"));
        Click("BuyWorld");
        Assert.True(Save("2-1").bought);
        Assert.Equal(300, GameData.instance.userInfo.UserVirtualCurrency["CO"]);
        Assert.True(Find("LevelPanel").activeSelf);
        Assert.Equal("Level 2 - 1", Text("LevelName"));
        Assert.False(Find("UnlockWorldPanel").activeSelf);
    }

    [Fact]
    public void TooFewCogsOpensTheNotEnoughPanelOnlineAndOffline()
    {
        OpenWorld2(1000);
        Click("BuyWorld");
        Assert.True(Find("NotEnoughCogsPanel").activeSelf);
        Assert.False(Save("2-1").bought);

        Find("NotEnoughCogsPanel").SetActive(false);
        // With no backend session, the purchase uses the local cogs: 1000 is short, 1300 succeeds
        // and queues -1200 in cogsToAdd.
        PlayFabBackend.Session = null;
        GameData.instance.gameSave.cogs = 1000;
        Host.Frames(60);
        Click("BuyWorld");
        Assert.True(Find("NotEnoughCogsPanel").activeSelf);
        GameData.instance.gameSave.cogs = 1300;
        Click("BuyWorld");
        Assert.True(Save("2-1").bought);
        Assert.Equal(-1200, GameData.instance.gameSave.cogsToAdd);
    }

    [Fact]
    public void AskForHelpOpensTheFriendListWithTheWorldRequest()
    {
        OpenWorld2(0);
        Click("AskForHelp");
        FacebookFriendList list = WorldMapUI.Instance.friendsHelp;
        Assert.True(list.gameObject.activeSelf);
        // The friend request carries the world number.
        Assert.Equal("WorldUnlockRequest-2", list.msgToSend);
        Click("CloseFriendList");
        Assert.False(list.gameObject.activeSelf);
    }

    [Fact]
    public void WorldSevenListsTheWorldUntilAllItsBigPiecesAreFound()
    {
        Open();
        // World 7 is turned on; until its big pieces are found, clicking it lists world 1's
        // levels.
        GameData.instance.GetLevelByName("7-1").comingSoon = false;
        Click("7-1");
        Assert.True(Find("WorldLevelListPanel").activeSelf);
        Assert.Equal("World 1", Text("WorldListTitle"));
        Click("WorldListLevel1");
        Assert.False(Find("WorldLevelListPanel").activeSelf);
        Assert.Equal("Level 1 - 1", Text("LevelName"));
    }

    [Fact]
    public void LivesAreBoughtWithCogsAndThePopupCloses()
    {
        Open(500);
        LivesManager.instance.lives.count = 2;
        LivesManager.instance.lives.timeToComplete = System.DateTime.Now.AddHours(1).ToString("yyyy-MM-dd HH:mm:ss");
        Click("OpenAddLives");
        // With 2 lives, 3 are offered, the most allowed, so AddLife is disabled; each life costs
        // 100 cogs, 300 for three.
        Assert.Equal("x3", Text("LivesToBuy"));
        Assert.Equal("300 Cogs", Text("LivesPrice"));
        Assert.False(Find("AddLife").GetComponent<Button>().interactable);
        Click("RemoveLife");
        Assert.Equal("200 Cogs", Text("LivesPrice"));
        Click("AddLife");
        Click("BuyLives");
        // One removed and re-added, so three are bought: 2 + 3 = 5 lives and 500 - 300 = 200 cogs,
        // with no inventory item granted.
        Assert.Equal(5, LivesManager.instance.lives.count);
        Assert.Equal(200, PlayFabBackend.Session.Balances["CO"]);
        Assert.Empty(PlayFabBackend.Session.Items);
        Host.Frames(30);
        Assert.False(Find("AddLivesPanel").activeSelf);
        // After the panel closes, the lives counter is moved back under TopUi.
        Assert.Equal(Find("TopUi").transform, WorldMapUI.Instance.livesTopUI.parent);
    }

    [Fact]
    public void ARewardedAdGivesLivesAndTimeRegeneratesThem()
    {
        Open(0);
        int changes = 0;
        LivesManager.OnLivesChanged += () => changes++;
        LivesManager.instance.lives.count = 3;
        LivesManager.instance.lives.timeToComplete = System.DateTime.Now.AddHours(1).ToString("yyyy-MM-dd HH:mm:ss");
        Find("AddLivesPanel").SetActive(true);
        // With 3 lives the ad offers 2, filling up to 5.
        Assert.Equal("x2", Text("LivesFromAd"));
        Click("BuyLives");
        Assert.True(Find("NotEnoughCogsPanel").activeSelf);
        Click("WatchAdForLives");
        Assert.Equal(5, LivesManager.instance.lives.count);
        Assert.False(Find("AddLivesPanel").activeSelf);

        LivesManager.instance.lives.count = 4;
        // A time one minute past regenerates one life in a single frame, 4 to 5, and raises
        // OnLivesChanged once.
        LivesManager.instance.lives.timeToComplete = System.DateTime.Now.AddMinutes(-1).ToString("yyyy-MM-dd HH:mm:ss");
        changes = 0;
        Host.Frame();
        Assert.Equal(5, LivesManager.instance.lives.count);
        Assert.Equal(1, changes);
        LivesManager.instance.lives.count = 1;
        // Fifty minutes past turns 1 life into 4 in one frame.
        LivesManager.instance.lives.timeToComplete = System.DateTime.Now.AddMinutes(-50).ToString("yyyy-MM-dd HH:mm:ss");
        Host.Frame();
        Assert.Equal(4, LivesManager.instance.lives.count);
    }

    [Fact]
    public void TikiBarOpensVideosAndBlocksTheMapWhileDecorationsAnimate()
    {
        Open();
        Click("TikiBarButton");
        Assert.True(Find("TikiBarPanel").activeSelf);
        Host.Frames(240);
        // The camera centres on the tiki bar, and the level music is paused while it is open.
        Assert.True(Vector3.Distance(Find("TikiBarButton").transform.position + WorldMapCam.instance.offset, WorldMapCam.instance.transform.position) < 0.1f);
        Assert.False(GameObject.FindGameObjectWithTag("LevelMusic").GetComponent<AudioSource>().isPlaying);
        Click("TikiVideo");
        Assert.Contains("http://www.youtube.com/watch?v=trailer&autoplay=1", Host.OpenedUrls);
        // While the tiki bar is open, nodes do not open the level panel; after it closes they do.
        Click("1-1");
        Assert.False(Find("LevelPanel").activeSelf);
        Click("CloseTikiBar");
        Click("1-1");
        Assert.True(Find("LevelPanel").activeSelf);

        Animator palm = Find("Palm").GetComponent<Animator>();
        Find("Palm").GetComponent<EventTrigger>().OnPointerClick(new PointerEventData(EventSystem.current));
        // A click sets Clicked on the palm's Animator, which clears again within 0.2 seconds.
        Assert.True(palm.GetBool("Clicked"));
        Host.Seconds(0.2f);
        Assert.False(palm.GetBool("Clicked"));
        // After desactiverClic, further clicks leave Clicked unset.
        palm.GetComponent<WorldMapTrig>().desactiverClic();
        Find("Palm").GetComponent<EventTrigger>().OnPointerClick(new PointerEventData(EventSystem.current));
        Assert.False(palm.GetBool("Clicked"));
    }
}
