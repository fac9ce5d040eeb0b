/*
 * Checks the social features against in-memory fakes. PlayFabBackend holds accounts, currencies,
 * shared message groups and statistics, FacebookTestUser supplies a Facebook identity, and the
 * constructor captures every host log line in log. Start seeds the backend, registers a scene that
 * creates the GameData hub and the social canvas, and logs the player in. ConnectFacebook then
 * links Facebook through the inbox's connect button. Mail writes messages straight into the
 * player's shared group, and Group reads any group back, so tests can check what was sent without
 * going through the UI. Me always reads the current playerID, which changes when a Facebook login
 * switches accounts.
 */
using System.Collections.Generic;
using System.Linq;
using Facebook.Unity;
using PlayFab;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class SocialTests : GameTest
{
    /// <summary>
    /// Collects every host log line for this test; assertions search it for Facebook, Play Games
    /// and error messages.
    /// </summary>
    readonly List<string> log = new List<string>();
    Transform canvas;

    /// <summary>
    /// xUnit creates a new instance for every test, so each test hooks the host log to its own
    /// empty list.
    /// </summary>
    public SocialTests() { Host.log = log.Add; }

    /// <summary>The social panels (and on the map the egg hunt) in a scene with the GameData hub; the player logs in to the backend as the splash does.</summary>
    void Start(string scene = "Social")
    {
        // Currencies and friend accounts are seeded before the scene loads, so login and friend
        // lookups find them. The scene factory reassigns canvas on every load, including reloads.
        PlayFabBackend.SetCurrency("CO");
        PlayFabBackend.SetCurrency("GE");
        PlayFabBackend.AddPlayer("BOB", "Bob Friend", "fb-bob");
        PlayFabBackend.AddPlayer("CID", "Cid Friend", "fb-cid");
        Host.RegisterScene(scene, () => { Object.Instantiate(Prefabs.GameData()); canvas = Scenes.SocialScene(); });
        Host.LoadScene(scene);
        Host.Frame();
        PlayFabManager.instance.Login();
        Host.Frames(5);
    }

    /// <summary>The test's own Facebook user logs in through the inbox's connect button.</summary>
    void ConnectFacebook()
    {
        // The Facebook identity is registered with the backend after the click but before the ten
        // frames run, so the login that the click started can resolve its token.
        FacebookTestUser.LogIn("fb-ann", "Ann Player", new[] { ("fb-bob", "Bob Friend"), ("fb-cid", "Cid Friend") });
        Click("OpenMessages");
        Host.Frames(2);
        Click("FbConnect");
        PlayFabBackend.SetFacebookUser(AccessToken.CurrentAccessToken.TokenString, "fb-ann", "Ann Player");
        Host.Frames(10);
    }

    /// <summary>
    /// Paths are relative to the social canvas. A wrong path makes Find return null, and
    /// GetComponent then throws.
    /// </summary>
    T Ui<T>(string path) where T : Component { return canvas.Find(path).GetComponent<T>(); }

    static void Click(string name) { Assert.Equal("ok", Program.Run("click " + name)); }

    [Fact]
    public void FacebookLoginLinksTheAccountAndListsFriendsWithTheirBackendIds()
    {
        Start();
        int connects = 0, updates = 0, pictures = 0;
        SocialManager.OnFacebookConnect += () => connects++;
        SocialManager.OnFacebookFriendsUpdate += () => updates++;
        SocialManager.OnFacebookFriendsPicUpdate += f => pictures++;
        ConnectFacebook();
        // Each event must fire exactly once for one connect.
        Assert.Equal((1, 1), (connects, updates));
        Assert.Equal("fb-ann", PlayFabBackend.Accounts[Me].FacebookId);
        var friends = SocialManager.Instance.friends;
        // The player's own entry comes first, followed by the friends in the order Facebook lists
        // them.
        Assert.Equal(new[] { "fb-ann", "fb-bob", "fb-cid" }, friends.Select(f => f.facebookID));
        Assert.Equal((true, "Ann Player"), (friends[0].isMe, friends[0].playerName));
        Assert.Equal(GameData.instance.playerID, friends[0].ID);
        Assert.Equal("CID", SocialManager.Instance.GetFriend("CID").ID);
        Assert.Equal("Cid Friend", SocialManager.Instance.GetFriend("CID").playerName);
        // One picture update per list entry, including the player's own.
        Assert.Equal(3, pictures);
        Assert.All(friends, f => Assert.NotNull(f.avatar));

        Click("AskLives");
        Click("InviteFriends");
        SocialManager.Instance.FeedShare();
        Host.Frame();
        // An invite goes to every friend at once, with their Facebook ids joined by commas.
        Assert.Contains("FB.AppRequest \"Come and play with me!\" to fb-bob,fb-cid", log);
        Assert.Contains(log, l => l.StartsWith("FB.FeedShare https://fb.me/APP_LINK_ID") && l.EndsWith("posted"));
        int logouts = 0;
        SocialManager.OnFacebookLogOut += () => logouts++;
        SocialManager.Instance.LogoutFB();
        Assert.Equal(1, logouts);
        // Logging out empties the friend list and raises the logout event once.
        Assert.Empty(SocialManager.Instance.friends);
        Assert.False(FB.IsLoggedIn);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void AFacebookUserWithAnAccountSwitchesToItAndBringsThisDevice()
    {
        // A backend account is already linked to the Facebook id the test logs in with, so
        // connecting must move the player onto that account.
        PlayFabBackend.AddPlayer("ANN", "Ann Player", "fb-ann");
        Start();
        string device = PlayFabBackend.Accounts[Me].CustomId;
        Assert.NotEqual("ANN", Me);
        ConnectFacebook();
        Assert.Equal("ANN", Me);
        // The device's custom id moves to the existing account, so this device logs into it from
        // then on.
        Assert.Equal(device, PlayFabBackend.Accounts["ANN"].CustomId);
        Assert.Equal("ANN", SocialManager.Instance.friends.Single(f => f.isMe).ID);
        Assert.Equal(new[] { "BOB", "CID" }, SocialManager.Instance.friends.Where(f => !f.isMe).Select(f => f.ID));
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void AManagerDuplicatedByASceneReloadLeavesTheConnectToTheFirst()
    {
        Start();
        Host.LoadScene("Social");
        Host.Frame();
        int updates = 0, stores = 0;
        SocialManager.OnFacebookFriendsUpdate += () => updates++;
        PlayFabManager.OnUpdateStoreGoods += () => stores++;
        ConnectFacebook();
        // After a reload creates a second set of managers, each connect-driven event must still
        // fire only once.
        Assert.Equal((1, 1), (updates, stores));
        Assert.Empty(Host.Errors);
    }

    MessageContent Mail(string from, string msg, string name)
    {
        // The key is the message type before any '-' plus the sender id. For example,
        // "WorldUnlockRequest-2" from CID is stored under "WorldUnlockRequest-CID", so a second
        // mail of the same type from the same sender replaces the first.
        var m = new MessageContent { fromId = from, toId = Me, msg = msg, displayName = name, key = msg.Split('-')[0] + "-" + from };
        PlayFabBackend.SetSharedGroupData("Messages_" + Me, m.key, JsonUtility.ToJson(m));
        return m;
    }

    [Fact]
    public void TheInboxShowsEachMessageAndAnswersOrUsesIt()
    {
        Start();
        ConnectFacebook();
        // Adding the player to both friends' groups lets the answers below be written into those
        // groups.
        PlayFabBackend.AddSharedGroupMembers("Messages_BOB", "BOB", Me);
        PlayFabBackend.AddSharedGroupMembers("Messages_CID", "CID", Me);
        var world2 = GameData.instance.LoadLevel(GameData.instance.gameSave, "2-1");
        // World 2 already lists two helpers, so the incoming unlock response adds a third.
        world2.helperFriends.AddRange(new[] { "fb-dan", "fb-eve" });
        GameData.instance.SaveLevel(world2, "2-1");
        var map = new GameObject("WorldMapUI");
        map.SetActive(false);
        WorldMapUI.Instance = map.AddComponent<WorldMapUI>();
        WorldMapUI.Instance.blockedLevelLightBox = new GameObject("BlockedLevelPanel");
        WorldMapUI.Instance.blockedLevelLightBox.SetActive(false);
        Mail("BOB", "LifeRequest", "Bob Friend");
        Mail("CID", "WorldUnlockRequest-2", "Cid Friend");
        Mail("BOB", "WorldUnlockResponse-2", "Bob Friend");
        // Five seconds give the inbox time to pick up the three mails and update the counter.
        Host.Seconds(5);
        Assert.Equal("3", Ui<Text>("MailIcon/MailBubble/MailCount").text);
        Assert.True(Ui<Transform>("MailIcon").gameObject.activeSelf);
        Click("OpenMessages");
        Host.Frames(2);
        // Rows are sorted by message type so the order of the assertions does not depend on
        // creation order.
        var rows = Object.FindObjectsOfType<Message>().OrderBy(m => m.content.msg).ToList();
        Assert.Equal(new[] { "Can you send me a life?", "Help me unlock a new world!", "I helped you unlock a new world!" }, rows.Select(m => m.msgDesc.text));
        Assert.Equal(new[] { "Bob Friend", "Cid Friend", "Bob Friend" }, rows.Select(m => m.msgTitle.text));
        Assert.True(Ui<Transform>("MessagesPanel/OnlinePanel").gameObject.activeSelf);

        // A life request is answered with a life, an unlock request with help, and an unlock
        // response is consumed locally.
        foreach (var row in rows) row.GetComponent<Button>().onClick.Invoke();
        Host.Frames(4);
        var life = JsonUtility.FromJson<MessageContent>(Group("BOB")["LifeResponse-" + Me]);
        var help = JsonUtility.FromJson<MessageContent>(Group("CID")["WorldUnlockResponse-" + Me]);
        Assert.Equal(("LifeResponse", "BOB"), (life.msg, life.toId));
        Assert.Equal(("WorldUnlockResponse-2", "CID"), (help.msg, help.toId));
        Assert.Equal(new[] { "FB.AppRequest \"I sent you a life!\" to fb-bob", "FB.AppRequest \"I helped you unlock a new world!\" to fb-cid" },
            log.Where(l => l.StartsWith("FB.AppRequest")));
        world2 = GameData.instance.LoadLevel(GameData.instance.gameSave, "2-1");
        // The sender's Facebook id is appended after the earlier helpers, and the level is saved
        // as bought both locally and in the backend.
        Assert.Equal(new[] { "fb-dan", "fb-eve", "fb-bob" }, world2.helperFriends);
        Assert.True(world2.bought);
        Assert.Contains("\"bought\":true", PlayFabBackend.Accounts[Me].Data["Level_2-1"]);
        Assert.True(WorldMapUI.Instance.blockedLevelLightBox.activeSelf);
        // Every handled message is deleted from the player's own group.
        Assert.Empty(Group(Me));
        Host.Seconds(1);
        Assert.Empty(Object.FindObjectsOfType<Message>());
        Assert.Equal("0", Ui<Text>("MailIcon/MailBubble/MailCount").text);
        Assert.False(Ui<Transform>("MailIcon").gameObject.activeSelf);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void TheExampleBackendsLifeRequestWaitsInTheInboxAndATapWithoutFacebookDeletesIt()
    {
        // Uses the registered MainMenu scene, whose inbox already holds the life request checked
        // below.
        Scenes.Register();
        Host.LoadScene("MainMenu");
        Host.Seconds(1);
        Click("OpenMessages");
        Host.Frames(2);
        Message request = Object.FindObjectOfType<Message>();
        Assert.Equal(("Bob", "Can you send me a life?"), (request.msgTitle.text, request.msgDesc.text));
        // Without Facebook, tapping a request deletes it without any reply. The same happens again
        // for a newly mailed request.
        Click("Bob");
        Host.Seconds(1);
        Assert.Empty(Object.FindObjectsOfType<Message>());
        Assert.Empty(Group(Me));
        Mail("BOB", "LifeRequest", "Bob");
        Click("OpenMessages");
        Host.Seconds(1);
        Click("Bob");
        Host.Seconds(1);
        Assert.Empty(Object.FindObjectsOfType<Message>());
        Click("CloseMessages");
        Assert.False(Messagerie.instance.messageriePanel.activeSelf);
        Assert.Empty(Host.Errors);
    }

    static string Me { get { return GameData.instance.playerID; } }

    /// <summary>
    /// Flattens a shared group to key/value strings. It throws if the group was never created.
    /// </summary>
    static Dictionary<string, string> Group(string playFabId)
    {
        return PlayFabBackend.Groups["Messages_" + playFabId].Data.ToDictionary(d => d.Key, d => d.Value.Value);
    }

    void PickBobAndSend()
    {
        Click("AskLives");
        var bob = Object.FindObjectsOfType<FacebookFriendElement>().Single(e => e.playerName.text == "Bob Friend");
        Assert.Equal(2, Object.FindObjectsOfType<FacebookFriendElement>().Length);
        Assert.False(Ui<Button>("FriendListPanel/SendRequest").IsInteractable());
        bob.GetComponent<Toggle>().isOn = true;
        Assert.Equal("friendOn", bob.backGround.sprite.name);
        Click("SendRequest");
        Host.Frames(3);
    }

    [Fact]
    public void ALifeRequestGoesIntoTheCheckedFriendsInboxWithAPopupAndANotification()
    {
        Start();
        ConnectFacebook();
        PlayFabBackend.AddSharedGroupMembers("Messages_BOB", "BOB", Me);
        PickBobAndSend();
        var sent = JsonUtility.FromJson<MessageContent>(Group("BOB")["LifeRequest-" + Me]);
        // The request is stored in the friend's group under "LifeRequest-" plus the sender id,
        // carrying the sender's Facebook display name.
        Assert.Equal(("LifeRequest", Me, "BOB", "Ann Player"), (sent.msg, sent.fromId, sent.toId, sent.displayName));
        Assert.Equal("Request sent!", Popup.instance.title.text);
        Assert.True(Popup.instance.popupWindow.activeSelf);
        Assert.Contains("FB.AppRequest \"Can you send me a life?\" to fb-bob", log);
        Assert.False(Ui<FacebookFriendList>("FriendListPanel").gameObject.activeSelf);
        Click("AskLives");
        // After sending, the picker closes and, when reopened, shows every toggle cleared.
        Assert.All(Object.FindObjectsOfType<FacebookFriendElement>(), e => Assert.False(e.GetComponent<Toggle>().isOn));
    }

    [Fact]
    public void ThePickerAsksToLogInAndOnlyMembersOfAFriendsGroupMayWriteIntoIt()
    {
        Start();
        // Before any Facebook login, opening the picker starts a login that is cancelled, so no
        // friend entries are built.
        Click("AskLives");
        Host.Frame();
        Assert.Contains("Facebook login cancelled", log);
        Assert.Empty(Object.FindObjectsOfType<FacebookFriendElement>());
        ConnectFacebook();
        // The friend's group is created without the player as a member, so the backend rejects the
        // write and the error is logged, leaving the group empty.
        PlayFabBackend.AddSharedGroupMembers("Messages_BOB", "BOB");
        PickBobAndSend();
        Assert.Empty(Group("BOB"));
        Assert.Contains(log, l => l == "Error sending msg : /Client/UpdateSharedGroupData: Only members of the group can update its data");
    }

    [Fact]
    public void PlayGamesSignInRetriesAndLeaderboardRowsShowFriendsTimesAndCharacters()
    {
        Start();
        var play = AchievementsAndLeaderboards.Instance;
        Host.Seconds(3.5f);
        // Play Games sign-in keeps failing: four failures and three retries from the sign-in
        // button within 3.5 s.
        Assert.Equal(4, log.Count(l => l == "Google Play Signed ERROR !"));
        Assert.Equal(3, log.Count(l => l == "signInButton clicked!"));
        play.SubmitCoins(27);
        play.SubmitGems(5);
        play.CompleteAchievement("CgkIyOWFkJ0OEAIQUQ");
        // While not signed in, coins and gems are still counted locally, the leaderboard and
        // achievement UIs only log that the player is not signed in, and no achievement calls are
        // made.
        Assert.Equal((27, 5), (StatsManager.instance.stats.collectedCoins, StatsManager.instance.stats.collectedGems));
        play.LoadLevelLeaderBoard(1, 2);
        play.ShowAchievements();
        Host.Frames(2);
        Assert.Contains("Google Play Games: ShowLeaderboardUI CgkIyOWFkJ0OEAIQEA, not signed in", log);
        Assert.Contains("Google Play Games: ShowAchievementsUI, not signed in", log);
        Assert.DoesNotContain(log, l => l.Contains("Completed Achievement") || l.Contains("IncrementAchievement"));

        ConnectFacebook();
        var store = new GameObject("StoreManager").AddComponent<StoreManager>();
        for (int i = 0; i < 3; i++) store.characters.Add(new Character { characterNumber = i, icon = Make.Sprite("char" + i) });
        // From the expected rows, a statistic's last two digits are the character number and the
        // rest is the time in milliseconds. So 1234502 gives 12.345 s with character 2, and
        // 2000001 gives 20 s with character 1.
        PlayFabBackend.SetStatistic("BOB", "1-1", 1234502);
        PlayFabBackend.SetStatistic("CID", "1-1", 2000001);
        var ranking = new GameObject("Ranking").AddComponent<Ranking>();
        ranking.rankPrefab = Prefabs.Rank();
        ranking.levelName = "1-1";
        ranking.GetLeaderboard();
        Host.Frame();
        var rows = ranking.GetComponentsInChildren<Rank>();
        Assert.Equal(new[] { "1", "2" }, rows.Select(r => r.rankNb.text));
        Assert.Equal(new[] { "Bob Friend", "Cid Friend" }, rows.Select(r => r.playerName.text));
        Assert.Equal(new[] { Helpers.TimeString(12.345f, true), Helpers.TimeString(20f, true) }, rows.Select(r => r.time.text));
        Assert.Equal(new[] { "char2", "char1" }, rows.Select(r => r.characterImg.sprite.name));
        // The row shows the exact avatar sprite already loaded for that friend, not a copy.
        Assert.Same(SocialManager.Instance.GetFriend("BOB").avatar, rows[0].avatar.sprite);
        Assert.True(rows[0].avatarContainer.activeSelf);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void PickedEggsAreKeptAcrossMapVisitsAndAllOfThemGrantGemsOnlineOrOffline()
    {
        Start("Maximonde");
        var ui = EasterUI.instance;
        // The start panel appears on the first visit to the map.
        Assert.True(ui.startEggChasePanel.activeSelf);
        Program.Run("click CloseEggChaseStart");
        Assert.False(ui.startEggChasePanel.activeSelf);
        // Egg objects are named from 1, so Tap(1) taps "Egg2". Tapping the same egg twice counts
        // it once, which is why the stored list is [1,3].
        void Tap(int egg) { Program.Run("click Egg" + (egg + 1)); }
        Tap(1);
        Tap(3);
        Tap(3);
        Assert.Equal("02 / 5", ui.collectedEggsText.text);
        Assert.Equal("{\"list\":[1,3]}", PlayerPrefs.GetString("EasterEggs"));

        Host.LoadScene("Maximonde");
        Host.Frame();
        ui = EasterUI.instance;
        Assert.Equal("02 / 5", ui.collectedEggsText.text);
        Assert.False(ui.startEggChasePanel.activeSelf);
        // After the reload the picked eggs stay hidden and the count is restored from PlayerPrefs;
        // the start panel is not shown again.
        Assert.Equal(new[] { true, false, true, false, true }, ui.eggs.Select(e => e.gameObject.activeSelf));
        foreach (int egg in new[] { 0, 2 }) Tap(egg);
        Assert.False(ui.successEggChasePanel.activeSelf);
        Tap(4);
        Assert.True(ui.successEggChasePanel.activeSelf);
        // The success panel opens only when the fifth egg is picked. It offers 5 gems, or 15 when
        // watching an ad.
        Assert.Equal(("+ 5", "+ 15"), (ui.successGemText.text, ui.successGemTextWithAds.text));

        Click("GetGems");
        Host.Frames(3);
        // Claiming online credits both the backend balance and the local save.
        Assert.Equal(5, PlayFabBackend.Accounts[Me].Balances["GE"]);
        Assert.Equal(5, GameData.instance.gameSave.gems);
        Assert.False(ui.successEggChasePanel.activeSelf);
        ui.CompleteEggChase();
        // With the backend unreachable, the ad reward is held in gemsToAdd and the backend balance
        // stays at 5.
        PlayFabBackend.Unreachable = true;
        Click("WatchAdsForGems");
        Host.Frames(3);
        Assert.Equal(5, PlayFabBackend.Accounts[Me].Balances["GE"]);
        Assert.Equal(15, GameData.instance.gameSave.gemsToAdd);
        Assert.Empty(Host.Errors);
    }
}
