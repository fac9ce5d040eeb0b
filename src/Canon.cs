/*
 * Fires pooled projectiles from origin at a fixed interval. A coroutine started in Start loops
 * while isActive is true. Die clears that flag and plays a death animation.
 */
using UnityEngine;
using System.Collections;
using Ez.Pooly;

public class Canon : MonoBehaviour {

	public GameObject projectile;
	public Transform origin;
	public Animator anim;
	private AudioSource sound;
	public ParticleSystem particles;

	public float startSpeed = 15f;

	public float timeBetweenShoot = 3f;

	public bool isActive = true;
	
	// Use this for initialization
	void Start () {
		sound = GetComponent<AudioSource>();
		StartCoroutine("Shoot");
	}

	IEnumerator Shoot() {

		if(origin != null && projectile != null){
			// The flag is checked only between shots, after each wait.
			while(isActive){
				var proj = Pooly.Spawn(projectile.transform, origin.position, origin.rotation);

				if(sound){
					sound.Play();
				}

				if(proj.GetComponent<Rigidbody2D>() != null){
					if(anim != null){
						anim.SetTrigger("Shoot");
					}

					if(particles != null){
						particles.Play();
					}

					// Assigning the Vector3 to a 2D velocity drops z, so only forward's x and y
					// set the launch.
					proj.GetComponent<Rigidbody2D>().velocity = origin.forward * startSpeed;
					yield return new WaitForSeconds(timeBetweenShoot);
				} else {
					// A projectile without a Rigidbody2D can't be launched, so shooting stops for
					// good; the cleared flag also ends the loop.
					isActive = false;
					StopCoroutine("Shoot");
				}

			}
		}

		yield return null;
	}

	public void Die()
	{
		// The loop exits after its current WaitForSeconds, so no further shot fires.
		isActive = false;

		if(anim != null){
			anim.SetTrigger("Die");
		}
	}
}
