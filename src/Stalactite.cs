/*
 * Plays the stalactite's tween when the player enters. Lache turns this trigger off and lets stal
 * fall under physics, waking its body.
 */
using UnityEngine;
using DG.Tweening;

public class Stalactite : MonoBehaviour {

	public GameObject Col;
	public GameObject stal;
	public float deathTime;

	void OnTriggerEnter2D(Collider2D other)
	{
		if(other.gameObject.layer == LayerMask.NameToLayer("player"))
		{
			stal.GetComponent<DOTweenAnimation>().DOPlay();
			
		}
	}

	public void Lache()
	{
		this.GetComponent<BoxCollider2D>().enabled = false;
		stal.GetComponent<Rigidbody2D>().isKinematic = false;
		stal.GetComponent<Rigidbody2D>().WakeUp();
	}
}
