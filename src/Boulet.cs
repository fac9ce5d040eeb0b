/*
 * A pooled projectile that hurts an enemy it collides with and is removed on hitting an enemy, on
 * touching a ground, one-way or player hurt-zone trigger, or after four seconds. Removal spawns an
 * explosion and returns it to the pool, and each frame it records its movement in dir.
 */
using UnityEngine;
using Ez.Pooly;

public class boulet : MonoBehaviour {

	public GameObject explosion;

	[HideInInspector]
	public Vector2 dir;
	[HideInInspector]
	public Vector3 lastPos;
	
	public bool immediateDestroy = true;
	public bool autoDestroy = true;



	void OnEnable()
	{
		// Reset on every enable because pooled objects are reused; zero means no previous
		// position, so the first LateUpdate leaves dir alone.
		lastPos = Vector3.zero;
		if(autoDestroy){
			Invoke("Detruire",4f);
		}
	}

	void OnCollisionEnter2D(Collision2D col){
		if(col.gameObject.GetComponent<enemy>() != null){
			col.gameObject.GetComponent<enemy>().Hurt(null);
			Detruire();
		} else {
			if(immediateDestroy){
				Detruire();
			}
		}
	}

	void Detruire()
	{
		// Cancels the pending four-second call so it can't hit this object after it is reused.
		CancelInvoke("Detruire");

		Pooly.Spawn(explosion.transform, transform.position, transform.rotation);

		Pooly.Despawn(transform);
	}

	void OnTriggerEnter2D(Collider2D other){
		if(other.gameObject.layer == LayerMask.NameToLayer("playerHurtZone")){
			Detruire();
		}

		if(other.gameObject.layer == LayerMask.NameToLayer("ground") || other.gameObject.layer == LayerMask.NameToLayer("oneWayCollider")){
			Detruire();
		}
	}

	void LateUpdate()
	{
		if(lastPos != Vector3.zero){
			dir = transform.position - lastPos;
		}
		lastPos = transform.position;
	}
}
