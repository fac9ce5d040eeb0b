/*
 * Spawns a projectile in the boss's left hand on StartCoconut and passes its Rigidbody2D to
 * BossW2.ThrowCoco on ThrowCoconut.
 */
using UnityEngine;

public class BossW2_AnimEvents : MonoBehaviour
{
	public static BossW2_AnimEvents instance;

	[Header("Coconut")]
	public GameObject coconutPrefab;

	public GameObject eggPrefab;

	public Transform leftHand;

	public float speed;

	public int maxNanosInScene;

	private GameObject currentCoco;

	private void Awake()
	{
		instance = this;
	}

	public void StartCoconut()
	{
		if (coconutPrefab != null && leftHand != null)
		{
			// From phase 1 on, an egg is spawned while nanos number fewer than maxNanosInScene;
			// e.g. with a max of 3 and 3 nanos, a coconut is spawned instead.
			GameObject prefab = (BossW2.instance.currentPhase >= 1 && BossW2.instance.nanos.Count < maxNanosInScene) ? eggPrefab : coconutPrefab;
			currentCoco = Instantiate(prefab, leftHand.position, leftHand.rotation);
			// Stops the projectile from colliding with the boss that holds it.
			Physics2D.IgnoreCollision(BossW2.instance.boss.GetComponent<Collider2D>(), currentCoco.GetComponent<Collider2D>());
			currentCoco.transform.SetParent(leftHand);
		}
	}

	public void ThrowCoconut()
	{
		if (currentCoco != null)
		{
			BossW2.instance.ThrowCoco(currentCoco.GetComponent<Rigidbody2D>());
		}
	}
}
