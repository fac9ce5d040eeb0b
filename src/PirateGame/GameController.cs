/*
 * Runs a generated pirate level. GenerateLevel and Restart start RebuildLevel, which copies the
 * current MiniGamesData level into the grid dungeon config, rebuilds the dungeon and lets the NPC
 * spawner populate it. It then refreshes the labels, clears enemies near the player and the goal,
 * and zeroes the chrono that Update advances. Pausing sets Time.timeScale to 0, while restarting
 * and leaving restore it from GameData. Other scripts reach the controller through the static
 * Instance set in Awake.
 */
using System.Collections;
using System.Collections.Generic;
using DungeonArchitect;
using DungeonArchitect.Builders.Grid;
using UnityEngine;
using UnityEngine.Analytics;
using UnityEngine.UI;

namespace PirateGame
{
	public class GameController : MonoBehaviour
	{
		static GameController instance;
		public Dungeon dungeon;
		public Text Level;
		public Text PauseLevel;
		public Text Argent;
		public Text Bronze;
		public Text Gold;
		public Text labelChrono;
		[Header ("Panel")]
		public GameObject deathPanel;
		public GameObject pausePanel;
		public GameObject InGame;
		public GameObject casqueUI;
		public GameObject EndPanel;
		public GameObject Compteur;
		
		[Header ("LevelSelection")]
		public GameObject levelSelectionPanels;
		public List<GameObject> levelPanels;
		public List<Button> levelPanelButtons;

		private Animator animatorInGame;
		private Animator animatorCasqueUI;
		private Animator animatorDeathPanel;
		private Animator animatorPausePanel;
		private Animator animatorEndPanel;

		private float currentTime;

		private LevelNpcSpawner npcSpawner;

		public GameObject _currentPlayer;
		public GameObject currentPlayer
		{
			get
			{
				// A null or destroyed cached player triggers a lookup by the RollBall tag, and the
				// lookup repeats on later reads while none is found.
				if (_currentPlayer == null)
				{
					_currentPlayer = GameObject.FindGameObjectWithTag(GameTags.RollBall);
				}
				return _currentPlayer;
			}
			set { _currentPlayer = value; }
		}

		private void Start()
		{
			
			animatorInGame = InGame.GetComponent<Animator>();
			animatorCasqueUI = casqueUI.GetComponent<Animator>();
			animatorDeathPanel = deathPanel.GetComponent<Animator>();
			animatorPausePanel = pausePanel.GetComponent<Animator>();
		}

		void Awake() {
			// Each newly awakened controller replaces Instance, and the LevelNpcSpawner must sit
			// on this same GameObject.
			instance = this;
			npcSpawner = GetComponent<LevelNpcSpawner>();
		}

		void Update() {
			// Time.deltaTime follows timeScale, so the chrono stops while the game is paused.
			currentTime +=Time.deltaTime;
			displayTime(currentTime);
		}
		public static GameController Instance {
			get {
				return instance;
			}
		}

		public void OpenPanel (GameObject panelToOpen) { // open stage selection
			gameObject.SetActive(true);
			if(!levelPanels.Contains(panelToOpen))
			{
				Debug.Log("Gameobject not in panel list");
				return;
			}
			// levelPanelButtons must follow the order of levelPanels. For index 2, only panel 2
			// shows and button 2 is disabled with its Front child shown, while the other buttons
			// are enabled with Front hidden.
			int panelNum = levelPanels.IndexOf (panelToOpen);
			
			for(int i = 0; i < levelPanels.Count; i++){
				levelPanels[i].SetActive(i == panelNum);
				
				if(levelPanels[i].GetComponent<ScrollRect>() != null && levelPanels[i].GetComponent<ScrollRect>().content != null && i == panelNum) {
					levelPanels[i].GetComponent<ScrollRect>().horizontalNormalizedPosition = -1;
				}
				
			}
			
			for(int i = 0; i < levelPanelButtons.Count; i++){
				levelPanelButtons[i].interactable = !(i == panelNum);
				levelPanelButtons[i].transform.Find("Front").gameObject.SetActive(i == panelNum);
			}
			
		}

         public void BackToMainMenu()//quand on est dans le level select
        {
            // Leaving goes through LoadingAsync's static fields: target scene, screen index and
            // launch flag.
            LoadingAsync.sceneString = "MainMenu";
		    LoadingAsync.activeScreen = 1;
		    LoadingAsync.LaunchScreen = true;
        }
		public void BackToMap()
		{
			// Time is restored first because pausing sets timeScale to 0.
			Time.timeScale = GameData.instance.GetTimeScale;
      		LoadingAsync.LaunchScreen = true;
      		LoadingAsync.sceneString = "Maximonde";
		    LoadingAsync.activeScreen = 1;

        	AnalyticsEvent.LevelQuit(GameData.instance.currentLevel.sceneName, null);
    	}

		public void displayTime(float currentTime)
		{
			if (labelChrono == null || MiniGamesData.instance == null)
				return;

			labelChrono.text = Helpers.TimeString(currentTime); 
   		}

		public void Dead()
		{
			deathPanel.SetActive(true);
			animatorInGame.SetTrigger("HideInGameUI");
		}
		public void LevelSelection()
		{
			levelSelectionPanels.SetActive(true);
		}

		public void Restart()
		{
			Time.timeScale = GameData.instance.GetTimeScale;
			pausePanel.SetActive(false);
			deathPanel.SetActive(false);
			StartCoroutine(RebuildLevel(dungeon));
		}

		public void PauseMenu(bool isPaused)
		{
			// Only pausing freezes time here; on false just the animator bool changes, and
			// StatePauseMenu_PG restores time and hides the panel when the animator leaves its
			// state.
			if (isPaused == true)
			{
				pausePanel.SetActive(true);
				Time.timeScale = 0;
				Debug.Log("pause"+ isPaused);
			}
			animatorPausePanel.SetBool("Pause", isPaused);
		}
		public void EndLevel()
		{
			LevelSelection();
		}

		
		public void GenerateLevel()
		{
			StartCoroutine(RebuildLevel(dungeon));
		}
		private IEnumerator RebuildLevel(Dungeon dungeon)
		{
			casqueUI.SetActive(true);
			animatorCasqueUI.SetTrigger("Close");

			var gridDungeon = GetComponent<GridDungeonConfig>();

			// Regeneration de la map
			dungeon.dungeonThemes = MiniGamesData.instance.currentRollLevel.listTheme;
			
			// Used only when a config exists; it is cast to GridDungeonConfig and given the
			// level's seed, sizes and room parameters.
			var config = dungeon.Config;
			if (config != null)
			{
				var gridConfig = config as GridDungeonConfig;
				gridConfig.Seed = MiniGamesData.instance.currentRollLevel.seed;
				gridConfig.NumCells = MiniGamesData.instance.currentRollLevel.numCells;
				gridConfig.GridCellSize = MiniGamesData.instance.currentRollLevel.gridSize;
				gridConfig.MinCellSize = MiniGamesData.instance.currentRollLevel.MinCellSize;
				gridConfig.MaxCellSize = MiniGamesData.instance.currentRollLevel.MaxCellSize;
				gridConfig.RoomAreaThreshold = MiniGamesData.instance.currentRollLevel.RoomAreaThreshold;
				gridConfig.RoomAspectDelta = MiniGamesData.instance.currentRollLevel.RoomAspectDelta;
				gridConfig.InitialRoomRadius = MiniGamesData.instance.currentRollLevel.InitialRoomRadius;
			}
			// Each yield return null resumes on the next frame, so destroying, building and the
			// cleanup below run in separate frames.
			yield return null;
			
			dungeon.DestroyDungeon();
			yield return null;
			
			dungeon.Build();
			yield return null;
			
			// Runs after Build so the spawner receives the new ActiveModel.
			npcSpawner.OnPostDungeonBuild(dungeon, dungeon.ActiveModel);

			//affichage text
			Level.text = "Level "+ MiniGamesData.instance.currentRollLevel.worldNb + " - " + MiniGamesData.instance.currentRollLevel.levelNb;
			// The pause label copies the level title, which reads Level 1 - 3 for world 1, level
			// 3.
			PauseLevel.text = Level.text;
			Argent.text = Helpers.TimeString(MiniGamesData.instance.currentRollLevel.silverTime);
			Bronze.text = Helpers.TimeString(MiniGamesData.instance.currentRollLevel.bronzeTime);
			Gold.text = Helpers.TimeString(MiniGamesData.instance.currentRollLevel.goldTime);
			
			yield return null;

			// Destruction des ennemis à proximité du joueur et du coffre
			AIController[] enemyControllers = FindObjectsOfType<AIController>();
       		// Enemies within 4 units of the Player-tagged object, and then of the LevelGoal one,
       		// are destroyed: an enemy 3 units away goes, while one exactly 4 units away stays.
       		// Both tagged objects must exist, since their positions are read without a check.
       		GameObject player = GameObject.FindGameObjectWithTag("Player");
			Vector3 playerPosition = player.transform.position;
			foreach (AIController enemyController in enemyControllers)
			{
				GameObject enemy = enemyController.gameObject;
				var distance = playerPosition - enemy.transform.position;
				if (distance.magnitude < 4)
				{
					Destroy(enemy);
				}
			}

		
			GameObject coffre = GameObject.FindGameObjectWithTag("LevelGoal");
       		Vector3 coffrePosition = coffre.transform.position;
			foreach (AIController enemyController in enemyControllers)
			{
				GameObject enemy = enemyController.gameObject;
				var distance = coffrePosition - enemy.transform.position;
				if (distance.magnitude < 4)
				{
					Destroy(enemy);
				}
			}

			// Another frame passes before the chrono resets, so rebuild time never counts toward
			// the level time.
			yield return null;
			
			//fin
			currentTime = 0;
			animatorCasqueUI.SetTrigger("Open");
			
		}
	}
}
