/*
 * A gun bullet that removes itself after five seconds or on touching ground, and hurts an enemy it
 * hits, crediting the player set by the gun.
 */
using UnityEngine;

public class MaximGunProjectile : MonoBehaviour
{
	private ParticleSystem part;
	public PlayerManager player;
	// Use this for initialization
	void Start()
	{
		part = GetComponent<ParticleSystem>();
		Destroy(gameObject, 5f);
	}

	private void OnTriggerEnter2D(Collider2D other)
	{
		// True when the ground mask already holds the other layer's bit, e.g. layer 8 is bit 256.
		if (layerList.layers.ground == (layerList.layers.ground | 1 << other.gameObject.layer))
		{
			Explode();
		}
		if (other.gameObject.layer == LayerMask.NameToLayer("ennemys"))
		{
			if (other.GetComponent<enemy>() != null)
			{
				other.GetComponent<enemy>().Hurt(player);
				Explode();
			}
		}
	}

	void Explode()
	{
		Destroy(gameObject);
	}
}
