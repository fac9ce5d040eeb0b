/*
 * Drives the world-map level panel and its controller shortcuts. ShowLevelUI opens the right panel
 * for a tapped node: the world-unlock offer, the blocked-level lightbox, or the level-selection
 * panel. updateInfo fills the level-selection panel from one level's save data and static Level
 * definition. Previous and next navigation, by button or controller bumpers, runs through the
 * ChangeLevel coroutine. That coroutine swaps levelData and level, slides the panel out, refreshes
 * it and slides it back. LoadLevel then starts the chosen scene through LoadingAsync's static
 * fields, sometimes after a video ad. Start subscribes to three static events and OnDestroy
 * removes them again.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using I2.Loc;
using PlayFab;
using PlayFab.ClientModels;
using Rewired;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.UI;

public class WorldMapUI : MonoBehaviour
{
    /// <summary>
    /// Set in Start and cleared in OnDestroy only when it still points at this object, so a newer
    /// instance is not wiped by an older one being destroyed.
    /// </summary>
    public static WorldMapUI Instance;

    public Transform TopUiContainer;
    public Transform livesTopUI;

    /// <summary>
    /// Other code registers panels here; while any of them is active, canInteractWithWorldMap
    /// reports false.
    /// </summary>
    [HideInInspector]
    public List<GameObject> overlayPanels = new List<GameObject>();

    /// <summary>
    /// True when the list is empty or every registered panel is null or inactive in the hierarchy;
    /// one active panel is enough to return false.
    /// </summary>
    public bool canInteractWithWorldMap
    {
        get
        {
            for (int i = 0; i < overlayPanels.Count; i++)
            {
                if (overlayPanels[i] != null && overlayPanels[i].gameObject.activeInHierarchy)
                {
                    return false;
                }
            }

            return true;
        }
    }

    [HideInInspector]
    public LevelSaveData levelData;

    [HideInInspector]
    public LevelSaveData previousLevelData;

    [HideInInspector]
    public LevelSaveData nextLevelData;

    [HideInInspector]
    public Level level;

    public GameObject Boutique;
    public GameObject LevelSelectionParent;
    public GameObject LevelSelectionContainer;
    public GameObject LevelSelectionRankingContainer;
    public GameObject AddLives;
    public GameObject blockedLevelLightBox;
    public GameObject notEnoughGemsPanel;

    [Header("Intro Video")] public string introUrl = "http://www.intro-video.example/intro.mp4";

    public GameObject notEnoughCogsPanel;
    public GameObject NoConnectionPanel;
    public GameObject RatePanel;
    /// <summary>
    /// Raised by ChangeLevel with the new save data after the panel has been refreshed for a swiped
    /// level, not when ShowLevelUI opens a level.
    /// </summary>
    public static Action<LevelSaveData> OnLevelChanged = null;

    public WorldLevelList worldLevelList;

    [Header("Character")] public Text charTxt;
    public Image charIcon;

    [Header("Rewards")] public GameObject RewardsButton;

    [Space(50)]
    [Header("Level Selection")]
    public GameObject googleLeaderBoardBtn;


    [Header("GoldenStage")]
    public Text LevelNameTxt;

    public Text perfect;
    public Color colorGoldenStage;

    [Header("Coins")]
    public Text cointTxt;

    public Image goldenCoinCont;

    [Header("Star")]
    public Image star1;

    public Image star2;
    public Image star3;

    [Header("Xcoin")]
    public Image xCoin1;

    public Image xCoin2;
    public Image xCoin3;

    [Header("GoldenNano")]
    public Text goldenNanoString;

    public Image goldenNanoCont;

    [Header("Time")]
    public Text timeTxt;

    public Image timeMedal;
    public Sprite defaultMedal;
    public Sprite bronzeMedal;
    public Sprite silverMedal;
    public Sprite goldMedal;

    public Text goldTime;
    public Text silverTime;
    public Text bronzeTime;

    [Header("Prev / Next Level")]
    public GameObject prevBtn;

    public GameObject prevBtnImg;
    public GameObject nextBtn;
    public GameObject nextBtnImg;

    public RawImage introImage;
    public GameObject introComicObject;

    [Header("Unlock World")]
    public WorldMapUnlockWorld unlockWorld;

    [Header("Facebook Friends Help")]
    public FacebookFriendList friendsHelp;


    private Player player;

    private bool LB;

    private bool RB;

    private bool LT;

    private bool RT;

    private bool StartBtn;

    private bool OkBtn;

    private bool BackBtn;

    private bool CancelBtn;

    /// <summary>
    /// Set for the whole of a ChangeLevel run so swipes, buttons and controller input cannot start
    /// overlapping level changes.
    /// </summary>
    private bool isLevelInTransition;

    private void OnDestroy()
    {
        if (Instance == this)
        {
            Instance = null;
        }

        SocialManager.OnFacebookFriendsUpdate -= RefreshLeaderBoard;
        GameData.OnFinishSyncing -= Init;
        StoreManager.OnCharacterChange -= OnCharacterChange;
    }

    /// <summary>
    /// Collapses both containers to zero scale and hides the parent, so the "ShowLevelSelect" tween
    /// starts from a closed state.
    /// </summary>
    public void InitLevelPanel()
    {
        LevelSelectionRankingContainer.GetComponent<RectTransform>().localScale = Vector3.zero;
        LevelSelectionContainer.GetComponent<RectTransform>().localScale = Vector3.zero;
        LevelSelectionParent.SetActive(false);
    }

    private void Init()
    {
    }

    /// <summary>
    /// Runs as a coroutine so the character display can be refreshed after a short delay.
    /// </summary>
    private IEnumerator Start()
    {
        Instance = this;
        GameData.OnFinishSyncing += Init;
        SocialManager.OnFacebookFriendsUpdate += RefreshLeaderBoard;
        StoreManager.OnCharacterChange += OnCharacterChange;

        InitLevelPanel();
        player = ReInput.players.GetPlayer(0);


        // The comic is shown only on the first run, and alreadyPlayed is saved locally right away
        // so it is not shown again. Otherwise the rate panel may open when the stats manager flags
        // a good game.
        if (!GameData.instance.gameSave.alreadyPlayed && introComicObject != null)
        {                         
            introComicObject.SetActive(true);
            Debug.Log("Play Intro");
            GameData.instance.gameSave.alreadyPlayed = true;
            GameData.instance.SaveLocal();
        }
        else
        {
            if (RatePanel != null && StatsManager.instance != null && StatsManager.instance.goodGame)
            {
                RatePanel.SetActive(true);
            }
        }

        // After 0.3 s the character name and icon are filled in. The empty identifier is fine
        // because OnCharacterChange reads the current character from the save, not from its
        // argument.
        yield return new WaitForSeconds(0.3f);
        OnCharacterChange(string.Empty);
    }


  
    private void PlayIntro(ShowResult result)
    {
        introComicObject.SetActive(true);
        Debug.Log("Play Intro");
        GameData.instance.gameSave.alreadyPlayed = true;
        GameData.instance.SaveLocal();
    }


    /// <summary>
    /// Ignores identifier and always shows the save's current character.
    /// </summary>
    private void OnCharacterChange(string identifier)
    {
        charIcon.sprite = StoreManager.instance.GetCharacter(GameData.instance.gameSave.currentCharacter).icon;

        charTxt.text = StoreManager.instance.GetCharacter(GameData.instance.gameSave.currentCharacter).displayName;
        Debug.Log("Char Name : " + StoreManager.instance.GetCharacter(GameData.instance.gameSave.currentCharacter).displayName);
    }

    /// <summary>
    /// Polls the Rewired player each frame. Bumpers or triggers only change level while the
    /// selection panel is visible and no transition is running.
    /// </summary>
    private void Update()
    {
        if (player != null)
        {
            LB = player.GetButtonDown("LB");
            RB = player.GetButtonDown("RB");

            LT = player.GetButtonDown("LeftTrig");
            RT = player.GetButtonDown("RightTrig");

            StartBtn = player.GetButtonDown("Start");
            BackBtn = player.GetButtonDown("Back");
            OkBtn = player.GetButtonDown("Jump");

            CancelBtn = player.GetButtonDown("Fire");
        }

        if (LevelSelectionParent.activeInHierarchy && !isLevelInTransition)
        {
            // Next takes priority, and returning here keeps a frame with both sides pressed from
            // starting two coroutines.
            if (RB || RT)
            {
                if (nextBtn.activeSelf)
                {
                    StartCoroutine(ChangeLevel(true));

                    return;
                }
            }

            if ((LB || LT) && prevBtn.activeSelf)
            {
                StartCoroutine(ChangeLevel(false));
            }
        }
    }

    /// <summary>
    /// Branch order matters: coming-soon, world 7, all-unlocked cheat, locked, unbought first level
    /// of a world, and only then a normal open.
    /// </summary>
    public void ShowLevelUI(LevelSaveData ld, Level l)
    {
        // Three or more helping friends buy the level for free, and the save is written before the
        // branches below read bought.
        if (ld.helperFriends.Count >= 3 && !ld.bought)
        {
            ld.bought = true;
            GameData.instance.SaveLevel(ld, ld.levelName, true);
        }

        if (l.comingSoon)
        {
            unlockWorld.level = l;
            unlockWorld.levelSave = ld;
            friendsHelp.msgToSend = "UnlockWorld-" + l.worldNb;
            unlockWorld.gameObject.SetActive(true);
        }
        else if (l.worldNb == 7)
        {
            // For world 7, l.levelNumber selects the world to check: levelNumber 3 checks
            // worlds[2]. Every level there must have all three big pieces collected. Otherwise the
            // world list is shown instead of the panel.
            bool canPass = true;
            for (int i = 0; i < GameData.instance.gameInfo.worlds[l.levelNumber - 1].Levels.Count; i++)
            {
                var lvD = GameData.instance.LoadLevel(GameData.instance.gameSave,
                    GameData.instance.gameInfo.worlds[l.levelNumber - 1].Levels[i].sceneName);
                if (!lvD.bigPiece1 || !lvD.bigPiece2 || !lvD.bigPiece3)
                {
                    canPass = false;
                }
            }

            if (canPass)
            {
                LevelSelectionParent.SetActive(true);
                DOTween.Restart("ShowLevelSelect");
                updateInfo(ld, l);
            }
            else
            {
                worldLevelList.UpdateWorld(l.levelNumber);
            }
        }
        else if (GameData.instance.AllLevelsUnlocked)
        {
            // When every level is unlocked, lock and purchase checks are skipped.
            Debug.Log("All Levels Unlocked");
            LevelSelectionParent.SetActive(true);
            DOTween.Restart("ShowLevelSelect");
            updateInfo(ld, l);
        }
        else if (!ld.unlocked)
        {
            // Called through the static Instance, which is this object while it is alive.
            Instance.ShowBlockedLevelUI(ld, l);
        }
        else if ((ld.firstOfWorld && l.worldNb != 1 && ld.unlocked && !ld.bought) || l.comingSoon)
        {
            // The first level of any world after world 1 must be bought before it can be played,
            // so the unlock offer is shown instead.
            unlockWorld.level = l;
            unlockWorld.levelSave = ld;
            friendsHelp.msgToSend = "UnlockWorld-" + l.worldNb;
            unlockWorld.gameObject.SetActive(true);
        }
        else if (ld.unlocked)
        {
            LevelSelectionParent.SetActive(true);
            DOTween.Restart("ShowLevelSelect");
            updateInfo(ld, l);
        }
    }


    /// <summary>
    /// Centers the camera on the last unlocked node. It only opens that level's panel when asked to
    /// and when the node has both save data and a level.
    /// </summary>
    public void ShowLastActiveLevel(bool openPanel)
    {
        if (WorldManager.instance.lastUnlockedNode == null)
        {
            return;
        }

        WorldMapCam.instance.CenterOnPos(WorldManager.instance.lastUnlockedNode.transform.position, true);
        if (openPanel && WorldManager.instance.lastUnlockedNode.levelData != null &&
            WorldManager.instance.lastUnlockedNode.nodeLevel != null)
        {
            ShowLevelUI(WorldManager.instance.lastUnlockedNode.levelData, WorldManager.instance.lastUnlockedNode.nodeLevel);
        }
    }

    public void FbConnect()
    {
    }

    /// <summary>
    /// Runs on the friends-update event, so levelData must already be set by updateInfo before
    /// friends are loaded.
    /// </summary>
    private void RefreshLeaderBoard()
    {
        LevelSelectionRankingContainer.GetComponent<Ranking>().levelName = levelData.levelName;
        LevelSelectionRankingContainer.GetComponent<Ranking>().GetLeaderboard();
    }

    /// <summary>
    /// Only plays the hide tween when the panel is showing, so calling it on a closed panel does
    /// nothing.
    /// </summary>
    public void HideLevelUI()
    {
        if (LevelSelectionParent.activeInHierarchy)
        {
            DOTween.Restart("HideLevelSelect");
        }
    }

    public void PreviousLevel()
    {
        // && binds tighter than ||, so this returns during a transition, or when the previous name
        // resolves to neither save data nor a level definition.
        if (isLevelInTransition || GameData.instance.LoadLevel(GameData.instance.gameSave, levelData.previousLevel) == null && GameData.instance.GetLevelByName(levelData.previousLevel) == null)
        {
            return;
        }

        StartCoroutine(ChangeLevel(false));
    }

    public void NextLevel()
    {
        if (isLevelInTransition || GameData.instance.LoadLevel(GameData.instance.gameSave, levelData.nextLevel) == null && GameData.instance.GetLevelByName(levelData.nextLevel) == null)
        {
            return;
        }

        StartCoroutine(ChangeLevel(true));
    }

    /// <summary>
    /// Replaces level and levelData before checking whether the target can be shown.
    /// </summary>
    private IEnumerator ChangeLevel(bool isNext)
    {
        isLevelInTransition = true;
        // Next slides the container left (mult -1) and previous slides it right.
        int mult = !isNext ? 1 : -1;
        Debug.Log("Swipe level");
        if (isNext)
        {
            level = GameData.instance.GetLevelByName(levelData.nextLevel);
            levelData = GameData.instance.LoadLevel(GameData.instance.gameSave, levelData.nextLevel);
        }
        else
        {
            level = GameData.instance.GetLevelByName(levelData.previousLevel);
            levelData = GameData.instance.LoadLevel(GameData.instance.gameSave, levelData.previousLevel);
        }

        // A coming-soon or locked target is not animated; the coroutine waits one frame and
        // releases the transition flag.
        if (level.comingSoon || (!levelData.unlocked && !GameData.instance.AllLevelsUnlocked))
        {
            yield return null;
            isLevelInTransition = false;
            yield break;
        }

        // Moves the container 1.5 screen widths sideways in 0.3 s, far enough to leave the screen.
        // With a 1000 px screen and next, that is x = -1500. The panel is refilled only after the
        // move finishes.
        Tween swipePos = LevelSelectionContainer.GetComponent<RectTransform>()
            .DOLocalMove(Vector3.right * mult * Screen.width * 1.5f, 0.3f).SetEase(Ease.InBack);
        yield return swipePos.WaitForCompletion();
        updateInfo(levelData, level);
        if (OnLevelChanged != null)
        {
            OnLevelChanged(levelData);
        }

        // Mirroring x puts the container on the opposite side (-1500 becomes +1500), so the new
        // level slides in from where the old one did not leave.
        Vector3 pos = LevelSelectionContainer.GetComponent<RectTransform>().anchoredPosition;
        pos.x = -pos.x;
        LevelSelectionContainer.GetComponent<RectTransform>().anchoredPosition = pos;
        Tween resetPos = LevelSelectionContainer.GetComponent<RectTransform>()
            .DOLocalMove(Vector3.zero, 0.3f).SetEase(Ease.OutBack);
        resetPos.Play();


        // The flag is cleared as soon as the return tween starts, without waiting for it to
        // finish.
        isLevelInTransition = false;
    }

    /// <summary>
    /// Makes the given level current and resolves its neighbours, then sets every widget of the
    /// panel and reloads the ranking.
    /// </summary>
    public void updateInfo(LevelSaveData levData, Level l)
    {
        levelData = levData;
        level = l;
        previousLevelData = null;
        nextLevelData = null;

        // An empty name means there is no neighbour on that side, which leaves that neighbour's
        // data null and its arrow hidden.
        if (levData.previousLevel != string.Empty)
        {
            previousLevelData = GameData.instance.LoadLevel(GameData.instance.gameSave, levData.previousLevel);
        }

        if (levData.nextLevel != string.Empty)
        {
            nextLevelData = GameData.instance.LoadLevel(GameData.instance.gameSave, levData.nextLevel);
        }

        bool showPrev;
        if (previousLevelData != null)
        {
            Level LevelR1 = GameData.instance.GetLevelByName(previousLevelData.levelName);
            // The previous arrow shows when all levels are unlocked, or when the level is unlocked
            // and is in world 1, is not first of its world, or is bought. Coming-soon levels
            // always hide it.
            showPrev = (GameData.instance.AllLevelsUnlocked ||
                        (previousLevelData.unlocked && (LevelR1.worldNb == 1 ||
                                                        !previousLevelData.firstOfWorld ||
                                                        previousLevelData.bought))) && !LevelR1.comingSoon;
        }
        else
        {
            showPrev = false;
        }

        bool showNext;
        if (nextLevelData != null)
        {
            Level LevelR2 = GameData.instance.GetLevelByName(nextLevelData.levelName);
            // Same rule for next, except there is no world-1 exception.
            showNext =  (GameData.instance.AllLevelsUnlocked || (nextLevelData.unlocked && (!nextLevelData.firstOfWorld ||
                                                        nextLevelData.bought))) && !LevelR2.comingSoon;
        }
        else
        {
            showNext = false;
        }

        prevBtn.SetActive(showPrev);
        prevBtnImg.SetActive(showPrev);
        nextBtn.SetActive(showNext);
        nextBtnImg.SetActive(showNext);
        timeTxt.text = Helpers.TimeString(levData.bestTime, true);
        // A best time of 0 means no record. Otherwise the first threshold the time beats wins:
        // with gold 30, silver 45, bronze 60, a best of 40 gets silver and 70 gets the default
        // medal.
        if (levData.bestTime == 0f)
        {
            timeMedal.sprite = defaultMedal;
        }
        else if (levData.bestTime < l.goldTime)
        {
            timeMedal.sprite = goldMedal;
        }
        else if (levData.bestTime < l.silverTime)
        {
            timeMedal.sprite = silverMedal;
        }
        else if (levData.bestTime < l.bronzeTime)
        {
            timeMedal.sprite = bronzeMedal;
        }
        else
        {
            timeMedal.sprite = defaultMedal;
        }

        // The three threshold labels are optional and only filled when all of them are assigned.
        if (goldTime != null && silverTime != null && bronzeTime != null)
        {
            goldTime.text = Helpers.TimeString(l.goldTime, false);
            silverTime.text = Helpers.TimeString(l.silverTime, false);
            bronzeTime.text = Helpers.TimeString(l.bronzeTime, false);
        }

        if (levData.bigPiece1)
        {
            xCoin1.gameObject.SetActive(true);
        }
        else
        {
            xCoin1.gameObject.SetActive(false);
        }

        if (levData.bigPiece2)
        {
            xCoin2.gameObject.SetActive(true);
        }
        else
        {
            xCoin2.gameObject.SetActive(false);
        }

        if (levData.bigPiece3)
        {
            xCoin3.gameObject.SetActive(true);
        }
        else
        {
            xCoin3.gameObject.SetActive(false);
        }
        // Any star count other than 1, 2 or 3, including 0, hides all stars.
        if (levData.starCount == 3)
        {
            star1.gameObject.SetActive(true);
            star2.gameObject.SetActive(true);
            star3.gameObject.SetActive(true);
        }
        else if (levData.starCount == 2)
        {
            star1.gameObject.SetActive(true);
            star2.gameObject.SetActive(true);
            star3.gameObject.SetActive(false);
        }
        else if (levData.starCount == 1)
        {
            star1.gameObject.SetActive(true);
            star2.gameObject.SetActive(false);
            star3.gameObject.SetActive(false);
        }
        else
        {
            star1.gameObject.SetActive(false);
            star2.gameObject.SetActive(false);
            star3.gameObject.SetActive(false);
        }
        goldenNanoString.text = levData.ennemiesKilled.ToString();
        if (levData.GoldenNano)
        {
            goldenNanoCont.gameObject.SetActive(true);
        }
        else
        {
            goldenNanoCont.gameObject.SetActive(false);
        }

        cointTxt.text = levData.collectedCoins.ToString();
        if (levData.GoldenCoin)
        {
            goldenCoinCont.gameObject.SetActive(true);
        }
        else
        {
            goldenCoinCont.gameObject.SetActive(false);
        }

        if (levData.GoldenStage)
        {
            LevelNameTxt.color = colorGoldenStage;
            perfect.gameObject.SetActive(true);
        }
        else
        {
            LevelNameTxt.color = Color.white;
            perfect.gameObject.SetActive(false);
        }

        if (googleLeaderBoardBtn != null)
        {
            // The Google leaderboard button is hidden for level number 12.
            googleLeaderBoardBtn.SetActive(l.levelNumber != 12);
        }

        // The title shows world and level number, for example "Level 2 - 5".
        LevelNameTxt.text = "Level " + l.worldNb + " - " + l.levelNumber;
        LevelSelectionRankingContainer.GetComponent<Ranking>().levelName = levData.levelName;
        LevelSelectionRankingContainer.GetComponent<Ranking>().GetLeaderboard();
    }

    /// <summary>
    /// Loading needs a verified connection unless the player is premium. Offline players get the
    /// no-connection panel.
    /// </summary>
    public void LoadLevel()
    {
        if (InternetReachabilityVerifier.Instance.status == InternetReachabilityVerifier.Status.NetVerified ||
            GameData.instance.isPremium)
        {
            // When an ad may and can be shown, the level load is deferred to the ad's result
            // callback.
            if (StatsManager.instance.CanShowAd && Advertisement.IsReady("shortvideo"))
            {
                ShowOptions options = new ShowOptions();
                options.resultCallback = LoadLevelResult;
                Advertisement.Show("shortvideo", options);
            }
            else
            {
                // Loading is requested through static LoadingAsync fields; this method does not
                // load the scene itself.
                LoadingAsync.sceneString = level.sceneName;
                LoadingAsync.activeScreen = LoadingAsync.Screens.Ready;
                LoadingAsync.LaunchScreen = true;
                // Stores the target node's position so the map camera can return there.
                WorldMapCam.instance.SavePos(Node.targetNode.transform.position);
            }
        }
        else
        {
            HideLevelUI();
            NoConnectionPanel.SetActive(true);
        }
    }

    /// <summary>
    /// Whatever the ad result, resets the ad timer and re-runs LoadLevel, which checks connectivity
    /// and ad availability again.
    /// </summary>
    private void LoadLevelResult(ShowResult result)
    {
        if (StatsManager.instance != null)
        {
            StatsManager.instance.ResetAdTimer();
        }

        LoadLevel();
    }

    /// <summary>
    /// Only opens the platform leaderboard when the achievements singleton exists, using the
    /// current level's world and number.
    /// </summary>
    public void LoadLevelGoogleLeaderBoard()
    {
        if (AchievementsAndLeaderboards.Instance)
        {
            AchievementsAndLeaderboards.Instance.LoadLevelLeaderBoard(level.worldNb, level.levelNumber);
        }
    }

    public void ShowBlockedLevelUI(LevelSaveData levData, Level l)
    {
        blockedLevelLightBox.SetActive(true);
    }

    /// <summary>
    /// Returns to the main menu through LoadingAsync with no intermediate screen.
    /// </summary>
    public void BackToMainMenu()
    {
        LoadingAsync.sceneString = "MainMenu";
        LoadingAsync.activeScreen = LoadingAsync.Screens.None;
        LoadingAsync.LaunchScreen = true;
    }

    public void Quit()
    {
        Application.Quit();
    }
}
