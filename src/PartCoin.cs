/*
 * Spawns the pooled particle at the coin's pose, then deactivates the coin.
 */
using UnityEngine;

public class PartCoin : MonoBehaviour {

	public GameObject particle;

	public void DestroyCoin()
	{
		Ez.Pooly.Pooly.Spawn(particle.transform, transform.position, transform.rotation);
		gameObject.SetActive(false);
	}
}
