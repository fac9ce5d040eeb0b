/*
 * Runs one level. It finds or spawns the player, counts coins, gems and enemies at Start, runs the
 * chrono while playing, and records pickups, kills and time into GameData's tempLevel. A death
 * goes kill, then player.Die, then the Dying coroutine, then OnDie. RespawnToLastCheckPoint
 * cancels a pending Dying and puts the player back at the last checkpoint or at the start
 * position. endStage latches levelEnded, after which kills, pickups and checkpoints are ignored.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;

public class Manager : MonoBehaviour {
	public enum bigCoinSelect {
		bigCoin1,
		bigCoin2,
		bigCoin3
	}

	public static Manager MasterGame;

	public PlayerManager player;
	public GuiManager gameUi;
	public CheckPoint lastCheckPoint;
	public int coinTotal;
	public int gemsTotal;
	public bigCoinGui[] bigCoins = new bigCoinGui[3];

	public event Action OnDie;
	public event Action OnGameStart;
	public event Action OnRespawn;
	public event Action<CheckPoint> OnCheckPoint;

	private Vector3 startPosition;
	private float levelTime;
	private bool isPlaying;
	private bool levelEnded;
	private Coroutine dying;

	void Awake() {
		MasterGame = this;
		// Three slots are guaranteed because ajoutGrossePiece indexes them by bigCoinSelect, 0 to
		// 2.
		if (bigCoins == null || bigCoins.Length < 3) {
			bigCoins = new bigCoinGui[3];
		}
		if (player == null) {
			player = FindObjectOfType<PlayerManager>();
		}
		// Without a player in the scene, the character chosen in the store is spawned here.
		if (player == null && GameData.instance != null && StoreManager.instance != null && StoreManager.instance.characters.Count > 0) {
			GameObject prefab = StoreManager.instance.CurrentCharacter.prefab;
			if (prefab != null && prefab.GetComponent<PlayerManager>() != null) {
				player = Instantiate(prefab, transform.position, Quaternion.identity).GetComponent<PlayerManager>();
			}
		}
		// A static event: OnDestroy removes the handler so a destroyed manager stops receiving it.
		enemy.OnDest += OnEnemyDestroyed;
	}

	void Start() {
		if (gameUi == null) {
			gameUi = GuiManager.instance;
		}
		if (player != null) {
			// startPosition is the respawn point until a checkpoint is set.
			startPosition = player.transform.position;
		}
		coinTotal = FindObjectsOfType<PartCoin>().Length;
		gemsTotal = FindObjectsOfType<Gem>().Length;
		enemy.ennemyCount = FindObjectsOfType<enemy>().Length;
		if (GameData.instance != null) {
			string levelName = SceneManager.GetActiveScene().name;
			GameData.instance.SetCurrentLevel(GameData.instance.LoadLevel(GameData.instance.gameSave, levelName), GameData.instance.GetLevelByName(levelName));
		}
	}

	void OnDestroy() {
		enemy.OnDest -= OnEnemyDestroyed;
	}

	void Update() {
		// isPlaying turns true in EnablePlayer and false in kill and endStage, so the chrono
		// pauses while dying.
		if (!isPlaying) {
			return;
		}
		levelTime += Time.deltaTime;
		if (GameData.instance != null) {
			// bestTime is filled with the running level time on every frame.
			GameData.instance.tempLevel.bestTime = levelTime;
		}
		if (gameUi != null) {
			gameUi.displayTime(levelTime);
		}
	}

	/// <summary>
	/// Called by the HUD's intro animation, at level start and again after each respawn: control
	/// goes to the player and the chrono runs.
	/// </summary>
	public void EnablePlayer() {
		// Ignored after the level ends or while dead, so a late HUD animation cannot give control
		// back.
		if (levelEnded || player == null || player._states.isDead) {
			return;
		}
		player._states.canPlay = true;
		isPlaying = true;
		if (OnGameStart != null) {
			OnGameStart();
		}
	}

	/// <summary>
	/// explode bursts the player's body; the death screen (OnDie) follows after delay milliseconds.
	/// </summary>
	public void kill(bool explode, float delay) {
		if (levelEnded || player == null || player._states.isDead) {
			return;
		}
		isPlaying = false;
		player.Die(explode);
		// delay is in milliseconds: 300 waits 0.3 seconds.
		dying = StartCoroutine(Dying(delay / 1000f));
	}

	IEnumerator Dying(float wait) {
		yield return new WaitForSeconds(wait);
		// Cleared before OnDie, so a respawn started by a listener does not try to stop the
		// coroutine that is finishing.
		dying = null;
		if (OnDie != null) {
			OnDie();
		}
	}

	public void RespawnToLastCheckPoint() {
		if (player == null) {
			return;
		}
		if (dying != null) {
			StopCoroutine(dying);
			dying = null;
		}
		// The player's own z is kept, so a respawn never moves it in depth.
		Vector3 pos = lastCheckPoint != null ? lastCheckPoint.transform.position : startPosition;
		pos.z = player.transform.position.z;
		player.Respawn(pos);
		if (gameUi != null) {
			gameUi.Respawn();
		}
		if (OnRespawn != null) {
			OnRespawn();
		}
	}

	public void SetCheckPoint(CheckPoint checkPoint) {
		// Setting the same checkpoint again raises no event.
		if (checkPoint == lastCheckPoint || levelEnded || player == null || player._states.isDead) {
			return;
		}
		lastCheckPoint = checkPoint;
		if (OnCheckPoint != null) {
			OnCheckPoint(checkPoint);
		}
	}

	public void endStage() {
		if (levelEnded) {
			return;
		}
		levelEnded = true;
		isPlaying = false;
		if (dying != null) {
			StopCoroutine(dying);
			dying = null;
		}
		if (player != null) {
			player._states.canPlay = false;
		}
		if (GameData.instance != null) {
			GameData.instance.tempLevel.bestTime = levelTime;
		}
		if (gameUi != null) {
			StartCoroutine(gameUi.EndLevel());
		}
		if (AchievementsAndLeaderboards.Instance) {
			AchievementsAndLeaderboards.Instance.EndLevel();
		}
	}

	public void ajoutPiece(GameObject coin) {
		// An already deactivated coin is skipped, so a coin reached twice counts once.
		if (!coin.activeSelf || levelEnded || GameData.instance == null) {
			return;
		}
		GameData.instance.tempLevel.collectedCoins++;
		if (gameUi != null) {
			gameUi.displayCoins(GameData.instance.tempLevel.collectedCoins);
			if (gameUi.cogUpdateSound) {
				gameUi.cogUpdateSound.Play();
			}
		}
		PartCoin part = coin.GetComponent<PartCoin>();
		if (part != null && part.particle != null) {
			// A PartCoin with a particle removes itself through DestroyCoin; any other coin is
			// only deactivated.
			part.DestroyCoin();
		} else {
			coin.SetActive(false);
		}
	}

	public void ajoutGem(GameObject gem) {
		if (!gem.activeSelf || levelEnded || GameData.instance == null) {
			return;
		}
		GameData.instance.tempLevel.collectedGems++;
		if (gameUi != null) {
			gameUi.displayGems(GameData.instance.tempLevel.collectedGems);
			if (gameUi.gemUpdateSound) {
				gameUi.gemUpdateSound.Play();
			}
		}
		PartGem part = gem.GetComponent<PartGem>();
		if (part != null && part.particle != null) {
			part.DestroyGem();
		} else {
			gem.SetActive(false);
		}
	}

	public void ajoutGrossePiece(GameObject piece, bigCoinSelect select) {
		if (!piece.activeSelf || levelEnded || GameData.instance == null) {
			return;
		}
		// The enum order gives the slot: bigCoin2 is index 1.
		int index = (int)select;
		switch (select) {
		case bigCoinSelect.bigCoin1:
			GameData.instance.tempLevel.bigPiece1 = true;
			break;
		case bigCoinSelect.bigCoin2:
			GameData.instance.tempLevel.bigPiece2 = true;
			break;
		case bigCoinSelect.bigCoin3:
			GameData.instance.tempLevel.bigPiece3 = true;
			break;
		}
		piece.SetActive(false);
		if (gameUi != null) {
			gameUi.updateBigCoin(index);
		}
		if (bigCoins[index] != null) {
			bigCoins[index].enableCoin();
		}
	}

	/// <summary>
	/// Kills count only while the level runs and GameData exists.
	/// </summary>
	void OnEnemyDestroyed(GameObject ennemy) {
		if (levelEnded || GameData.instance == null) {
			return;
		}
		GameData.instance.tempLevel.ennemiesKilled++;
		if (gameUi != null) {
			gameUi.UpdateEnemiesKilled();
			if (gameUi.enemyUpdateSound) {
				gameUi.enemyUpdateSound.Play();
			}
		}
	}
}
