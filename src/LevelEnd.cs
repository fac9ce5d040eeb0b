using UnityEngine;

/// <summary>
/// The level's end flag: the player reaching it ends the stage.
/// </summary>
public class LevelEnd : MonoBehaviour
{
	void OnTriggerEnter2D(Collider2D col)
	{
		if (col.CompareTag("Player"))
		{
			Manager.MasterGame.endStage();
		}
	}
}
