/*
 * Spawns the pooled particle at the gem's pose, then deactivates the gem.
 */
using UnityEngine;

public class PartGem : MonoBehaviour {

	public GameObject particle;

	public void DestroyGem()
	{
		Ez.Pooly.Pooly.Spawn(particle.transform, transform.position, transform.rotation);
		gameObject.SetActive(false);
	}
}
