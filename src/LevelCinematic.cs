/*
 * Activates firstCinematicElement once, at game start when launchAtStartLevel is set, or when the
 * Player enters the trigger. If the current level is finished and forceAnimation is off, the
 * object deactivates itself, both at Start and after each GameData sync.
 */
using UnityEngine;

public class LevelCinematic : MonoBehaviour
{
	public GameObject firstCinematicElement;

	public bool forceAnimation;
	public bool launchAtStartLevel;

	private bool hasBeenActivated;

	private bool finished;

	void Start()
	{
		if (launchAtStartLevel)
        {
			Manager.MasterGame.OnGameStart += StartCinematic;
		}
		GameData.OnFinishSyncing += CheckForFinished;
		CheckForFinished();
	}
	void OnDestroy()
	{
		GameData.OnFinishSyncing -= CheckForFinished;
	}

	void CheckForFinished()
	{
        finished = GameData.instance.currentLevelData.finished;
		if(finished && !forceAnimation)
		{
			gameObject.SetActive(false);
		}
	}

	void StartCinematic()
	{
		if (firstCinematicElement != null && !hasBeenActivated)
		{
			if (!finished || forceAnimation)
			{
				// hasBeenActivated keeps a later trigger or game start from activating the element
				// again.
				hasBeenActivated = true;
				firstCinematicElement.SetActive(true);
			}
		}
	}

	void OnTriggerEnter2D(Collider2D other)
	{
		if (other.CompareTag("Player"))
		{
			StartCinematic();
		}
	}
}
