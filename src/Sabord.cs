/*
 * A cannon port. While the player is inside its trigger, it fires the animator's Fire trigger at
 * random intervals, and an animation event then calls Fire to spawn a projectile and a particle
 * effect at the launcher.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Sabord : MonoBehaviour {

    public GameObject projectile;
    public GameObject Particules;
    public Transform launcher;
    public float startVelocity;

    private Animator anim;

	// Use this for initialization
	void Start () {
        anim = GetComponent<Animator>();
	}

    ///-- Called by animator event --///
    public void Fire(){
        GameObject p = Instantiate(projectile, launcher.position, launcher.rotation);
        // The particle effect is placed 3 units lower in z than the launcher and is not destroyed
        // by this script.
        GameObject particule = Instantiate(Particules, new Vector3(launcher.position.x, launcher.position.y, launcher.position.z - 3), launcher.rotation);

        // Speed is only given to a 3D Rigidbody. Each projectile is destroyed 4 s after spawning,
        // whatever it hits.
        if (p.GetComponent<Rigidbody>() != null)
        {
            p.GetComponent<Rigidbody>().velocity = launcher.forward * startVelocity;
        }
        Destroy(p, 4);
    }

    void OnTriggerEnter2D(Collider2D other)
    {
        if (other.CompareTag("Player"))
        {
            // The coroutine is started by name so that StopCoroutine with the same name can end it
            // on exit.
            StartCoroutine("ShootRoutine");
        }
    }

    void OnTriggerExit2D(Collider2D other)
    {
        if (other.CompareTag("Player"))
        {
            StopCoroutine("ShootRoutine");
        }
    }

    IEnumerator ShootRoutine()
    {
        while (true)
        {
            // A new wait of 2.5 to 4.5 s is drawn before every shot.
            float timeToWait = Random.Range(2.5f, 4.5f);
            yield return new WaitForSeconds(timeToWait);
            anim.SetTrigger("Fire");
        }
    }
}
