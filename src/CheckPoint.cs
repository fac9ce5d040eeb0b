using UnityEngine;

/// <summary>
/// The player entering it makes it the respawn point.
/// </summary>
public class CheckPoint : MonoBehaviour
{
	void OnTriggerEnter2D(Collider2D col)
	{
		if (col.CompareTag("Player") && Manager.MasterGame)
		{
			Manager.MasterGame.SetCheckPoint(this);
		}
	}
}
