/*
 * Drives the in-level HUD and the end-of-level results screen for a single scene, using one static
 * instance that other objects reach through GuiManager.instance. During play it reacts to the
 * Options, StoreManager and SocialManager events and to Manager.MasterGame.OnDie, and it owns the
 * zoom slider, health overlay, pause and death panels. Leaving the level through restart or the
 * map can first show a "prelevel" ad and replay the request afterwards through actionAfterAd.
 * EndLevel must run before LaunchEndStageAnims: it computes rewards, sets the giveGems flags and
 * rubysToAdd, saves and credits currencies, and the animation coroutines only replay those results
 * on screen.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using DG.Tweening;
using System;
using PlayFab.ClientModels;
using PlayFab;
using Facebook.Unity;
using System.Collections.Generic;
using I2.Loc;

public class GuiManager : MonoBehaviour {
	/// <summary>
	/// Marker constant; nothing in this class reads it.
	/// </summary>
	public static class Activated { public const int Map = 1; }
	public static GuiManager instance;
	public GameObject popupPrefab;
	public Sprite bigCoinSpriteOn;
	private int healthIndex;
	public Text labelLevelName;
	public Text labelChrono;
	public Text labelCoins;
	public Image iconCoins;
	public Text labelGems;
	public Image iconLives;
	public GameObject AddRubysPref;
	public float zoomActiveTime = 3f;
	public Image bigCoin1;
	public Image bigCoin2;
	public Image bigCoin3;
	public GameObject Compteur;
	public GameObject InGame;
	public GameObject casqueUI;
	private Level currentLevel;
	[Header("joyPad")]
	public GameObject touchControlsContainer;
	public GameObject analogJoy;
	public GameObject digitalJoy;
	public InGameButton jumpButton;
	public InGameButton actionButton;
	public InGameButton actionButton2;
	public Image iconPouvoir;
    public Image iconPouvoir2;
	public Image iconJump;
	public Sprite defaultJumpSprite;
	public Image pouvoirLoaderExt;
	public Image pouvoirLoaderInt;
	public Gradient loadGradient;

	/// <summary>
	/// Clamps the charge to 0..1 and colours the inner loader from the gradient at that fill, so an
	/// input of 1.4 shows a full ring in the gradient's end colour.
	/// </summary>
	public void SetPouvoirFillAmount(float f) {
		pouvoirLoaderInt.fillAmount = Mathf.Clamp01 (f);
		pouvoirLoaderInt.color = loadGradient.Evaluate (pouvoirLoaderInt.fillAmount);
	}

	[Header("Zoom")]
	public Slider zoomSlider;
	public RectTransform zoomContainer;
	public Button zoomToggleButton;
	/// <summary>
	/// Seconds left before the open zoom slider closes itself; Update counts it down and UpdateZoom
	/// refills it.
	/// </summary>
	private float zoomTimer;
	/// <summary>
	/// True while a zoom open or close tween runs; ToggleZoom and Update ignore the slider
	/// meanwhile so two tweens never fight over sizeDelta.
	/// </summary>
	private bool zoomIsToggling;

	[Header("Health")]
	public GameObject centerCogWheelContainer;
	public GameObject centerCogWheel;
	public Image health0;
	public Image health1;
	public Image health2;
	public Image[] healthSprites;
	/// <summary>
	/// Heartbeat timing used by HealthHeartBeat: one cycle waits 0.3 s, does a small punch for 0.3
	/// s, then a big punch for 0.4 s, so each cycle lasts 1.0 s.
	/// </summary>
	private float heartBeatDelay = 0.3f;
	private float heartBeatDuration1 = 0.3f;
	private float heartBeatDuration2 = 0.4f;
	private float smallBeatAmplitude = 0.2f;
	private float bigBeatAmplitude = 0.3f;
	/// <summary>
	/// Health last passed to Hurt; UpdateAlpha uses it to pick the overlay, and UpdateHealth
	/// compares against it to detect a hit.
	/// </summary>
	private int currentHealth;
	public Text enemiesKilled;

	[Header("Death Panel")]
	public GameObject deathPanel;
	public GameObject respawnPanel;
	public GameObject noCheckPointPanel;
	public GameObject checkpointPremiumButton;
	public GameObject premiumPanel;
	public GameObject offlinePanel;

	[Header("Pause Menu")]
	public GameObject pausePanel;
	public Text pauseLevelText;
	public Text pauseTxt;

	[Header("End Stage Elements")]
	public GameObject EndPanel;
	public GameObject ShareButton;
	/// <summary>
	/// Score thresholds compared with StarScore in EndLevel; they are checked from Star_3 down, so
	/// they should rise from Star_1 to Star_3.
	/// </summary>
	public float Star_1;
	public float Star_2;
	public float Star_3;
	public Transform ES_Classement;
	public Text ES_StageName;
	public Text ES_Perfect;
	public Color ColorGoldenStage;
	public Image ES_Coin;
	public Image ES_Coin_Active;
	public Text ES_CoinCount;
	public Sprite ES_Bgold_GoldenNano_Sprite;
	public Sprite ES_Bgold_Coin_Sprite;
	public Sprite ES_Bgold_Medal_Sprite;
	public Sprite ES_Bgold_BigCoin_Sprite;
	public Image ES_GoldenNano;
	public Image ES_GoldenNano_Active;
	public Text ES_GoldenNanoCount;
	public Image ES_BigCoin_1;
	public Image ES_BigCoin_Active_1;
	public Image ES_BigCoin_2;
	public Image ES_BigCoin_Active_2;
	public Image ES_BigCoin_3;
	public Image ES_BigCoin_Active_3;
	public Image ES_RubysIcon;
	public Transform ES_HeaderCont;
	public Text ES_Rubys;
	public Text ES_Rubys_x2;
	public Text ES_Rubys_Plus;
	public Text ES_YourTime;
	public Image ES_YourMedal;
	public Sprite ES_BGold_YourMedal;
	public Sprite ES_BSilver_YourMedal;
	public Sprite ES_BBronze_YourMedal;
	public Image ES_YourMedal_bronze;
	public Image ES_YourMedal_argent;
	public Image ES_YourMedal_or;
	public Text ES_GoldTime;
	public Text ES_SilverTime;
	public Text ES_BronzeTime;
	public Image ES_Star_1;
	public Image ES_Star_2;
	public Image ES_Star_3;
	/// <summary>
	/// Ratio of weighted collected coins and kills to the level's weighted maximum, set by
	/// EndLevel.
	/// </summary>
	public float StarScore;

	[HideInInspector]
	public Animator animatorInGame;
	[HideInInspector]
	public Animator animatorCasqueUI;
	private Animator animatorDeathPanel;
	private Animator animatorPausePanel;
	private Animator animatorEndPanel;

	[Header("Sounds")]
	public AudioSource gemUpdateSound;
	public AudioSource gemX2Sound;
	public AudioSource cogUpdateSound;
	public AudioSource enemyUpdateSound;
	public AudioSource timeUpdateSound;

	[Header("Gems Values")]
	public int BCGems = 2;
	public int MedalGems = 2;
	public int Star1Gems = 2;
	public int Star2Gems = 3;
	public int Star3Gems = 5;
	public int GoldenNanoGems = 5;
	public int GoldenCoinGems = 5;

	/// <summary>
	/// Gems from newly earned medals, summed across bronze, silver and gold so CheckForNewMedal can
	/// show them in one step; a first gold with MedalGems 2 gives 6.
	/// </summary>
	public int tempMedalGems = 0;
	/// <summary>
	/// Weight of one kill in the star score, counted as this many coins.
	/// </summary>
	public int enemyToCoinRatio = 5;

	[SerializeField]
	int animRubysTotal;
	/// <summary>
	/// Set by EndLevel only for rewards earned in this run that the saved level data did not
	/// already hold; the end-stage coroutines read them to choose which reward animations to play.
	/// </summary>
	bool giveGemsBC1 = false;
	bool giveGemsBC2 = false;
	bool giveGemsBC3 = false;
	bool giveGemsBronze = false;
	bool giveGemsSilver = false;
	bool giveGemsGold = false;
	bool giveGemsStar1 = false;
	bool giveGemsStar2 = false;
	bool giveGemsStar3 = false;
	bool giveGemsGoldenNano = false;
	bool giveGemsGoldenCoin = false;

	[SerializeField]
	int rubysToAdd = 0;

	/// <summary>
	/// Name of the navigation method DoactionAfterAd replays once an ad ends; any other value, the
	/// empty default included, replays nothing.
	/// </summary>
	public string actionAfterAd = string.Empty;

	/// <summary>
	/// Enforces one instance: a later copy destroys its own GameObject and the first one stays in
	/// instance. The helmet UI is turned on before anything else so its animator can be reached in
	/// Start.
	/// </summary>
	void Awake() {
		casqueUI.gameObject.SetActive (true);
		if (instance == null) {
			instance = this;
		} else if (instance != this) {
			Destroy (gameObject);
		}

		SocialManager.OnFacebookFriendsUpdate += RefreshLeaderBoard;
		StoreManager.OnCharacterChange += OnCharacterChange;
		Options.OnOptionChange += UpdateTouchControls;

		// The popup prefab is instantiated without being parented or stored here.
		if (popupPrefab) {
			Instantiate (popupPrefab);
		}

		if (zoomSlider != null) {
			zoomSlider.onValueChanged.AddListener (UpdateZoom);
		}
		if (zoomToggleButton != null) {
			zoomToggleButton.onClick.AddListener (ToggleZoom);
		}
	}

	public void Quit() {
		Application.Quit ();
	}

	/// <summary>
	/// Removes every handler added in Awake and Start; OnDie is only detached if the master game
	/// still exists.
	/// </summary>
	void OnDestroy() {
		SocialManager.OnFacebookFriendsUpdate -= RefreshLeaderBoard;
		if (Manager.MasterGame) {
			Manager.MasterGame.OnDie -= deathUI;
		}
		StoreManager.OnCharacterChange -= OnCharacterChange;
		Options.OnOptionChange -= UpdateTouchControls;
	}

	/// <summary>
	/// Any slider move refills the auto-hide timer so the slider stays open while it is being used,
	/// then passes the value to the camera as its zoom offset.
	/// </summary>
	public void UpdateZoom(float val) {
		zoomTimer = zoomActiveTime;
		if (CameraController.instance != null) {
			CameraController.instance.ZoomOffset = val;
		}
	}

	/// <summary>
	/// Closing shrinks the container to a height of 0 and only deactivates it when the tween
	/// completes. Opening first sets it to 0 height and activates it, then grows it to 250 with an
	/// overshoot ease.
	/// </summary>
	public void ToggleZoom() {
		if (zoomIsToggling) {
			return;
		}
		zoomToggleButton.transform.DOPunchScale (Vector3.one * 0.2f, 0.2f);
		if (zoomContainer) {
			if (zoomContainer.gameObject.activeSelf) {
				zoomContainer.DOSizeDelta (new Vector2 (40f,0f), 0.3f).SetEase (Ease.InBack).OnStart(() => zoomIsToggling = true).OnComplete(() => {
					zoomIsToggling = false;
					zoomContainer.gameObject.SetActive(false);
				});
			} else {
				zoomContainer.sizeDelta = new Vector2 (40f,0f);
				zoomContainer.gameObject.SetActive (true);
				zoomContainer.DOSizeDelta (new Vector2 (40f,250f), 0.3f).SetEase (Ease.OutBack).OnStart(() => zoomIsToggling = true).OnComplete(() => zoomIsToggling = false);
			}
		}
	}

	/// <summary>
	/// Runs as a coroutine and waits for the end of the first frame. The animators are only fetched
	/// then, and deathUI is only subscribed to OnDie then, so UI calls that need the animators will
	/// find them null before this point.
	/// </summary>
	IEnumerator Start() {
		yield return new WaitForEndOfFrame ();
		animatorInGame = InGame.GetComponent<Animator> ();
		animatorCasqueUI = casqueUI.GetComponent<Animator> ();
		animatorDeathPanel = deathPanel.GetComponent<Animator> ();
		animatorPausePanel = pausePanel.GetComponent<Animator> ();
		animatorEndPanel = EndPanel.GetComponent<Animator> ();
		labelLevelName.text = SceneManager.GetActiveScene ().name;
		initGui ();//Start to init Display
		// Called with an empty identifier only to refresh the lives icon from the saved current
		// character; the argument is ignored.
		OnCharacterChange (string.Empty);
		if (StatsManager.instance != null) {
			StatsManager.instance.goodGame = false;
		}

		Manager.MasterGame.OnDie += deathUI;
	}

	/// <summary>
	/// Auto-hide for the zoom slider: while it is open and not animating, the timer counts down and
	/// ToggleZoom closes it at zero. While it is closed the timer stays full, so every opening
	/// starts with zoomActiveTime, 3 s by default.
	/// </summary>
	void Update() {
		if (!zoomIsToggling) {
			if (zoomContainer.gameObject.activeSelf) {
				if (zoomTimer > 0f) {
					zoomTimer -= Time.deltaTime;
				} else {
					ToggleZoom ();
				}
			} else {
				zoomTimer = zoomActiveTime;
			}
		}
	}

	void OnCharacterChange(string identifier) {
		iconLives.sprite = StoreManager.instance.GetCharacter (GameData.instance.gameSave.currentCharacter).icon;
	}

	/// <summary>
	/// Runs on the friends-update event and after the end-level statistic upload. It only asks for
	/// a leaderboard when a level is loaded and the ranking component exists, and points it at the
	/// current scene's statistic first.
	/// </summary>
	void RefreshLeaderBoard() {
		if (GameData.instance.currentLevel != null && ES_Classement != null && ES_Classement.GetComponent<Ranking> () != null) {
			ES_Classement.GetComponent<Ranking>().levelName = GameData.instance.currentLevel.sceneName;
			ES_Classement.GetComponent<Ranking> ().GetLeaderboard ();
		}
	}

	/// <summary>
	/// Hides the premium offers as the death panel plays its checkpoint transition, and replays the
	/// in-game HUD state straight away instead of waiting on a trigger.
	/// </summary>
	public void RespawnFromCheckPoint() {

		if (animatorDeathPanel) {
			animatorDeathPanel.SetTrigger ("deathToCheckPoint");
		}
		if (premiumPanel) {
			premiumPanel.SetActive (false);
		}
		if (checkpointPremiumButton) {
			checkpointPremiumButton.SetActive (false);
		}
		if (animatorInGame) {
			animatorInGame.Play("inGame");
		}
	}

	/// <summary>
	/// Resets the HUD counters to zero against the level totals and applies the current
	/// touch-control options.
	/// </summary>
	public void initGui() {
		displayCoins (0);//Start at 0 all the time
		displayGems (0);//Start at 0 all the time
		displayTime (0);//Start at 0 all the time
		UpdateEnemiesKilled ();
		pauseLevelText.text = "Level " + SceneManager.GetActiveScene ().name;
		UpdateTouchControls ();
	}

	/// <summary>
	/// The analog and digital joysticks are exclusive, picked by joyType; the whole container is
	/// hidden when touch controls are off, whatever the joystick type.
	/// </summary>
	void UpdateTouchControls() {
		touchControlsContainer.SetActive (GameData.instance.options.displayTouchControls);
		analogJoy.SetActive (GameData.instance.options.joyType == JoyType.analog);
		digitalJoy.SetActive (GameData.instance.options.joyType == JoyType.digital);
	}

	/// <summary>
	/// Shows "collected / total" against the master game's coin total, for example "37 / 120".
	/// </summary>
	public void displayCoins(int coins) {
		if (labelCoins == null) {
			return;
		}
		labelCoins.text = coins + " / " + Manager.MasterGame.coinTotal;
	}

	public void displayGems(int gems) {
		if (labelGems) {
			labelGems.text = gems.ToString () + " / " + Manager.MasterGame.gemsTotal;
		}
	}

	/// <summary>
	/// Lights a big-coin slot only when the matching tempLevel flag is already set, so call it
	/// after the pickup is recorded; indexes other than 0, 1 and 2 change nothing.
	/// </summary>
	public void updateBigCoin(int index) {
		if (index == 0 && GameData.instance.tempLevel.bigPiece1) {
			bigCoin1.sprite = bigCoinSpriteOn;
		} else if (index == 1 && GameData.instance.tempLevel.bigPiece2) {
			bigCoin2.sprite = bigCoinSpriteOn;
		} else if (index == 2 && GameData.instance.tempLevel.bigPiece3) {
			bigCoin3.sprite = bigCoinSpriteOn;
		}
	}

	public void UpdateEnemiesKilled() {
		if (enemiesKilled) {
			enemiesKilled.text = GameData.instance.tempLevel.ennemiesKilled.ToString () + " / " + enemy.ennemyCount;
		}
	}

	/// <summary>
	/// Does nothing when the label or GameData is missing, so it can be called before the level
	/// data exists.
	/// </summary>
	public void displayTime( float currentTime) {
		if (labelChrono == null || GameData.instance == null) {
			return;
		}
		labelChrono.text = Helpers.TimeString (currentTime, false);
	}

	/// <summary>
	/// Pauses the cog's idle tween, shakes it for 0.8 s and then resumes it. Earlier "HealthAlpha"
	/// fades are killed first so only one fade runs. At 1 the health1 overlay fades in over 1 s; at
	/// 0 the health0 overlay fades in and the looping heartbeat starts after that second; 2 changes
	/// only the shake.
	/// </summary>
	public void Hurt(int health) {
		currentHealth = health;
		centerCogWheel.GetComponent<DOTweenAnimation>().DOPause();
		DOTween.Kill ("HealthAlpha");
		centerCogWheel.transform.DOShakeRotation (0.8f, new Vector3 (0f, 0f, 15f), 10, 90, true).OnComplete(()=> {
			centerCogWheel.GetComponent<DOTweenAnimation>().DOPlay();
		});
		switch(health) {
		case 2:
			//nothing
			break;

		case 1:
			DOTween.To (() => 0, x => UpdateAlpha (x), 1, 1f).SetEase (Ease.InOutSine).SetId ("HealthAlpha");
			break;

		case 0:
			DOTween.To (() => 0, x => UpdateAlpha (x), 1, 1f).SetEase (Ease.InOutSine).SetId ("HealthAlpha");
			Invoke ("HealthHeartBeat", 1);
			break;
		}
	}

	public void UpdateHealth(int health) {
		// Health is clamped to 0..healthSprites.Length before comparing. Only a drop below
		// currentHealth counts as a hit and restarts the idle tween after the shake; otherwise the
		// idle tween stays paused.
		health = Mathf.Clamp (health, 0, healthSprites.Length);
		bool wasHit = currentHealth > health;//true if the robot was hit
		centerCogWheel.GetComponent<DOTweenAnimation>().DOPause();
		if (wasHit) {
			centerCogWheel.transform.DOShakeRotation (0.8f, new Vector3 (0f, 0f, 15f), 10, 90, true).OnComplete(()=> {
				centerCogWheel.GetComponent<DOTweenAnimation>().DOPlay();
			});
		}
	}

	/// <summary>
	/// A zero duration sets the alpha at once; otherwise the fade is tagged "HealthAlpha" so the
	/// next Hurt call can cancel it.
	/// </summary>
	public void UpdateImageAlpha(Image img, float alpha, float duration) {
		if (duration == 0f) {
			Color col = img.color;
			col.a = alpha;
			img.color = col;
		} else {
			DOTween.To (() => img.color.a, x => {
				Color col = img.color;
				col.a = x;
				img.color = col;
			}, alpha, duration).SetEase(Ease.InOutSine).SetId("HealthAlpha");
		}
	}

	/// <summary>
	/// Clears both damage overlays and stops the looping heartbeat by killing its tween ids.
	/// </summary>
	public void Respawn()
	{
		ResetHealth ();
		DOTween.Kill("heartBeat1");
		DOTween.Kill("heartBeat2");
	}

	void ResetHealth()
	{
		health0.color = new Color(1, 1, 1, 0);
		health1.color = new Color(1, 1, 1, 0);
	}

	/// <summary>
	/// Queues the two punches of one beat on the cog, offset by heartBeatDelay. The big punch's
	/// completion calls this method again, so the beat repeats every second until Respawn kills
	/// both ids.
	/// </summary>
	void HealthHeartBeat()
	{
		centerCogWheel.transform.DOPunchScale(Vector3.one * smallBeatAmplitude, heartBeatDuration1).SetId("heartBeat1").SetDelay(heartBeatDelay);
		centerCogWheel.transform.DOPunchScale(Vector3.one * bigBeatAmplitude, heartBeatDuration2).SetId("heartBeat2").SetDelay(heartBeatDelay + heartBeatDuration1).OnComplete(() => {
			HealthHeartBeat ();
		});
	}

	/// <summary>
	/// Tween setter for the damage fade: at health 1 it writes to health1, at 0 or below to
	/// health0, and above 1 it ignores the value so a late tween cannot tint a healthy HUD.
	/// </summary>
	public void UpdateAlpha(float val)
	{
		if (currentHealth > 1) {
			return;
		}

		Image HealthLayer;
		if (currentHealth == 1) {
			HealthLayer = health1;
		} else {
			HealthLayer = health0;
		}
		var col = HealthLayer.color;
		col.a = val;
		HealthLayer.color = col;
	}

	/// <summary>
	/// The panel is only activated and time only frozen when tempLevel.bestTime is above 0; the
	/// animator "Pause" flag is set in every case. Unpausing does not restore Time.timeScale here.
	/// </summary>
	public void PauseMenu(bool isPaused){
		if (GameData.instance.tempLevel.bestTime > 0) {
			if (isPaused) {
				pausePanel.SetActive(true);
				Time.timeScale = 0;
			}
		}
		animatorPausePanel.SetBool ("Pause", isPaused);
	}

	/// <summary>
	/// Chooses which death options to show. With a checkpoint, the respawn panel shows, plus the
	/// premium checkpoint button for non-premium players. Without one, the no-checkpoint panel
	/// shows only for non-premium players.
	/// </summary>
	public void deathUI () {
		if (respawnPanel) {
			respawnPanel.SetActive (Manager.MasterGame.lastCheckPoint != null);
		}
		if (noCheckPointPanel) {
			noCheckPointPanel.SetActive (Manager.MasterGame.lastCheckPoint == null && !GameData.instance.isPremium);
		}
		if (checkpointPremiumButton) {
			checkpointPremiumButton.SetActive (Manager.MasterGame.lastCheckPoint != null && !GameData.instance.isPremium);
		}
		deathPanel.SetActive (true);
		animatorInGame.SetTrigger ("HideInGameUI");
	}

	public void CasqueRestart(){
		casqueUI.SetActive (true);
		animatorCasqueUI.SetTrigger ("EndToRestart");
	}

	/// <summary>
	/// Goes through the ad first when StatsManager allows one; DoactionAfterAd later calls this
	/// method again, and the scene request only happens once CanShowAd reports false on that pass.
	/// The loading-screen statics tell LoadingAsync which scene and screen to open.
	/// </summary>
	public void GoodToMap(){
		if (StatsManager.instance && StatsManager.instance.CanShowAd) {
			actionAfterAd = "GoodToMap";
			ShowAds ("prelevel");
		} else {
			Time.timeScale = GameData.instance.GetTimeScale;
			LoadingAsync.LaunchScreen = true;
			LoadingAsync.sceneString = "Maximonde";
			LoadingAsync.activeScreen = 4;
		}
	}

	/// <summary>
	/// Same ad-then-replay flow as GoodToMap, but opens the map on another screen index and reports
	/// a level-quit analytics event for the current scene.
	/// </summary>
	public void BackToMap(){
		if (StatsManager.instance && StatsManager.instance.CanShowAd) {
			actionAfterAd = "BackToMap";
			ShowAds("prelevel");
		} else {
			Time.timeScale = GameData.instance.GetTimeScale;
			LoadingAsync.LaunchScreen = true;
			LoadingAsync.sceneString = "Maximonde";
			LoadingAsync.activeScreen = 1;
			UnityEngine.Analytics.AnalyticsEvent.LevelQuit (GameData.instance.currentLevel.sceneName);
		}
	}

	/// <summary>
	/// Restores the game's time scale before reloading, since pausing or dying may have left it at
	/// 0.
	/// </summary>
	public void RestartLevel(){
		if (StatsManager.instance && StatsManager.instance.CanShowAd) {
			actionAfterAd = "RestartLevel";
			ShowAds ("prelevel");
		} else {
			Time.timeScale = GameData.instance.GetTimeScale;
			SceneManager.LoadScene (SceneManager.GetActiveScene ().name);
		}
	}

	/// <summary>
	/// Marks the premium panel as suggested, when it has a PremiumPanel component, before showing
	/// it.
	/// </summary>
	void ShowPremium() {
		if (premiumPanel.GetComponent<PremiumPanel> () != null) {
			premiumPanel.GetComponent<PremiumPanel> ().suggested = true;
		}
		premiumPanel.SetActive (true);
	}

	/// <summary>
	/// "endLevelIncentive" needs a verified connection and opens the offline panel otherwise; if
	/// the ad is not ready it simply logs and nothing is replayed. "prelevel" falls back to
	/// DoactionAfterAd when no ad is ready, so navigation still happens. Any other id runs the
	/// pending action straight away.
	/// </summary>
	public void ShowAds (string placementId)
	{
		Debug.Log ("Show Ad : " + placementId);
		if (placementId == "endLevelIncentive") {//Ad to double gems
			if(InternetReachabilityVerifier.Instance.status != InternetReachabilityVerifier.Status.NetVerified) {
				offlinePanel.SetActive (true);
				return;
			}
			if (UnityEngine.Advertisements.Advertisement.IsReady ("endLevelIncentive")) {
				var showOptions = new UnityEngine.Advertisements.ShowOptions { resultCallback = SuccessWatchingEndLevelIncentive };
				UnityEngine.Advertisements.Advertisement.Show ("endLevelIncentive", showOptions);
				UnityEngine.Analytics.AnalyticsEvent.AdStart (true, UnityEngine.Analytics.AdvertisingNetwork.UnityAds, "endLevelIncentive");
			} else {
				Debug.Log ("Ad not ready !");
			}
		} else if (placementId == "prelevel") {
			if (UnityEngine.Advertisements.Advertisement.IsReady ("prelevel")) {
				Debug.Log ("Start Ad!");
				var showOptions = new UnityEngine.Advertisements.ShowOptions { resultCallback = SuccessWatchingAd };
				UnityEngine.Advertisements.Advertisement.Show ("prelevel", showOptions);
				UnityEngine.Analytics.AnalyticsEvent.AdStart (true, UnityEngine.Analytics.AdvertisingNetwork.UnityAds, "prelevel");
			} else {
				Debug.Log ("Ad not ready !");
				DoactionAfterAd ();
			}
		} else {
			DoactionAfterAd ();
		}
	}

	/// <summary>
	/// Any result, finished, skipped or failed, continues the pending navigation.
	/// </summary>
	public void SuccessWatchingAd(UnityEngine.Advertisements.ShowResult result)
	{
		DoactionAfterAd ();
	}

	/// <summary>
	/// Only a finished ad doubles the gems; skipped and failed ones just continue with the pending
	/// action, which is empty unless a navigation request set it.
	/// </summary>
	public void SuccessWatchingEndLevelIncentive(UnityEngine.Advertisements.ShowResult result)
	{
		UnityEngine.Analytics.AnalyticsEvent.AdComplete (true, UnityEngine.Analytics.AdvertisingNetwork.UnityAds, "EndLevel");
		switch (result) {
		case UnityEngine.Advertisements.ShowResult.Finished:
			DoubleGems ();
			break;
		case UnityEngine.Advertisements.ShowResult.Failed:
			break;
		case UnityEngine.Advertisements.ShowResult.Skipped:
			break;
		}
		DoactionAfterAd ();
	}

	/// <summary>
	/// The ad timer is reset before replaying, so the re-entered navigation method can find no ad
	/// due and take its direct path.
	/// </summary>
	public void DoactionAfterAd() {
		if (StatsManager.instance != null) {
			StatsManager.instance.ResetAdTimer ();
		}
		switch (actionAfterAd) {
		case "RestartLevel":
			RestartLevel ();
			break;
		case "BackToMap":
			BackToMap ();
			break;
		case "GoodToMap":
			GoodToMap ();
			break;
		default:
			break;
		}
	}

	/// <summary>
	/// Must be started as a coroutine. The yields spread the reward calculation, saving and network
	/// calls over several frames, and the panel is activated one frame before its trigger is set.
	/// </summary>
	public IEnumerator EndLevel () {
		EndPanel.gameObject.SetActive (true);
		yield return null;
		animatorEndPanel.SetTrigger ("EndLevel");
		animatorInGame.SetTrigger ("HideInGameUI");

		UnityEngine.Analytics.AnalyticsEvent.AdOffer (true, UnityEngine.Analytics.AdvertisingNetwork.UnityAds, "EndLevel");

		animRubysTotal = 0;
		rubysToAdd = 0;

		GameData.instance.tempLevel.finished = true;

		// Resets the result labels to their starting values and sets the saved-best icons before
		// the per-run rewards are worked out.
		ES_StageName.text = "Level " + GameData.instance.currentLevel.worldNb.ToString () + "-" + GameData.instance.currentLevel.levelNumber.ToString ();
		ES_CoinCount.text = "0 / 120";
		ES_GoldenNanoCount.text = "0 / " + enemy.ennemyCount;
		ES_Rubys.text = "0";

		if (GameData.instance.currentLevelData.GoldenCoin) {
			ES_Coin.sprite = ES_Bgold_Coin_Sprite;
		}

		if (GameData.instance.currentLevelData.gold) {
			ES_YourMedal.sprite = ES_BGold_YourMedal;
		} else if (GameData.instance.currentLevelData.silver) {
			ES_YourMedal.sprite = ES_BSilver_YourMedal;
		} else if (GameData.instance.currentLevelData.bronze) {
			ES_YourMedal.sprite = ES_BBronze_YourMedal;
		}

		if (GameData.instance.currentLevelData.GoldenNano) {
			ES_GoldenNano.sprite = ES_Bgold_GoldenNano_Sprite;
		}

		if (GameData.instance.currentLevelData.GoldenStage) {
			ES_StageName.color = ColorGoldenStage;
			ES_Perfect.gameObject.SetActive(true);
		}

		int totBigCoin = 0;

		// For each big coin the saved flag lights the icon, and the run flag counts it; gems are
		// only awarded when the save did not have it yet.
		if (GameData.instance.currentLevelData.bigPiece1) {
			ES_BigCoin_1.sprite = bigCoinSpriteOn;
		}

		if (GameData.instance.tempLevel.bigPiece1){
			if (!GameData.instance.currentLevelData.bigPiece1){
				rubysToAdd += BCGems;
				giveGemsBC1 = true;
			}
			totBigCoin += 1;
		}

		if (GameData.instance.currentLevelData.bigPiece2) {
			ES_BigCoin_2.sprite = bigCoinSpriteOn;
		}

		if (GameData.instance.tempLevel.bigPiece2){
			if (!GameData.instance.currentLevelData.bigPiece2){
				rubysToAdd += BCGems;
				giveGemsBC2 = true;
			}
			totBigCoin += 1;
		}

		if (GameData.instance.currentLevelData.bigPiece3) {
			ES_BigCoin_3.sprite = bigCoinSpriteOn;
		}

		if (GameData.instance.tempLevel.bigPiece3){
			if (!GameData.instance.currentLevelData.bigPiece3){
				rubysToAdd += BCGems;
				giveGemsBC3 = true;
			}
			totBigCoin += 1;
		}
		yield return null;
		ES_YourTime.text = "--'--\"---";
		//medals time
		if (GameData.instance.tempLevel.bestTime != 0){
			if (GameData.instance.tempLevel.bestTime <= GameData.instance.currentLevel.goldTime){
				//give all medals (& tempMedalGems += MedalGems)
				GameData.instance.tempLevel.gold = true;
				GameData.instance.tempLevel.silver = true;
				GameData.instance.tempLevel.bronze = true;
				//Bronze
				tempMedalGems +=MedalGems;
				rubysToAdd += MedalGems;
				giveGemsBronze = true;
				//Silver
				rubysToAdd += MedalGems;
				tempMedalGems +=MedalGems;
				giveGemsSilver = true;
				//Gold
				tempMedalGems +=MedalGems;
				rubysToAdd += MedalGems;
				giveGemsGold = true;
			}else if (GameData.instance.tempLevel.bestTime <= GameData.instance.currentLevel.silverTime){
				//give silver & bronze medal (& tempMedalGems += MedalGems)
				GameData.instance.tempLevel.silver = true;
				GameData.instance.tempLevel.bronze = true;
				//Bronze
				tempMedalGems += MedalGems;
				rubysToAdd += MedalGems;
				giveGemsBronze = true;
				//Silver
				tempMedalGems += MedalGems;
				rubysToAdd += MedalGems;
				giveGemsSilver = true;
			}else if (GameData.instance.tempLevel.bestTime <= GameData.instance.currentLevel.bronzeTime){
				//give bronze medal (& tempMedalGems += MedalGems)
				GameData.instance.tempLevel.bronze = true;
				tempMedalGems += MedalGems;
				rubysToAdd += MedalGems;
				giveGemsBronze = true;
			}
		}

		yield return null;
		ES_GoldTime.text = Helpers.TimeString (GameData.instance.currentLevel.goldTime, false);
		ES_SilverTime.text = Helpers.TimeString (GameData.instance.currentLevel.silverTime, false);
		ES_BronzeTime.text = Helpers.TimeString (GameData.instance.currentLevel.bronzeTime, false);

		//update coins & gems
		int Star_TotalKill  = GameData.instance.tempLevel.ennemiesKilled;
		// Star score inputs: this run's kills and coins against the level's enemy count and coin
		// total.
		int Star_TotalEnnemy = enemy.ennemyCount;
		int Star_TotalCollectedCoins = GameData.instance.tempLevel.collectedCoins;
		int Star_TotalCoins = Manager.MasterGame.coinTotal;

		// Killing every counted enemy sets the GoldenNano flag; the gems are paid only the first
		// time.
		if (Star_TotalKill >= Star_TotalEnnemy){
			GameData.instance.tempLevel.GoldenNano = true;
			if (!GameData.instance.currentLevelData.GoldenNano) {
				rubysToAdd += GoldenNanoGems;
				giveGemsGoldenNano = true;
			}
		}

		yield return null;
		//Calcul des StarScore
		float BonusBigCoin = (totBigCoin * 2f) / 25f;
		// Kills are weighted as coins. With coinTotal 120, 10 enemies and ratio 5, totScore is
		// 170; collecting 100 coins and 8 kills gives 140 / 170 ≈ 0.82, then compared with Star_3,
		// Star_2 and Star_1 in that order. Star gems are cumulative, so three stars add 5 + 3 + 2
		// = 10 by default, paid on every finish.
		int totScore = Star_TotalCoins + (Star_TotalEnnemy * enemyToCoinRatio);
		StarScore = (float)(Star_TotalCollectedCoins + (Star_TotalKill * enemyToCoinRatio)) / totScore;
		if (StarScore >= Star_3){
			GameData.instance.tempLevel.starCount = 3;
			rubysToAdd += (Star3Gems + Star2Gems + Star1Gems);
		}else if (StarScore  >= Star_2){
			GameData.instance.tempLevel.starCount = 2;
			rubysToAdd += (Star2Gems + Star1Gems);
		}else if (StarScore  >= Star_1){
			GameData.instance.tempLevel.starCount = 1;
			rubysToAdd += (Star1Gems);
		}else{
			GameData.instance.tempLevel.starCount = 0;
		}
		yield return null;
		// Reaching 120 collected coins sets the golden coin flag; the gems are paid only the first
		// time.
		if (GameData.instance.tempLevel.collectedCoins >= 120){
			//give gold coin gems
			if (!GameData.instance.currentLevelData.GoldenCoin) {
				rubysToAdd += GoldenCoinGems;
				giveGemsGoldenCoin = true;
			}
			GameData.instance.tempLevel.GoldenCoin = true;
		}
		if (AchievementsAndLeaderboards.Instance) {
			AchievementsAndLeaderboards.Instance.SubmitGems (rubysToAdd);
		}

		#region golden stage
		// Each condition may come from this run or from the saved data, so a golden stage can be
		// completed across several plays; it needs all seven conditions.
		bool GS_Coin = GameData.instance.tempLevel.GoldenCoin || GameData.instance.currentLevelData.GoldenCoin;
		bool GS_Nano = GameData.instance.tempLevel.GoldenNano || GameData.instance.currentLevelData.GoldenNano;
		bool GS_Medal = GameData.instance.tempLevel.gold || GameData.instance.currentLevelData.gold;
		bool GS_BP1 = GameData.instance.tempLevel.bigPiece1 || GameData.instance.currentLevelData.bigPiece1;
		bool GS_BP2 = GameData.instance.tempLevel.bigPiece2 || GameData.instance.currentLevelData.bigPiece2;
		bool GS_BP3 = GameData.instance.tempLevel.bigPiece3 || GameData.instance.currentLevelData.bigPiece3;
		bool GS_Star = GameData.instance.tempLevel.starCount == 3 || GameData.instance.currentLevelData.starCount == 3;
		if (GS_Coin) { //Golden Coin
			if (GS_Nano) { //Golden Nano
				if (GS_Medal) { //Golden Medal (gold medal for the time)
					if (GS_BP1) { //Golden Big Piece 1
						if (GS_BP2) { //Golden Big Piece 2
							if (GS_BP3) { //Golden Big Piece 3
								if (GS_Star) { //Golden Star
									GameData.instance.tempLevel.GoldenStage = true;
								}
							}
						}
					}
				}
			}
		}
		#endregion golden stage

		// Unlocks the next level once, marks it as a first-time unlock and stores it as the map
		// node to reveal.
		if (GameData.instance.currentLevelData.nextLevel != string.Empty) {
			LevelSaveData nextLevel = GameData.instance.LoadLevel (GameData.instance.gameSave, GameData.instance.currentLevelData.nextLevel);
			if (!nextLevel.unlocked) {
				nextLevel.unlocked = true;
				nextLevel.firstTimeUnlock = true;
				GameData.instance.SaveLevel (nextLevel, GameData.instance.currentLevelData.nextLevel, false);
				GameData.instance.NodeToUnlock = nextLevel.levelName;
				yield return null;
			}
		}

		// Merges the saved data and this run into newLev and saves it; setNewTempLevel can later
		// copy it back into tempLevel.
		GameData.instance.newLev = GameData.instance.BestOfTwoLevels (GameData.instance.currentLevelData, GameData.instance.tempLevel);//create a newLevelSaveData
		GameData.instance.SaveLevel (GameData.instance.newLev, GameData.instance.currentLevel.sceneName, false);//then save the newLevelSaveData
		yield return null;
		if (StatsManager.instance != null) {
			if (GameData.instance.tempLevel.starCount >= 2 || GameData.instance.tempLevel.gold) {
				StatsManager.instance.goodGame = true;
			}
		}
		//PLAYFAB - Update leaderboards
		if (PlayFabClientAPI.IsClientLoggedIn ()) {
			// Only positive times are sent; when no time is sent, the leaderboard is still
			// refreshed.
			if (GameData.instance.tempLevel.bestTime > 0f && GameData.instance.currentLevel != null) {//prevent negatibe times
				// Packs the time in whole milliseconds times 100 plus the character number. A
				// 65.4321 s run with character 7 gives 65432 × 100 + 7 = 6543207, so the last two
				// digits carry the character while it stays below 100.
				StatisticUpdate time = new StatisticUpdate {//Translate times to int in ms
					StatisticName = GameData.instance.currentLevel.sceneName,
					Value = Mathf.FloorToInt(GameData.instance.tempLevel.bestTime * 1000f) * 100 + StoreManager.instance.GetCharacter(GameData.instance.gameSave.currentCharacter).characterNumber
				};
				UpdatePlayerStatisticsRequest timeRequest = new UpdatePlayerStatisticsRequest {
					Statistics = new List<StatisticUpdate> {
						time
					}
				};
				PlayFabClientAPI.UpdatePlayerStatistics (timeRequest, resp => {//Update the leaderboard
					RefreshLeaderBoard ();
				}, error => {
					RefreshLeaderBoard ();
				}, null, null);
			} else {
				RefreshLeaderBoard ();
			}
			yield return new WaitForSeconds (1f);
			// The coin credit and gem credit are sent one second apart. If a request fails, the
			// same amount is added through GameData.AddCurrency instead.
			AddUserVirtualCurrencyRequest cogsRequest = new AddUserVirtualCurrencyRequest {
				Amount = GameData.instance.tempLevel.collectedCoins,
				VirtualCurrency = "CO"
			};
			PlayFabClientAPI.AddUserVirtualCurrency (cogsRequest, cogsResp => {
			}, cogsError => {
				GameData.instance.AddCurrency (Currency.Cogs, GameData.instance.tempLevel.collectedCoins);
			}, null, null);
			yield return new WaitForSeconds (1f);
			// Gems credited are the level rewards plus the gems picked up during play.
			AddUserVirtualCurrencyRequest gemsRequest = new AddUserVirtualCurrencyRequest {
				Amount = rubysToAdd + GameData.instance.tempLevel.collectedGems,
				VirtualCurrency = "GE"
			};
			PlayFabClientAPI.AddUserVirtualCurrency (gemsRequest, gemsResp => {
			}, gemsError => {
				GameData.instance.AddCurrency (Currency.Gems, rubysToAdd + GameData.instance.tempLevel.collectedGems);
			}, null, null);
		} else {
			// When not logged in, the amounts are queued in the save as cogsToAdd and gemsToAdd
			// rather than credited.
			GameData.instance.gameSave.cogsToAdd += GameData.instance.tempLevel.collectedCoins;
			GameData.instance.gameSave.gemsToAdd += rubysToAdd + GameData.instance.tempLevel.collectedGems;
		}
		yield return null;
		// Refreshes the player info and writes the local save after the credits are issued; the
		// PlayFab credits may still be in flight.
		PlayFabManager.instance.UpdateInfo ();
		UnityEngine.Analytics.AnalyticsEvent.AdOffer (true, UnityEngine.Analytics.AdvertisingNetwork.UnityAds, "EndLevel");
		yield return null;
		GameData.instance.SaveLocal ();
		yield return null;
	}


	public void LaunchEndStageAnims(){
		StartCoroutine (EndStageRoutine ());
	}

	/// <summary>
	/// Plays each reward in a fixed order, each coroutine finishing before the next. It reads the
	/// flags and counts EndLevel set, so EndLevel must have finished first. The golden-stage
	/// flourish only plays the first time the stage becomes golden.
	/// </summary>
	IEnumerator EndStageRoutine() {
		yield return StartCoroutine(ESBigCoin ());
		yield return StartCoroutine(AnimateCoins ());
		yield return StartCoroutine(Anim_Time_Medal ());
		yield return StartCoroutine(CheckForNewMedal ());
		yield return StartCoroutine(AnimGoldenNano ());
		yield return StartCoroutine(StarAnim ());
		if (GameData.instance.tempLevel.GoldenStage && !GameData.instance.currentLevelData.GoldenStage) {
			yield return StartCoroutine(AnimGoldenStage ());
		}
	}

	/// <summary>
	/// Only big coins newly earned in this run animate, each with a 0.5 s pause before its gems are
	/// counted.
	/// </summary>
	IEnumerator ESBigCoin(){
		if (giveGemsBC1) {
			ES_BigCoin_Active_1.gameObject.SetActive(true);
			ES_BigCoin_Active_1.GetComponent<DOTweenAnimation> ().DOPlayById ("BigCoin_Active");
			yield return new WaitForSeconds(0.5f);
			yield return StartCoroutine (UpdateRubys (BCGems, ES_BigCoin_Active_1.GetComponent<RectTransform>()));
		}
		if (giveGemsBC2) {
			ES_BigCoin_Active_2.gameObject.SetActive(true);
			ES_BigCoin_Active_2.GetComponent<DOTweenAnimation> ().DOPlayById ("BigCoin_Active");
			yield return new WaitForSeconds(0.5f);
			yield return StartCoroutine (UpdateRubys (BCGems, ES_BigCoin_Active_2.GetComponent<RectTransform>()));
		}
		if (giveGemsBC3) {
			ES_BigCoin_Active_3.gameObject.SetActive(true);
			ES_BigCoin_Active_3.GetComponent<DOTweenAnimation> ().DOPlayById ("BigCoin_Active");
			yield return new WaitForSeconds(0.5f);
			yield return StartCoroutine (UpdateRubys (BCGems, ES_BigCoin_Active_3.GetComponent<RectTransform>()));
		}
	}

	/// <summary>
	/// Stars animate for every star earned in this run, whether or not the save already had them,
	/// matching the gems EndLevel paid.
	/// </summary>
	IEnumerator StarAnim(){
		if (GameData.instance.tempLevel.starCount >= 1) {
			ES_Star_1.gameObject.SetActive(true);
			ES_Star_1.GetComponent<DOTweenAnimation> ().DOPlayById ("Star_Active");
			yield return StartCoroutine (UpdateRubys (Star1Gems, ES_Star_1.GetComponent<RectTransform>()));
		}
		if (GameData.instance.tempLevel.starCount >= 2) {
			ES_Star_2.gameObject.SetActive(true);
			ES_Star_2.GetComponent<DOTweenAnimation> ().DOPlayById ("Star_Active");
			yield return StartCoroutine (UpdateRubys (Star2Gems, ES_Star_2.GetComponent<RectTransform>()));
		}
		if (GameData.instance.tempLevel.starCount >= 3) {
			ES_Star_3.gameObject.SetActive(true);
			ES_Star_3.GetComponent<DOTweenAnimation> ().DOPlayById ("Star_Active");
			yield return StartCoroutine (UpdateRubys (Star3Gems, ES_Star_3.GetComponent<RectTransform>()));
		}
	}

	/// <summary>
	/// At or above 100 coins the counter runs 0 to 100 in 1 s and then to the final count in 0.75
	/// s. Below 100 it runs in a single 1 s tween. The golden coin reward only appears in the first
	/// branch and only when it was newly earned.
	/// </summary>
	IEnumerator AnimateCoins() {
		int start = 0;
		if (GameData.instance.tempLevel.collectedCoins >= Manager.MasterGame.coinTotal) {
			yield return DOTween.To (() => start, x => {
				ES_CoinCount.text = x.ToString () + " / " + Manager.MasterGame.coinTotal;
			}, 100, 1f).SetEase(Ease.OutSine).WaitForCompletion ();
			yield return DOTween.To (() => 100, x => {
				ES_CoinCount.text = x.ToString () + " / " + Manager.MasterGame.coinTotal;
			}, GameData.instance.tempLevel.collectedCoins, 0.75f).SetEase(Ease.OutSine).WaitForCompletion ();
			if (giveGemsGoldenCoin) {
				yield return StartCoroutine (UpdateRubys (GoldenCoinGems, ES_CoinCount.GetComponent<RectTransform> ()));
				ES_Coin_Active.gameObject.SetActive (true);
				ES_Coin_Active.GetComponent<DOTweenAnimation> ().DOPlayById ("Coin_active");
			}
		}else if (GameData.instance.tempLevel.collectedCoins >= 100){
			yield return DOTween.To (() => start, x => {
				ES_CoinCount.text = x.ToString () + " / " + Manager.MasterGame.coinTotal;
			}, 100, 1f).SetEase(Ease.OutSine).WaitForCompletion ();
			yield return DOTween.To (() => 100, x => {
				ES_CoinCount.text = x.ToString () + " / " + Manager.MasterGame.coinTotal;
			}, GameData.instance.tempLevel.collectedCoins, 0.75f).SetEase(Ease.OutSine).WaitForCompletion ();
		} else {
			yield return DOTween.To (() => start, x => {
				ES_CoinCount.text = x.ToString () + " / " + Manager.MasterGame.coinTotal;
			}, GameData.instance.tempLevel.collectedCoins, 1f).SetEase(Ease.OutSine).WaitForCompletion ();
		}
	}

	IEnumerator Anim_Time_Medal() {
		// Cuts the time down to whole milliseconds so the counter ends on the value used for the
		// leaderboard, for example 65.4329 becomes 65.432. The tick sound loops during the tween
		// and stops when it completes.
		float timeToDisplay = Mathf.Floor (GameData.instance.tempLevel.bestTime * 1000) / 1000;
		yield return DOTween.To (() => 0f, x => {
			ES_YourTime.text = Helpers.TimeString (x, true);
		}, timeToDisplay, 1.5f).SetEase (Ease.OutSine).OnStart (() => {
			if (timeUpdateSound) {
				timeUpdateSound.loop = true;
				timeUpdateSound.Play ();
			}
		}).OnComplete (() => {
			if (timeUpdateSound) {
				timeUpdateSound.Stop ();
			}
		}).WaitForCompletion ();
	}

	/// <summary>
	/// Shows only the best new medal, but adds tempMedalGems, which already holds the gems for
	/// every medal earned in the cascade.
	/// </summary>
	IEnumerator CheckForNewMedal() {
		if (giveGemsGold) {
			ES_YourMedal_or.gameObject.SetActive(true);
			ES_YourMedal_or.GetComponent<DOTweenAnimation> ().DOPlayById ("ES_Medal_or");
			yield return StartCoroutine (UpdateRubys (tempMedalGems, ES_YourTime.GetComponent<RectTransform> ()));
		} else if (giveGemsSilver) {
			ES_YourMedal_argent.gameObject.SetActive(true);
			ES_YourMedal_argent.GetComponent<DOTweenAnimation> ().DOPlayById ("ES_Medal_argent");
			yield return StartCoroutine (UpdateRubys (tempMedalGems, ES_YourTime.GetComponent<RectTransform>()));
		} else if (giveGemsBronze) {
			ES_YourMedal_bronze.gameObject.SetActive(true);
			ES_YourMedal_bronze.GetComponent<DOTweenAnimation> ().DOPlayById ("ES_Medal_bronze");
			yield return StartCoroutine (UpdateRubys (tempMedalGems, ES_YourTime.GetComponent<RectTransform>()));
		}
		yield return null;
	}

	/// <summary>
	/// Counts kills up from 0 over 1 s, then shows the golden-nano reward if it was newly earned.
	/// </summary>
	IEnumerator AnimGoldenNano() {
		yield return DOTween.To (() => 0, x => {
			ES_GoldenNanoCount.text = x.ToString () + " / " + enemy.ennemyCount;
		}, GameData.instance.tempLevel.ennemiesKilled, 1f).SetEase (Ease.OutSine).WaitForCompletion ();

		if (giveGemsGoldenNano) {
			ES_GoldenNano_Active.gameObject.SetActive (true);
			ES_GoldenNano_Active.GetComponent<DOTweenAnimation> ().DOPlayById ("GoldenNano_active");
			yield return new WaitForSeconds (0.5f);
			yield return StartCoroutine (UpdateRubys (GoldenNanoGems, ES_GoldenNanoCount.GetComponent<RectTransform>()));
		}
		yield return null;
	}

	/// <summary>
	/// Tints and punches the stage name, then fades the "perfect" label in from transparent.
	/// </summary>
	IEnumerator AnimGoldenStage() {
		ES_StageName.DOColor (ColorGoldenStage, 0.4f).SetEase(Ease.InOutExpo);
		yield return ES_StageName.transform.DOPunchScale (Vector3.one * 1.1f, 0.5f, 1, 1).WaitForCompletion ();
		ES_Perfect.gameObject.SetActive (true);
		ES_Perfect.DOFade (0, 0.4f).From().SetEase(Ease.InOutCubic);
	}

	/// <summary>
	/// Shows "+ n", restarts the floating text and waits 0.25 s so rewards added in a row do not
	/// overlap.
	/// </summary>
	IEnumerator UpdateRubys(int nbRubys, RectTransform rect) {
		ES_Rubys_Plus.text = "+ " + nbRubys;
		ES_Rubys_Plus.GetComponent<DOTweenAnimation> ().DORestartAllById ("StartRuby");
		PunchRubys (nbRubys);

		yield return new WaitForSeconds (0.25f);
	}

	/// <summary>
	/// Adds to the running total shown on screen, not to any stored balance, and restarts the icon
	/// and label punch tweens.
	/// </summary>
	void PunchRubys(int rubs) {
		ES_RubysIcon.GetComponent<DOTweenAnimation> ().DORestartById ("add_ruby");
		ES_Rubys.GetComponent<DOTweenAnimation> ().DORestartById ("add_ruby");
		animRubysTotal += rubs;
		ES_Rubys.text = animRubysTotal.ToString ();
		if (gemUpdateSound) {
			gemUpdateSound.Play ();
		}
	}

	/// <summary>
	/// Copies the merged result saved by EndLevel back into tempLevel.
	/// </summary>
	public void setNewTempLevel() {
		GameData.instance.tempLevel = GameData.instance.newLev;
	}


	public void DoubleGemsWithAd () {
	}

	/// <summary>
	/// Fills the localized share text by replacing the {[LevelName]} and {[LevelTime]}
	/// placeholders, with the time cut to milliseconds as on the results screen, and posts it
	/// through the Facebook SDK with OnFeed as callback.
	/// </summary>
	public void FeedShareScore()
	{
		string longDesc = ScriptLocalization.ShareScore_Subtitle;
		string desc = ScriptLocalization.ShareScore_Desc;
		desc = desc.Replace("{[LevelName]}", GameData.instance.currentLevel.worldNb.ToString () + "-" + GameData.instance.currentLevel.levelNumber.ToString ());
		desc = desc.Replace("{[LevelTime]}", Helpers.TimeString(Mathf.Floor (GameData.instance.tempLevel.bestTime * 1000) / 1000, true));
		FB.FeedShare (toId: "", link: new Uri("https://fb.me/APP_LINK_ID"), linkName: "Maxim the Robot - Level " + GameData.instance.currentLevel.worldNb.ToString () + " - " + GameData.instance.currentLevel.levelNumber.ToString (), linkCaption: longDesc, linkDescription: desc + " !", picture: new Uri("http://www.game.example/IMG/icon_run.png"), mediaSource: "", callback: OnFeed);
	}

	/// <summary>
	/// A cancelled or failed share gives nothing. Otherwise rubysToAdd is credited a second time,
	/// locally if the request fails, and the on-screen total counts from that value to double it
	/// after 1.5 s, so 12 becomes 24. The share button is then hidden.
	/// </summary>
	private void OnFeed(IShareResult result)
	{
		if (result.Cancelled || result.Error != null)
		{
			return ;
		}
		AddUserVirtualCurrencyRequest gemsRequest = new AddUserVirtualCurrencyRequest {
			Amount = rubysToAdd,
			VirtualCurrency = "GE"
		};
		PlayFabClientAPI.AddUserVirtualCurrency (gemsRequest, gemsResp => {
			PlayFabManager.instance.UpdateInfo();
		}, gemsError => {
			GameData.instance.AddCurrency (Currency.Gems, rubysToAdd);
		}, null, null);
		var startRuby = rubysToAdd;
		var endRuby = startRuby * 2;
		if (AchievementsAndLeaderboards.Instance) {
			AchievementsAndLeaderboards.Instance.SubmitGems (startRuby);
		}
		DOTween.To (() => startRuby, x => {
			ES_Rubys.text = x.ToString ();
		}, endRuby, 1.5f).SetDelay(1.5f).OnStart(() => {
			if (gemX2Sound) {
				gemX2Sound.Play ();
			}
			if (gemUpdateSound) {
				gemUpdateSound.Play ();
			}
			ES_Rubys_x2.gameObject.SetActive(true);
		});
		if (ShareButton) {
			ShareButton.SetActive (false);
		}
	}

	/// <summary>
	/// Runs after a finished reward ad with the same effect as a successful share: rubysToAdd is
	/// credited again, the display counts to twice that amount, and the share button is hidden.
	/// </summary>
	private void DoubleGems() {
		var startRuby = rubysToAdd;
		var endRuby = startRuby * 2;
		AddUserVirtualCurrencyRequest gemsRequest = new AddUserVirtualCurrencyRequest {
			Amount = rubysToAdd,
			VirtualCurrency = "GE"
		};
		PlayFabClientAPI.AddUserVirtualCurrency (gemsRequest, gemsResp => {
			PlayFabManager.instance.UpdateInfo();
		}, gemsError => {
			GameData.instance.AddCurrency (Currency.Gems, rubysToAdd);
		}, null, null);
		if (AchievementsAndLeaderboards.Instance) {
			AchievementsAndLeaderboards.Instance.SubmitGems (startRuby);
		}
		DOTween.To (() => startRuby, x => {
			ES_Rubys.text = x.ToString ();
		}, endRuby, 1.5f).SetDelay(1.5f).OnStart(() => {
			if (gemX2Sound) {
				gemX2Sound.Play ();
			}
			if (gemUpdateSound) {
				gemUpdateSound.Play ();
			}
			ES_Rubys_x2.gameObject.SetActive(true);
		});
		if (ShareButton) {
			ShareButton.SetActive (false);
		}
	}

	public void ShowAchievements () {
		if (AchievementsAndLeaderboards.Instance) {
			AchievementsAndLeaderboards.Instance.ShowAchievements ();
		}
	}

	/// <summary>
	/// Opens the leaderboard for the current world and level number.
	/// </summary>
	public void LoadLevelGoogleLeaderBoard () {
		if (AchievementsAndLeaderboards.Instance) {
			AchievementsAndLeaderboards.Instance.LoadLevelLeaderBoard (GameData.instance.currentLevel.worldNb, GameData.instance.currentLevel.levelNumber);
		}
	}
}
