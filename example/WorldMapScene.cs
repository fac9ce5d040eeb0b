// The "Maximonde" scene: the map (camera, nodes from LevelData.xml, map character, Tiki bar, a clickable
// decoration) and its UI (level panel, world unlock, lives, world-7 list), with the store and the social panels.
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public static partial class Scenes
{
    /// <summary>
    /// Holds the Rank entry built once by Rank() and used as the ranking's row prefab.
    /// </summary>
    static GameObject rank;

    static partial void Maximonde()
    {
        WorldManager wm = Make.Add<WorldManager>("WorldManager");
        wm.gameDataPrefab = Prefabs.GameData();
        // The level music source is found by its "LevelMusic" tag.
        Make.Add<AudioSource>("LevelMusic").gameObject.tag = "LevelMusic";
        Object.Instantiate(Prefabs.LoadingScreen());

        Camera cam = Make.Add<Camera>("WorldMapCam");
        cam.tag = "MainCamera";
        WorldMapCam mapCam = wm.cam = cam.gameObject.AddComponent<WorldMapCam>();
        // The offset of 6 up and 6 back matches the camera's 45° downward tilt, so the point it
        // follows lies along its view line.
        mapCam.offset = new Vector3(0f, 6f, -6f);
        // The camera limits of ±100 on x and z match the 200 by 200 MapSurface centred on the
        // origin.
        mapCam.minPos = new Vector3(-100f, 0f, -100f);
        mapCam.maxPos = new Vector3(100f, 0f, 100f);
        cam.transform.rotation = Quaternion.Euler(45f, 0f, 0f);
        Make.Go("col_cam");
        // The ground is on layer 8 and the map surface on layer 30. Centring the 1-unit-thick
        // surface at -0.5 puts its top face at y = 0, where the nodes stand.
        Make.Add<BoxCollider>("Ground").gameObject.layer = 8;
        BoxCollider surface = Make.Add<BoxCollider>("MapSurface");
        surface.gameObject.layer = 30;
        surface.size = new Vector3(200f, 1f, 200f);
        surface.center = new Vector3(0f, -0.5f, 0f);

        Transform map = Make.Go("Map").transform;
        // There are seven materials, indexed by world number minus 1, so world 1 uses slot 0. A
        // world number above 7 would fall outside the array.
        wm.nodeMaterials = new Material[7];
        // Worlds and levels are read from the GameData prefab's gameInfo. Each world becomes a
        // WorldPath holding its nodes in level order.
        foreach (worldData w in Prefabs.GameData().GetComponent<GameData>().gameInfo.worlds)
        {
            var path = new WorldPath { name = w.worldName, nodes = new System.Collections.Generic.List<Node>() };
            wm.nodeMaterials[w.worldNumber - 1] = new Material("World" + w.worldNumber);
            foreach (Level l in w.Levels)
            {
                Node node = Make.Add<Node>(l.sceneName, map);
                // Nodes are laid out by level along x and by world along z. Level 3 of world 2,
                // for example, stands at (6, 0, 8).
                node.transform.position = new Vector3(l.levelNumber * 2f, 0f, w.worldNumber * 4f);
                node.pastilleTxt = Make.Add<TextMeshPro>("Number", node.transform);
                node.pastille = Make.Add<MeshRenderer>("Pastille", node.transform);
                node.verrou = Make.Go("Lock", node.transform);
                node.golden = Make.Go("Golden", node.transform, false);
                // Only a world's first level gets the hidden world sign.
                if (l.levelNumber == 1) node.worldPancarte = Make.Go("WorldSign", node.transform, false);
                // The trigger sphere gives the node a collider, so the pointer click registered
                // below has something to hit.
                node.gameObject.AddComponent<SphereCollider>().isTrigger = true;
                Click(node.gameObject, node, "ClikNode");
                path.nodes.Add(node);
            }
            wm.worlds.Add(path);
        }

        TikiBarButton tiki = Make.Add<TikiBarButton>("TikiBarButton", map);
        tiki.transform.position = new Vector3(-3f, 0f, 2f);
        Click(tiki.gameObject, tiki, "ClickNode");
        WorldMapTrig trig = Make.Add<WorldMapTrig>("Palm", map);
        trig.anim = trig.gameObject.AddComponent<Animator>();

        Transform canvas = Canvas();
        AddStore(canvas);
        // The store's Boutique object, made by AddStore just above, is looked up by its name.
        wm.boutiqueContainer = GameObject.Find("Boutique");
        WorldMapCharacterManager chars = Make.Add<WorldMapCharacterManager>("WorldMapCharacterManager");
        FactoryStudio studio = Make.Add<FactoryStudio>("FactoryStudio", canvas);
        studio.container = Make.Go("Studio", studio.transform).transform;

        // The level panel's show and hide tweens, made before the panel closes itself at Start.
        Transform tweens = Make.Go("LevelTweens", canvas).transform;
        // The level panel, the ranking, the unlock panel, the lives panel and the world list all
        // hang under WorldMapUI.
        WorldMapUI ui = Make.Add<WorldMapUI>("WorldMapUI", canvas);
        ui.TopUiContainer = Make.Go("TopUi", ui.transform).transform;
        ui.livesTopUI = Make.Text("LivesTop", ui.TopUiContainer).transform;
        ui.charTxt = Make.Text("CharName", ui.TopUiContainer);
        ui.charIcon = Make.Add<Image>("CharIcon", ui.TopUiContainer);
        Make.Button("BackToMainMenu", ui.TopUiContainer, ui, "BackToMainMenu");
        // The LastLevel button passes true to ShowLastActiveLevel.
        Make.Button("LastLevel", ui.TopUiContainer, ui, "ShowLastActiveLevel", true);

        GameObject parent = ui.LevelSelectionParent = Make.Go("LevelPanel", ui.transform);
        parent.AddComponent<OverlayPanel>();
        Transform panel = (ui.LevelSelectionContainer = Make.Add<RectTransform>("LevelInfo", parent.transform).gameObject).transform;
        // The show tween scales the level info to full size. The hide tween scales it to zero and,
        // when finished, hides the whole LevelPanel.
        Tween(tweens, "ShowLevelSelect", panel, Vector3.one);
        Tween(tweens, "HideLevelSelect", panel, Vector3.zero).onComplete.AddPersistent(parent, "SetActive", false);
        ui.LevelNameTxt = Make.Text("LevelName", panel);
        ui.perfect = Make.Text("Perfect", panel, "Perfect !");
        ui.cointTxt = Make.Text("Coins", panel);
        ui.goldenCoinCont = Make.Add<Image>("GoldenCoin", panel);
        ui.goldenNanoString = Make.Text("Enemies", panel);
        ui.goldenNanoCont = Make.Add<Image>("GoldenNano", panel);
        ui.star1 = Make.Add<Image>("Star1", panel);
        ui.star2 = Make.Add<Image>("Star2", panel);
        ui.star3 = Make.Add<Image>("Star3", panel);
        ui.xCoin1 = Make.Add<Image>("BigPiece1", panel);
        ui.xCoin2 = Make.Add<Image>("BigPiece2", panel);
        ui.xCoin3 = Make.Add<Image>("BigPiece3", panel);
        ui.timeTxt = Make.Text("BestTime", panel);
        ui.timeMedal = Make.Add<Image>("Medal", panel);
        ui.defaultMedal = Make.Sprite("noMedal");
        ui.bronzeMedal = Make.Sprite("bronze");
        ui.silverMedal = Make.Sprite("silver");
        ui.goldMedal = Make.Sprite("gold");
        ui.goldTime = Make.Text("GoldTime", panel);
        ui.silverTime = Make.Text("SilverTime", panel);
        ui.bronzeTime = Make.Text("BronzeTime", panel);
        ui.prevBtn = Make.Button("PreviousLevel", panel, ui, "PreviousLevel").gameObject;
        ui.prevBtnImg = Make.Go("PreviousImg", panel);
        ui.nextBtn = Make.Button("NextLevel", panel, ui, "NextLevel").gameObject;
        ui.nextBtnImg = Make.Go("NextImg", panel);
        Make.Button("Play", panel, ui, "LoadLevel");
        Make.Button("CloseLevel", panel, ui, "HideLevelUI");
        ui.googleLeaderBoardBtn = Make.Button("GoogleLeaderBoard", panel, ui, "LoadLevelGoogleLeaderBoard").gameObject;
        // The ranking is a sibling of the level info under LevelPanel and uses the Rank entry from
        // Rank() as its row.
        Ranking ranking = (ui.LevelSelectionRankingContainer = Make.Add<RectTransform>("RankingPanel", parent.transform).gameObject).AddComponent<Ranking>();
        ranking.rankPrefab = Rank().GetComponent<Rank>();

        ui.blockedLevelLightBox = LightBox(ui.transform, "BlockedLevelPanel");
        // The not-enough-money and no-connection panels are the Popup's own. Both the store links
        // and this UI point at the same objects.
        Popup popup = canvas.GetComponentInChildren<Popup>(true);
        ui.notEnoughCogsPanel = popup.notEnoughCogsPanel;
        ui.notEnoughGemsPanel = popup.notEnoughGemsPanel;
        ui.NoConnectionPanel = popup.noConnectionPanel;
        ui.RatePanel = Popup(ui.transform, "RatePanel");
        ui.introComicObject = Popup(ui.transform, "IntroComicPanel");

        WorldMapUnlockWorld unlock = ui.unlockWorld = Make.Add<WorldMapUnlockWorld>("UnlockWorldPanel", ui.transform, false);
        unlock.gameObject.AddComponent<OverlayPanel>();
        // Unlocking a world uses Closes with hides set to true, so its close animation ends by
        // hiding the panel.
        Closes(unlock.gameObject, true);
        unlock.unlockWorldTitle = Make.Text("UnlockTitle", unlock.transform);
        unlock.unlockWorldNb = Make.Text("UnlockWorldNb", unlock.transform);
        unlock.worldImg = Make.Add<Image>("WorldImage", unlock.transform);
        unlock.defaultAvatar = Make.Sprite("avatar");
        unlock.comingSoonPanel = Make.Go("ComingSoonPanel", unlock.transform, false);
        unlock.unlockPanel = Make.Go("UnlockPanel", unlock.transform, false);
        unlock.priceTxt = Make.Text("WorldPrice", unlock.unlockPanel.transform);
        unlock.buyButton = Make.Button("BuyWorld", unlock.unlockPanel.transform, unlock, "Buy");
        Make.Button("AskForHelp", unlock.unlockPanel.transform, unlock, "AskForHelp");
        Make.Button("CloseUnlock", unlock.transform, unlock.gameObject, "SetActive", false);
        // Three helper slots are created hidden, each holding a picture.
        unlock.helpersPics = new Image[3];
        unlock.helpersContainers = new GameObject[3];
        for (int i = 0; i < 3; i++)
        {
            unlock.helpersContainers[i] = Make.Go("Helper" + i, unlock.unlockPanel.transform, false);
            unlock.helpersPics[i] = Make.Add<Image>("HelperPic", unlock.helpersContainers[i].transform);
        }

        AddLives lives = Make.Add<AddLives>("AddLivesPanel", ui.transform, false);
        ui.AddLives = lives.gameObject;
        lives.gameObject.AddComponent<OverlayPanel>();
        // The lives panel keeps its object active after its close animation (hides false). A
        // CloseAddLives behaviour is attached to its Close state.
        Closes(lives.gameObject, false).GetComponent<Animator>().AddBehaviour("Close", new CloseAddLives());
        lives.livesToBuyText = Make.Text("LivesToBuy", lives.transform);
        lives.priceText = Make.Text("LivesPrice", lives.transform);
        lives.livesFromAdText = Make.Text("LivesFromAd", lives.transform);
        lives.minusLives = Make.Button("RemoveLife", lives.transform, lives, "RemoveLifeToBuy");
        lives.plusLives = Make.Button("AddLife", lives.transform, lives, "AddLifeToBuy");
        Make.Button("BuyLives", lives.transform, lives, "BuyLivesWithCogs");
        Make.Button("WatchAdForLives", lives.transform, lives, "WatchAd");
        // placementId is not public, so it is set through reflection to the rewarded-video
        // placement.
        typeof(AddLives).GetField("placementId", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).SetValue(lives, "rewardedVideo");
        Make.Button("OpenAddLives", ui.livesTopUI, lives.gameObject, "SetActive", true);

        WorldLevelList list = ui.worldLevelList = Make.Add<WorldLevelList>("WorldLevelListPanel", ui.transform, false);
        list.title = Make.Text("WorldListTitle", list.transform);
        // Twelve level entries are created. Each entry's button calls LoadLevel on that same
        // entry, so every button loads its own level.
        list.levels = new WorldLevelListElement[12];
        for (int i = 0; i < 12; i++)
        {
            WorldLevelListElement e = list.levels[i] = Make.Button("WorldListLevel" + (i + 1), list.transform, null, null).gameObject.AddComponent<WorldLevelListElement>();
            e.GetComponent<Button>().onClick.AddPersistent(e, "LoadLevel");
            e.levelNbTxt = Make.Text("LevelNb", e.transform);
            e.BC1 = Make.Add<Image>("BC1", e.transform);
            e.BC2 = Make.Add<Image>("BC2", e.transform);
            e.BC3 = Make.Add<Image>("BC3", e.transform);
        }

        TikiBar bar = Make.Add<TikiBar>("TikiBarPanel", canvas, false);
        tiki.tikiBar = bar.gameObject;
        bar.gameObject.AddComponent<OverlayPanel>();
        // The video button passes "trailer" to PlayVideo.
        Make.Button("TikiVideo", bar.transform, bar, "PlayVideo", "trailer");
        Make.Button("TikiAchievements", bar.transform, bar, "ShowAchievements");
        Make.Button("TikiLeaderBoards", bar.transform, bar, "ShowLeaderBoards");
        Make.Button("CloseTikiBar", bar.transform, bar.gameObject, "SetActive", false);

        AddSocial(canvas);
        ui.friendsHelp = canvas.GetComponentInChildren<FacebookFriendList>(true);
        // A friend list created by AddSocial is reused. Only when none exists is a hidden one
        // added to the canvas.
        if (ui.friendsHelp == null) ui.friendsHelp = Make.Add<FacebookFriendList>("FriendListPanel", canvas, false);
    }

    /// <summary>A map object clicked through its EventTrigger, as the scene wires it.</summary>
    static void Click(GameObject go, Object target, string method)
    {
        // The callback fires on a pointer click on the object's collider. Each call adds a new
        // EventTrigger component.
        var entry = new EventTrigger.Entry { eventID = EventTriggerType.PointerClick };
        entry.callback.AddPersistent(target, method);
        go.AddComponent<EventTrigger>().triggers.Add(entry);
    }

    /// <summary>
    /// The scale tween lasts 0.3 s and neither plays nor is killed on its own, so it can be started
    /// by its id each time the panel opens or closes.
    /// </summary>
    static DOTweenAnimation Tween(Transform on, string id, Transform target, Vector3 scale)
    {
        DOTweenAnimation t = Make.Add<DOTweenAnimation>(id, on);
        t.id = id;
        t.target = target;
        t.animationType = DOTweenAnimation.AnimationType.Scale;
        t.endValueV3 = scale;
        t.duration = 0.3f;
        t.autoPlay = t.autoKill = false;
        return t;
    }

    static GameObject Popup(Transform parent, string name)
    {
        // The panel starts hidden. Its close button only deactivates it.
        GameObject p = Make.Go(name, parent, false);
        p.AddComponent<OverlayPanel>();
        Make.Button("Close" + name, p.transform, p, "SetActive", false);
        return p;
    }

    /// <summary>A light box: it hides itself at start, grows in when shown and fades out on its close button.</summary>
    static GameObject LightBox(Transform parent, string name)
    {
        GameObject p = Make.Go(name, parent);
        // The scale starts at zero, so the box is invisible until the grow tween brings it to full
        // size.
        p.transform.localScale = Vector3.zero;
        p.AddComponent<OverlayPanel>();
        p.AddComponent<CanvasGroup>();
        DOTweenAnimation grow = p.AddComponent<DOTweenAnimation>();
        grow.animationType = DOTweenAnimation.AnimationType.Scale;
        grow.endValueV3 = Vector3.one;
        grow.duration = 0.3f;
        grow.autoPlay = grow.autoKill = false;
        Make.Button("Close" + name, p.transform, p.AddComponent<LightBox>(), "Hide");
        return p;
    }

    /// <summary>
    /// Each panel passed in gets its own Animator and CloseAnimation. hides decides whether the
    /// panel is deactivated once Close finishes.
    /// </summary>
    static GameObject Closes(GameObject panel, bool hides)
    {
        panel.AddComponent<Animator>();
        panel.AddComponent<CloseAnimation>().hides = hides;
        return panel;
    }

    static GameObject Rank()
    {
        return Make.Prefab(ref rank, () =>
        {
            // Each row carries the name, time and rank texts, a background, a character image and
            // a hidden avatar.
            Rank r = Make.Add<Rank>("Rank");
            r.playerName = Make.Text("RankName", r.transform);
            r.time = Make.Text("RankTime", r.transform);
            r.rankNb = Make.Text("RankNb", r.transform);
            r.background = r.gameObject.AddComponent<Image>();
            r.characterImg = Make.Add<Image>("RankCharacter", r.transform);
            r.avatarContainer = Make.Go("Avatar", r.transform, false);
            r.avatar = Make.Add<Image>("AvatarImage", r.avatarContainer.transform);
            return r.gameObject;
        });
    }
}

/// <summary>The host's part of a panel's controller: its "CloseAddLives" trigger plays "Close", which leaves once its clip ends.</summary>
public class CloseAnimation : MonoBehaviour
{
    /// <summary>
    /// When true, the object is deactivated after the Close animation ends.
    /// </summary>
    public bool hides;
    Animator anim;

    void Awake()
    {
        // The controller starts in Open, and Close is given a length of 0.25 s.
        anim = GetComponent<Animator>();
        anim.Play("Open");
        anim.SetStateLength("Close", 0.25f);
    }

    void Update()
    {
        // A consumed trigger switches to Close. Once Close has played through, with normalized
        // time at 1 or more, the controller goes back to Open, ready for the next opening.
        if (anim.ConsumeTrigger("CloseAddLives")) anim.Play("Close");
        else if (anim.GetCurrentAnimatorStateInfo(0).IsName("Close") && anim.GetCurrentAnimatorStateInfo(0).normalizedTime >= 1f)
        {
            anim.Play("Open");
            if (hides) gameObject.SetActive(false);
        }
    }
}
