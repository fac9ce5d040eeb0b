/*
 * Fires projectiles from shootDummy no faster than shootRate shots per second: Update counts the
 * cooldown down and TryToShoot fires only once it reaches zero. Each shot hands the owning player
 * to the projectile, sends it sideways at 20 units per second in the facing direction, and updates
 * the power gauge with the remaining ammo ratio.
 */
using UnityEngine;
using DG.Tweening;

public class MaximGun : MonoBehaviour
{
	public GameObject projectilePrefab;
	public float loadSpeed = 1f;
	public float shootRate = 1f;
	private float waitTimeBeforeLoad = 2f;
	public float totalAmmo;
	public float currentAmmo;
	public PlayerManager player;
	public bool isShooting;
	public float currentWaitTimeBeforeLoad;
	public float currentWaitTimeBeforeShoot;
	public bool shootActive;
	public Transform shootDummy;
	// Use this for initialization
	void Start()
	{
		// A rate of zero or less falls back to one shot per second, keeping the 1/shootRate
		// cooldown usable.
		if(shootRate <= 0.0f)
		{
			shootRate = 1.0f;
		}
	}

	// Update is called once per frame
	void Update()
	{
		currentWaitTimeBeforeShoot -= Time.deltaTime;
	}

	void TryToShoot()
	{
		if (currentWaitTimeBeforeShoot <= 0.0f)
		{
			Shoot();
		}
	}

	void Shoot()
	{
		// For example, shootRate 4 gives a 0.25 second cooldown.
		currentWaitTimeBeforeShoot = 1f / shootRate;
		var g = Instantiate(projectilePrefab, shootDummy.position, shootDummy.rotation);
		if(g.GetComponent<MaximGunProjectile>())
		    g.GetComponent<MaximGunProjectile>().player = player;
		Rigidbody2D rb = g.GetComponent<Rigidbody2D>();
		if (rb != null)
		{
			rb.velocity = Vector2.right * player._states.facing * 20;
		}
		currentAmmo -= 1;
		GuiManager.instance.SetPouvoirFillAmount(currentAmmo / totalAmmo);
	}
}
