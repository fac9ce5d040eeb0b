using UnityEngine;

/// <summary>
/// Any collider tagged Player entering the zone triggers the manager's kill.
/// </summary>
public class KillZone : MonoBehaviour
{
	void OnTriggerEnter2D(Collider2D col)
	{
		if (col.gameObject.CompareTag ("Player"))
        {
            Manager.MasterGame.kill(false, 300f);
		}
	}
}
