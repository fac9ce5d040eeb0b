// The social panels: the Facebook friend picker, the inbox with its badge, and on the world map the Easter egg hunt.
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static partial class Prefabs
{
    /// <summary>
    /// Template field for the leaderboard row, passed to Make.Prefab.
    /// </summary>
    static GameObject rank;

    /// <summary>
    /// GameData's root gets AchievementsAndLeaderboards here, in addition to the Achievements
    /// object the main menu adds to its own scene.
    /// </summary>
    static partial void SetUpSocial(GameObject gameData) { gameData.AddComponent<AchievementsAndLeaderboards>(); }

    /// <summary>A leaderboard row (Rank) that a Ranking list instantiates: name, time, place, avatar and character.</summary>
    public static Rank Rank()
    {
        // The avatar container and the character image start hidden. The call returns the
        // template's Rank component, not its object.
        return Make.Prefab(ref rank, () =>
        {
            Rank r = Make.Add<Rank>("Rank");
            r.background = r.gameObject.AddComponent<Image>();
            r.border = Make.Add<Image>("Border", r.transform);
            r.rankNb = Make.Text("RankNumber", r.transform);
            r.playerName = Make.Text("RankName", r.transform);
            r.time = Make.Text("RankTime", r.transform);
            r.avatarContainer = Make.Go("AvatarContainer", r.transform, false);
            r.avatar = Make.Add<Image>("Avatar", r.avatarContainer.transform);
            r.characterImg = Make.Add<Image>("Character", r.transform, false);
            // The row colours are plain RGB values with full alpha; otherColor is white.
            r.goldColor = new Color(1f, 0.84f, 0f, 1f);
            r.silverColor = new Color(0.75f, 0.75f, 0.75f, 1f);
            r.bronzeColor = new Color(0.8f, 0.5f, 0.2f, 1f);
            r.playerColor = new Color(0.3f, 0.8f, 0.3f, 1f);
            r.otherColor = Color.white;
            return r.gameObject;
        }).GetComponent<Rank>();
    }
}

public static partial class Scenes
{
    static GameObject friendElement, message;

    /// <summary>
    /// The main menu builds its social panels through this hook.
    /// </summary>
    static partial void AddSocial(Transform canvas) { Social(canvas); }

    /// <summary>A small scene with only the UI root and the social panels, for tests.</summary>
    public static Transform SocialScene()
    {
        Transform canvas = Canvas();
        Social(canvas);
        // Returns the canvas so a test can search under it.
        return canvas;
    }

    /// <summary>Builds the social panels under the canvas; public so tests can put them in a small scene.</summary>
    public static void Social(Transform canvas)
    {
        // The friend list starts inactive. Its Friends container is the scroll view's content, so
        // friend entries added there scroll with it.
        FacebookFriendList list = Make.Add<FacebookFriendList>("FriendListPanel", canvas, false);
        list.friendPrefab = FriendElement();
        list.scrollContainer = Make.Add<ScrollRect>("FriendScroll", list.transform);
        list.friendsContainer = Make.Go("Friends", list.scrollContainer.transform).transform;
        list.scrollContainer.content = list.friendsContainer.GetComponent<RectTransform>();
        list.sendButton = Make.Button("SendRequest", list.transform, list, "SendRequest");
        Make.Button("InviteFriends", list.transform, list, "InviteFriends");
        Make.Button("CloseFriendList", list.transform, list.gameObject, "SetActive", false);
        // AskLives has two listeners in order: SetMsg("LifeRequest") first, then SetActive(true)
        // on the list. The message kind is therefore set before the list appears.
        Button ask = Make.Button("AskLives", canvas, list, "SetMsg", "LifeRequest");
        ask.onClick.AddPersistent(list.gameObject, "SetActive", true);

        // The inbox panel and its online, no-message and offline states all start hidden; only the
        // offline state holds the connect button.
        Messagerie inbox = Make.Add<Messagerie>("Messagerie", canvas);
        inbox.msgPrefab = Message();
        inbox.messageriePanel = Make.Go("MessagesPanel", canvas, false);
        inbox.messageriePanel.AddComponent<Animator>();
        Make.Button("CloseMessages", inbox.messageriePanel.transform, inbox.messageriePanel, "SetActive", false);
        inbox.container = Make.Go("Messages", inbox.messageriePanel.transform).transform;
        inbox.onLinePanel = Make.Go("OnlinePanel", inbox.messageriePanel.transform, false);
        inbox.noMsgPanel = Make.Go("NoMessagePanel", inbox.messageriePanel.transform, false);
        inbox.offLinePanel = Make.Go("OfflinePanel", inbox.messageriePanel.transform, false);
        Make.Button("FbConnect", inbox.offLinePanel.transform, inbox, "FbConnect");
        // OpenMessages sits directly on the canvas, so it stays reachable while the inbox panel is
        // hidden.
        Make.Button("OpenMessages", canvas, inbox, "OpenMessages");
        // The mail icon starts hidden. Its bubble holds the count text and an AudioSource.
        inbox.notifIcon = Make.Go("MailIcon", canvas, false);
        inbox.notifBubble = Make.Go("MailBubble", inbox.notifIcon.transform);
        inbox.notifBubble.AddComponent<AudioSource>();
        inbox.notifText = Make.Text("MailCount", inbox.notifBubble.transform);

        // The egg hunt, with five eggs, is built only when the active scene is Maximonde at the
        // moment Social runs.
        if (SceneManager.GetActiveScene().name == "Maximonde") Easter(canvas, 5);
    }

    /// <summary>The egg hunt: eggs on the map that a tap picks, the counter and the start and success panels.</summary>
    public static EasterUI Easter(Transform canvas, int eggCount)
    {
        // The hunt's UI goes on the canvas, while the eggs are world objects under EasterEggs.
        EasterUI ui = Make.Add<EasterUI>("EasterUI", canvas);
        ui.gameObject.AddComponent<AudioSource>();
        ui.collectedEggsText = Make.Text("EggCount", ui.transform);
        ui.collectedEggsImg = Make.Add<Image>("EggIcon", ui.transform);
        ui.startEggChasePanel = Make.Go("EggChaseStartPanel", ui.transform, false);
        Make.Button("CloseEggChaseStart", ui.startEggChasePanel.transform, ui.startEggChasePanel, "SetActive", false);
        ui.successEggChasePanel = Make.Go("EggChaseSuccessPanel", ui.transform, false);
        // The success panel runs States_EndIntro on Exit_close, the same exit behaviour the
        // contact panel uses.
        ui.successEggChasePanel.AddComponent<Animator>().AddBehaviour("Exit_close", new States_EndIntro());
        ui.successGemText = Make.Text("EggGems", ui.successEggChasePanel.transform);
        ui.successGemTextWithAds = Make.Text("EggGemsWithAd", ui.successEggChasePanel.transform);
        // GetGems receives false; watching an ad goes through the separate WatchAdsForGems button.
        Make.Button("GetGems", ui.successEggChasePanel.transform, ui, "GetGems", false);
        Make.Button("WatchAdsForGems", ui.successEggChasePanel.transform, ui, "WatchAdsForGems");
        Transform eggs = Make.Go("EasterEggs").transform;
        // Eggs are placed in a row 3 units apart at height 1, so Egg1 is at x 0 and Egg3 at x 6. A
        // count of zero or less creates no eggs.
        for (int i = 0; i < eggCount; i++)
        {
            GameObject egg = Make.Go("Egg" + (i + 1), eggs);
            egg.transform.position = new Vector3(i * 3f, 1f, 0f);
            // The EventTrigger is what Program's click command taps by name. Each EasterEgg is
            // added to ui.eggs in creation order.
            egg.AddComponent<EventTrigger>();
            ui.eggs.Add(egg.AddComponent<EasterEgg>());
        }
        return ui;
    }

    /// <summary>
    /// A friend entry is a Toggle with off and on background sprites, a check mark, a loading
    /// marker and an avatar whose aspect is kept by an AspectRatioFitter.
    /// </summary>
    static GameObject FriendElement()
    {
        return Make.Prefab(ref friendElement, () =>
        {
            FacebookFriendElement e = Make.Add<FacebookFriendElement>("FriendElement");
            e.gameObject.AddComponent<Toggle>();
            e.backGround = Make.Add<Image>("Background", e.transform);
            e.offBG = Make.Sprite("friendOff");
            e.onBG = Make.Sprite("friendOn");
            e.checkBg = Make.Go("Check", e.transform);
            e.avatarContainer = Make.Go("AvatarContainer", e.transform, false);
            e.avatar = Make.Add<Image>("Avatar", e.avatarContainer.transform);
            e.avatar.gameObject.AddComponent<AspectRatioFitter>();
            e.loading = Make.Go("Loading", e.transform);
            e.playerName = Make.Text("FriendName", e.transform);
            return e.gameObject;
        });
    }

    /// <summary>
    /// A message is a Button that calls ProcessMsg and carries a CanvasGroup. Its heart and map
    /// icons start hidden, and its three backgrounds are request, offering and valid.
    /// </summary>
    static GameObject Message()
    {
        return Make.Prefab(ref message, () =>
        {
            Message m = Make.Add<Message>("Message");
            m.gameObject.AddComponent<Button>().onClick.AddPersistent(m, "ProcessMsg");
            m.gameObject.AddComponent<CanvasGroup>();
            m.msgBackground = Make.Add<Image>("MessageBackground", m.transform);
            m.msgTitle = Make.Text("MessageFrom", m.transform);
            m.msgDesc = Make.Text("MessageText", m.transform);
            m.avatarContainer = Make.Go("AvatarContainer", m.transform);
            m.avatarBg = Make.Add<Image>("AvatarBackground", m.avatarContainer.transform);
            m.avatar = Make.Add<Image>("Avatar", m.avatarContainer.transform);
            m.loading = Make.Go("Loading", m.transform);
            m.heartIcon = Make.Go("HeartIcon", m.transform, false);
            m.mapIcon = Make.Go("MapIcon", m.transform, false);
            m.check = Make.Add<Image>("Check", m.transform);
            m.requestBG = Make.Sprite("request");
            m.offeringBG = Make.Sprite("offering");
            m.validBG = Make.Sprite("valid");
            return m.gameObject;
        });
    }
}
