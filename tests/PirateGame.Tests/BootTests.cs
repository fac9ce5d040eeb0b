/*
 * End-to-end tests that boot the game's scenes on Host, drive them by invoking buttons found by
 * object name and stepping frames or seconds, then check game state, saved files and the
 * PlayFabBackend account behind the player. Boot waits out the splash, Click and Find locate
 * objects by name, and Account and Cloud read the backend record for the current PlayFabId.
 * Several tests call Host.Reset and boot again to prove what survives a restart. Others toggle
 * PlayFabBackend.Unreachable and the reachability status to split work into offline and online
 * parts. Environment variables set inside a test are cleared again before it ends.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using Facebook.Unity;
using I2.Loc;
using PlayFab;
using PlayFab.Json;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class BootTests : GameTest
{
    static GameData Data { get { return GameData.instance; } }

    /// <summary>
    /// Loads the scene and steps frames while the active scene is still Splash, giving up once
    /// Time.frameCount reaches 600, then runs 60 more frames; booting straight into another scene
    /// skips the wait entirely.
    /// </summary>
    static void Boot(string scene = "Splash")
    {
        Scenes.Register();
        Host.LoadScene(scene);
        while (SceneManager.GetActiveScene().name == "Splash" && Time.frameCount < 600) Host.Frame();
        Host.Frames(60);
    }

    /// <summary>
    /// Takes the first object Host.LiveObjects lists with exactly that name; First throws when none
    /// matches, which fails the calling test.
    /// </summary>
    static T Find<T>(string name) where T : Component
    {
        return Host.LiveObjects().First(g => g.name == name).GetComponent<T>();
    }

    /// <summary>
    /// Fails with the button's name as the message if it cannot be pressed, calls its onClick
    /// listeners directly instead of simulating a pointer, then runs one frame before returning.
    /// </summary>
    static void Click(string name)
    {
        Button b = UnityEngine.Object.FindObjectsOfType<Button>().First(x => x.name == name);
        Assert.True(b.IsInteractable(), name);
        b.onClick.Invoke();
        Host.Frame();
    }

    /// <summary>
    /// Looked up by whatever PlayFabId the manager holds at the moment, so it follows the player
    /// through restarts.
    /// </summary>
    static PlayFabBackend.Account Account { get { return PlayFabBackend.Accounts[PlayFabManager.instance.PlayFabId]; } }

    /// <summary>
    /// Parses the account's stored "Level_&lt;name&gt;" entry, i.e. what the cloud holds for a
    /// level, as opposed to the local gameSave.
    /// </summary>
    static LevelSaveData Cloud(string level)
    {
        return JsonWrapper.DeserializeObject<LevelSaveData>(Account.Data["Level_" + level]);
    }

    [Fact]
    public void SplashFillsItsSliderLogsInWithTheDeviceIdAndHandsOverToTheMainMenu()
    {
        Scenes.Register();
        Host.LoadScene("Splash");
        Host.Frame();
        Assert.NotNull(Data);
        // At 0.85 s the splash is still connecting, with the slider a fifth to two fifths full; at
        // 4.15 s it has logged in, shows "Loading data..." and has the slider at 0.8 or more.
        Host.Seconds(0.85f);
        SplashScreen splash = SplashScreen.instance;
        Assert.InRange(splash.loadingSlider.value, 0.2f, 0.4f);
        Assert.Equal("Connecting...", splash.slideTxt.text);
        Host.Seconds(3.3f);
        Assert.Equal("Loading data...", splash.slideTxt.text);
        Assert.InRange(splash.loadingSlider.value, 0.8f, 1f);
        // Login used the manager's CustomId, and the account then holds 78 data entries, as many
        // as a fresh save has levels in the next test.
        Assert.Equal(PlayFabManager.instance.CustomId(), Account.CustomId);
        Assert.Equal(PlayFabManager.instance.PlayFabId, Data.playerID);
        Assert.True(Data.isSynced);
        Assert.Equal(78, Account.Data.Count);
        // 1.1 s later MainMenu is active and the scene change has left exactly one GameData.
        Host.Seconds(1.1f);
        Assert.Equal("MainMenu", SceneManager.GetActiveScene().name);
        Assert.Single(UnityEngine.Object.FindObjectsOfType<GameData>());
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void FirstRunCreatesTheSaveFromTheWorldsAndTheNextRunLoadsIt()
    {
        // The offline status is set before the GameData prefab is built, so the save is set up
        // locally: 78 levels, 1-1 unlocked and first of its world, levels chained through
        // nextLevel and previousLevel, and 1-12 marked as the boss.
        InternetReachabilityVerifier.SetStatus(InternetReachabilityVerifier.Status.Offline);
        Host.Build(() => UnityEngine.Object.Instantiate(Prefabs.GameData()));
        Assert.Equal(78, Data.gameSave.levels.Count);
        LevelSaveData first = Data.LoadLevel(Data.gameSave, "1-1");
        Assert.True(first.unlocked && first.firstOfWorld);
        Assert.Equal("1-2", first.nextLevel);
        Assert.Equal("1-11", Data.LoadLevel(Data.gameSave, "1-12").previousLevel);
        Assert.True(Data.LoadLevel(Data.gameSave, "1-12").boss);
        Assert.False(Data.LoadLevel(Data.gameSave, "1-2").unlocked);
        // Finishing 1-1 and adding 5 gems while offline leaves only Level_1-1 waiting in
        // dataToUpdate after 5 frames.
        first.finished = true;
        Data.SaveLevel(first, "1-1");
        Data.AddCurrency(Currency.Gems, 5);
        Host.Frames(5);
        Assert.Equal(new[] { "Level_1-1" }, Data.gameSave.dataToUpdate);

        // After Host.Reset a new GameData reads the finished 1-1 and the 5 queued gems back, so
        // both outlived the reset.
        Host.Reset();
        Host.Build(() => UnityEngine.Object.Instantiate(Prefabs.GameData()));
        Assert.True(Data.LoadLevel(Data.gameSave, "1-1").finished);
        Assert.Equal(5, Data.gameSave.gemsToAdd);
    }

    [Fact]
    public void TheBackendKeepsThePlayerBetweenStartsAndAnOfflineStartQueuesForTheNextLogin()
    {
        Boot();
        string id = PlayFabManager.instance.PlayFabId;
        // Reading the one message empties the player's Messages_ group on the backend.
        Click("OpenMessages");
        Host.Frames(5);
        Click("Message(Clone)");
        Host.Frames(30);
        Assert.Empty(PlayFabBackend.Groups["Messages_" + id].Data);

        Host.Reset();
        // The variable is cleared right after this boot, so only the second start runs offline;
        // the client is not logged in when the 30 cogs are earned.
        Environment.SetEnvironmentVariable("PIRATEGAME_OFFLINE", "1");
        Boot();
        Environment.SetEnvironmentVariable("PIRATEGAME_OFFLINE", null);
        Assert.False(PlayFabClientAPI.IsClientLoggedIn());
        Data.AddCurrency(Currency.Cogs, 30);
        Host.Frames(5);

        Host.Reset();
        // The third start logs back into the same PlayFabId; within 2 s the queued 30 are
        // credited, leaving cogsToAdd at 0 and the balance at 830, and the read message does not
        // come back.
        Boot();
        Assert.Equal(id, PlayFabManager.instance.PlayFabId);
        Host.Seconds(2f);
        Assert.Equal((0, 830), (Data.gameSave.cogsToAdd, Account.Balances["CO"]));
        Assert.Empty(PlayFabBackend.Groups["Messages_" + id].Data);
    }

    [Theory]
    [InlineData(true)]
    [InlineData(false)]
    public void RegainedConnectionMergesCloudAndLocalLevelsAndFlushesWhatWasQueued(bool cloudChanged)
    {
        Boot();
        int finished = 0;
        // Counts OnFinishSyncing calls so that exactly one sync after reconnecting can be checked.
        GameData.OnFinishSyncing += () => finished++;
        // With the backend unreachable and the status offline, a finished 1-1 with a 40 s best
        // time, +30 cogs and −2 gems are queued locally.
        PlayFabBackend.Unreachable = true;
        InternetReachabilityVerifier.SetStatus(InternetReachabilityVerifier.Status.Offline);
        LevelSaveData local = Data.LoadLevel(Data.gameSave, "1-1");
        local.finished = true;
        local.bestTime = 40f;
        Data.SaveLevel(local, "1-1");
        Data.AddCurrency(Currency.Cogs, 30);
        Host.Frames(5);
        Data.AddCurrency(Currency.Gems, -2);
        Host.Frames(5);
        // Meanwhile the cloud side changes: optionally an unlocked 1-2, and the balances are reset
        // to 0 cogs and 10 gems, so the result shows the queued amounts being added to the server
        // balances.
        if (cloudChanged)
            Account.Data["Level_1-2"] = JsonWrapper.SerializeObject(new LevelSaveData { levelName = "1-2", unlocked = true, bestTime = 55f });
        Account.Balances["CO"] = 0;
        Account.Balances["GE"] = 10;

        PlayFabBackend.Unreachable = false;
        PlayFabBackend.Session = null;
        InternetReachabilityVerifier.SetStatus(InternetReachabilityVerifier.Status.NetVerified);
        Host.Frames(30);

        // After 30 frames one sync has finished: the local 1-1 reached the cloud, 1-2 is unlocked
        // locally only when the cloud had unlocked it, the balances are 0 + 30 = 30 cogs and 10 −
        // 2 = 8 gems, local cogs match the server and nothing is left queued.
        Assert.Equal(1, finished);
        Assert.True(Cloud("1-1").finished);
        Assert.Equal(40f, Cloud("1-1").bestTime);
        Assert.Equal(cloudChanged, Data.LoadLevel(Data.gameSave, "1-2").unlocked);
        Assert.Equal(30, Account.Balances["CO"]);
        Assert.Equal(8, Account.Balances["GE"]);
        Assert.Equal(30, Data.gameSave.cogs);
        Assert.Equal(0, Data.gameSave.cogsToAdd + Data.gameSave.gemsToAdd);
        Assert.Empty(Data.gameSave.dataToUpdate);
    }

    [Fact]
    public void CogsEarnedAndALevelThatFailsToUploadWhileTheSyncRunsStayQueued()
    {
        Boot();
        // The level and 30 cogs are queued offline. Three frames after reconnecting, 5 more cogs
        // arrive and the backend drops again. The 30 land (830 in total), while the 5 stay in
        // cogsToAdd and the level upload that failed stays in dataToUpdate.
        PlayFabBackend.Unreachable = true;
        InternetReachabilityVerifier.SetStatus(InternetReachabilityVerifier.Status.Offline);
        Data.SaveLevel(new LevelSaveData { levelName = "1-1", unlocked = true, finished = true }, "1-1");
        Data.AddCurrency(Currency.Cogs, 30);
        PlayFabBackend.Unreachable = false;
        PlayFabBackend.Session = null;
        InternetReachabilityVerifier.SetStatus(InternetReachabilityVerifier.Status.NetVerified);
        Host.Frames(3);
        Data.AddCurrency(Currency.Cogs, 5);
        PlayFabBackend.Unreachable = true;
        Host.Frames(30);
        Assert.Equal((830, 5), (Account.Balances["CO"], Data.gameSave.cogsToAdd));
        Assert.Equal(new[] { "Level_1-1" }, Data.gameSave.dataToUpdate);
    }

    [Fact]
    public void PremiumAndAllLevelsComeFromTheInventoryUntilTheCheatRemovesPremium()
    {
        Boot();
        Assert.False(Data.isPremium);
        Assert.False(Data.AllLevelsUnlocked);
        // An all_levels item in the inventory sets both AllLevelsUnlocked and gameSave.AllLevels
        // but not premium; UpdateInfo rereads the inventory, and three frames let it answer.
        PlayFabBackend.AddCatalogItem("Catalog1", "all_levels");
        PlayFabBackend.Grant(Account, PlayFabBackend.CatalogItemOf("Catalog1", "all_levels"));
        PlayFabManager.instance.UpdateInfo();
        Host.Frames(3);
        Assert.True(Data.AllLevelsUnlocked && Data.gameSave.AllLevels);
        Assert.False(Data.isPremium);
        PlayFabBackend.AddCatalogItem("Catalog1", "maxim_premium");
        PlayFabBackend.Grant(Account, PlayFabBackend.CatalogItemOf("Catalog1", "maxim_premium"));
        PlayFabManager.instance.UpdateInfo();
        Host.Frames(3);
        Assert.True(Data.isPremium);

        // Sending cheatnopremium through the contact form drops premium within the single frame
        // the Send click runs.
        Click("OptionsButton");
        Host.Frames(2);
        Click("Contact");
        Find<InputField>("Message").text = "cheatnopremium";
        Click("Send");
        Assert.False(Data.isPremium);
    }

    [Theory]
    [InlineData(false, "1-1")]
    [InlineData(true, "Maximonde")]
    public void MainMenuRevealsItsButtonsAndPlayLoadsTheFirstLevelUntilItIsFinished(bool finished, string scene)
    {
        Boot();
        // After boot the Play button is at full scale and the social button is shown.
        Assert.Equal(Vector3.one, Find<Button>("Play").transform.localScale);
        Assert.True(Find<Transform>("SocialButton").gameObject.activeSelf);
        Assert.Equal("Connect", Find<Text>("FacebookConnectText").text);
        // While 1-1 is unfinished Play loads level 1-1; once it is finished Play loads Maximonde
        // instead, checked 1.1 s after the click.
        if (finished) Data.SaveLevel(new LevelSaveData { levelName = "1-1", finished = true }, "1-1");
        Click("Play");
        Host.Seconds(1.1f);
        Assert.Equal(scene, SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void MenuSoundButtonsSwitchTheMixerSnapshotsAndPanelsFollowTheAnimator()
    {
        Boot();
        // Turning music and SFX off moves both mixers to their Mute snapshot and writes soundMusic
        // false into options.dat straight away; turning music back on leaves SFX off.
        Click("MusicOff");
        Click("SFXOff");
        Assert.Equal("Mute", Data.MusicMixer.currentSnapshot.name);
        Assert.Equal("Mute", Data.SFXMixer.currentSnapshot.name);
        Assert.Contains("\"soundMusic\":false", File.ReadAllText(Path.Combine(Application.persistentDataPath, "options.dat")));
        Click("MusicOn");
        Assert.Equal("Default", Data.MusicMixer.currentSnapshot.name);
        Assert.False(Data.options.soundFX);

        // Opening Options hides the Social panel, and CloseOptions hides Options again.
        Click("ShowSocial");
        Assert.True(Find<Transform>("SocialPanel").gameObject.activeSelf);
        Click("OptionsButton");
        Assert.False(Find<Transform>("SocialPanel").gameObject.activeSelf);
        Assert.True(Find<Transform>("OptionsPanel").gameObject.activeSelf);
        Click("CloseOptions");
        Assert.False(Find<Transform>("OptionsPanel").gameObject.activeSelf);
    }

    [Fact]
    public void SocialButtonsShareInviteAndConnectAsTheSignInAnswers()
    {
        Boot();
        Click("ShowSocial");
        Click("ShareOnFacebook");
        Host.Seconds(1.1f);
        Click("ShareOnTwitter");
        Host.Seconds(1.1f);
        Assert.Equal(new[] { "fb://page/PAGE_ID", "http://www.facebook.com/example.game.page", "twitter:///user?screen_name=examplegamepage", "http://www.twitter.com/examplegamepage" }, Host.OpenedUrls);
        Click("InviteFB");
        Click("FeedShare");
        Click("ShowAchievements");
        // Without a Facebook user the Connect click leaves FB logged out; after
        // FacebookTestUser.LogIn the same button connects and shows Disconnect, and a third click
        // logs out again.
        Click("FacebookConnect");
        Host.Frames(2);
        Assert.False(FB.IsLoggedIn);
        Assert.Equal("Connect", Find<Text>("FacebookConnectText").text);
        FacebookTestUser.LogIn("fb1", "Anne", null);
        Click("FacebookConnect");
        Host.Frames(5);
        Assert.Equal("Disconnect", Find<Text>("FacebookConnectText").text);
        Click("FacebookConnect");
        Assert.False(FB.IsLoggedIn);
        Assert.Equal("Connect", Find<Text>("FacebookConnectText").text);
        Click("Quit");
        Assert.True(Host.QuitRequested);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void OptionsButtonsSaveEachOptionAnnounceItAndQualityObjectsFollow()
    {
        Boot();
        int changes = 0;
        Click("OptionsButton");
        Host.Frames(2);
        // Subscribed only after the panel opens, so just the nine clicks below are counted; one of
        // them raises no OnOptionChange, giving 8.
        Options.OnOptionChange += () => changes++;
        Options options = UnityEngine.Object.FindObjectOfType<Options>();
        Assert.Equal("id : " + Data.playerID, options.idText.text);

        // Choosing a joystick type disables its own button; Bluetooth also turns the touch
        // controls off.
        Click("JoyDigital");
        Assert.Equal(JoyType.digital, Data.options.joyType);
        Assert.False(options.digitalJoy.interactable);
        Click("JoyBluetooth");
        Assert.False(Data.options.displayTouchControls);
        Assert.True(options.digitalJoy.interactable && !options.bluetoothJoy.interactable);
        // Music off in Options sets musicVol on the mixer to −80.
        Click("OptionsMusic");
        Data.MusicMixer.GetFloat("musicVol", out float volume);
        Assert.Equal(-80f, volume);
        Assert.True(options.musicOff.enabled);
        Click("InvertY");
        Assert.True(options.activeInvertAxisY.activeSelf);
        // The Language button switches to French and relabels the Facebook button at once.
        Click("Language");
        Assert.Equal("French", LocalizationManager.CurrentLanguage);
        Assert.Equal("Connexion", Find<Text>("FacebookConnectText").text);

        // One step down hides Clouds and stops the Flags animator but keeps Birds; three steps
        // reach quality 0, where Birds and the Waves animator are off too, and one step up brings
        // Waves back.
        Click("QualityLower");
        Assert.False(Find<Transform>("Clouds").gameObject.activeSelf);
        Assert.True(Find<Transform>("Birds").gameObject.activeSelf);
        Assert.False(Find<Animator>("Flags").enabled);
        Assert.Equal(options.QualityOff, options.quality2.sprite);
        Click("QualityLower");
        Click("QualityLower");
        Assert.Equal(0, Data.options.qualityLevel);
        Assert.False(Find<Transform>("Birds").gameObject.activeSelf);
        Assert.False(Find<Animator>("Waves").enabled);
        Click("QualityAdd");
        Assert.True(Find<Animator>("Waves").enabled);
        Assert.Equal(8, changes);

        // After a restart every choice is read back: digital joystick, touch controls and music
        // off, inverted Y, quality 1 (0 plus the one step up), music still at −80 and French
        // labels; Language then switches back to English.
        Host.Frames(2);
        Host.Reset();
        Boot();
        GameOptions saved = Data.options;
        Assert.True(saved.joyType == JoyType.digital && !saved.displayTouchControls && !saved.soundMusic && saved.invertYAxis && saved.qualityLevel == 1);
        Data.MusicMixer.GetFloat("musicVol", out volume);
        Assert.Equal(-80f, volume);
        Assert.Equal("Connexion", Find<Text>("FacebookConnectText").text);
        Click("OptionsButton");
        Host.Frames(2);
        Click("Language");
        Assert.Equal("English", LocalizationManager.CurrentLanguage);
    }

    [Fact]
    public void PopupShowsATermOrRawTextWithPictureAndSoundClosesAndOpensTheStore()
    {
        Boot();
        Popup popup = Popup.instance;
        // A term as title is shown translated; within 0.35 s the sprite is shown, the success
        // sound plays and the background reaches 0.6 alpha.
        popup.PopItUp("RequestSent", string.Empty, popup.lifeSprite, true, popup.successSound);
        Host.Seconds(0.35f);
        Assert.Equal("Request sent!", popup.title.text);
        Assert.True(popup.img.enabled && popup.img.sprite == popup.lifeSprite);
        Assert.True(popup.GetComponent<AudioSource>().isPlaying);
        Assert.Equal(0.6f, popup.bg.GetComponent<Image>().color.a, 2);
        Click("PopupClose");
        Host.Seconds(0.35f);
        Assert.False(popup.popupWindow.activeSelf);
        // With false the title is the given text as is, and a null sprite hides the image.
        popup.PopItUp("Oops", "raw text", null, false);
        Assert.Equal("Oops", popup.title.text);
        Assert.False(popup.img.enabled);

        Boutique store = null;
        // A minimal Boutique is built with a cogs panel and a gems panel, both listed in
        // storePanels; StoreCogs then shows the store with only the cogs panel active.
        Host.Build(() =>
        {
            store = Make.Add<Boutique>("Store");
            store.cogsPanel = Make.Go("CogsPanel", store.transform, false);
            store.gemsPanel = Make.Go("GemsPanel", store.transform);
            store.storePanels.AddRange(new[] { store.cogsPanel, store.gemsPanel });
        });
        popup.notEnoughCogsPanel.SetActive(true);
        Click("StoreCogs");
        Assert.True(store.gameObject.activeSelf && store.cogsPanel.activeSelf);
        Assert.False(store.gemsPanel.activeSelf);
    }

    [Theory]
    [InlineData(200, "Thank you!", "Your message has been sent.")]
    [InlineData(500, "Oops!", "Your message could not be sent, please try again later.")]
    public void ContactFormPostsItsFormAndShowsTheOutcome(int status, string title, string text)
    {
        // Binding a TcpListener to port 0 obtains a free loopback port, which is then released and
        // reused for the HttpListener.
        var listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        int port = ((IPEndPoint)listener.LocalEndpoint).Port;
        listener.Stop();
        using var http = new HttpListener();
        http.Prefixes.Add("http://127.0.0.1:" + port + "/");
        http.Start();
        string posted = null;
        // Serves a single request, recording the posted body before closing the response, so the
        // text is in place by the time the game sees the reply with the chosen status.
        http.GetContextAsync().ContinueWith(t =>
        {
            posted = new StreamReader(t.Result.Request.InputStream).ReadToEnd();
            t.Result.Response.StatusCode = status;
            t.Result.Response.Close();
        });
        Environment.SetEnvironmentVariable("PIRATEGAME_CONTACT_URL", "127.0.0.1:" + port + "/game_contact.php");
        try
        {
            // Starting in MainMenu skips the splash wait in Boot.
            Boot("MainMenu");
            PlayFabBackend.AddContactEmail(Data.playerID, "me@example.com");
            Click("OptionsButton");
            Host.Frames(2);
            Click("Contact");
            Host.Frames(2);
            ContactUs contact = UnityEngine.Object.FindObjectOfType<ContactUs>();
            Assert.Equal("me@example.com", contact.email.text);
            // Send starts disabled; once a message is typed and the subject is set Click can press
            // it, and subject index 1 is posted as sujet=contact_idea while the @ in the email is
            // form-encoded as %40.
            Assert.False(contact.contactBtn.interactable);
            contact.msg.text = "hello";
            contact.subjectDropDown.value = 1;
            Click("Send");
            // The request runs on a real socket outside the frame loop, so frames are stepped with
            // 10 ms sleeps, up to about 10 s, until the popup opens; status 200 gives the
            // thank-you text, 500 the failure text.
            for (int i = 0; i < 1000 && !Popup.instance.popupWindow.activeSelf; i++)
            {
                Thread.Sleep(10);
                Host.Frame();
            }
            Assert.Equal(title, Popup.instance.title.text);
            Assert.Equal(text, Popup.instance.desc.text);
            // Two frames after the outcome the contact panel has closed; reopening it shows it
            // again with Send disabled.
            Host.Frames(2);
            Assert.False(contact.gameObject.activeSelf);
            Assert.Contains("sujet=contact_idea&msg=hello&email=me%40example.com", posted);
            Assert.Contains("playfab_id=" + Data.playerID, posted);
            Click("Contact");
            Host.Frames(2);
            Assert.True(contact.gameObject.activeSelf && !contact.contactBtn.interactable);
        }
        finally { Environment.SetEnvironmentVariable("PIRATEGAME_CONTACT_URL", null); }
    }
}
