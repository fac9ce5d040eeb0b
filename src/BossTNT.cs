/*
 * A TNT object that explodes when its lifetime runs out, or on touching the player, a death zone
 * or spikes. Every path goes through Kill, which spawns the effects once and enables a hurt
 * collider.
 */
using UnityEngine;


public class BossTNT : MonoBehaviour
{
	public GameObject explodeParticule;
	public GameObject model;

	float startTime;

	public float timeBeforeDestroy = 10;

	bool isKilling;

	public AudioSource tntExploSound;

	public Collider2D hurtCollider;


	void Start()
	{
		startTime = Time.time;
	}


	void Update()
	{
		if (Time.time - startTime > timeBeforeDestroy)
		{
			Kill();
		}
	}


	void OnCollisionEnter2D(Collision2D col)
	{
		if (col.gameObject.CompareTag("Player"))
			Kill();
	}


	void OnCollisionStay2D(Collision2D col)
	{
		// Bit test against the ground layer mask.
		if ((layerList.layers.ground & (1 << col.gameObject.layer)) != 0 && (Time.time - startTime >= timeBeforeDestroy))
			Kill();
	}


	void OnTriggerEnter2D(Collider2D other)
	{
		if (other.gameObject.CompareTag("Player"))
			Kill();

		if (other.gameObject.CompareTag("DeathZone") || other.gameObject.CompareTag("Piques"))
			Kill();
	}


	public void Kill(bool definitive = false)
	{
		// The flag makes repeated hits run the explosion only once.
		if (!isKilling)
		{
			isKilling = true;

			if (explodeParticule != null)
			{
				Instantiate(explodeParticule, transform.position - Vector3.forward, Quaternion.identity);
			}

			if (tntExploSound)
			{
				tntExploSound.Play();
			}
			hurtCollider.enabled = true;
			Destroy(model);
			// The model vanishes at once, but the object lingers 0.1 seconds so the enabled
			// hurtCollider can reach nearby objects.
			Destroy(gameObject, 0.1f);
		}
	}
}
