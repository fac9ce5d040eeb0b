/*
 * Shoots arrows from a statue while the player stays in its trigger, at most once per ShootRate
 * seconds. Each shot spawns the arrow prefab at posFlechette, facing right or mirrored according
 * to droite, and sets its speed and standing time.
 */
using UnityEngine;

public class StatueFlechette : MonoBehaviour {

	public GameObject posFlechette;
	public GameObject flechette;
	public bool droite;
	GameObject flechettePop;
	public float ShootPossible;
	public float ShootRate;
	Quaternion rota;
	public float vel = 10f;

	bool Possible = true;

	void OnTriggerStay2D (Collider2D col)
	{
		if(col.gameObject.layer == LayerMask.NameToLayer("player") && Possible == true)
		{
			Possible = false;
			Invoke("Repossible", ShootRate);
			// Fires at once, then again each time Possible re-arms, until the player leaves.
			Invoke("Lancer", 0);
		}
	}

	void OnTriggerExit2D (Collider2D col)
	{
		if(col.gameObject.layer == LayerMask.NameToLayer("player")) 
		{
			// Only a Lancer invoke that has not yet run is cancelled; Possible still re-arms
			// through Repossible.
			CancelInvoke("Lancer");
		}
	}

	void Repossible()
	{
		Possible = true;
	}

	void Lancer ()
	{

	if(droite)
			rota = Quaternion.identity;
		else
			rota = Quaternion.Euler(0, 180, 0);

		flechettePop = Instantiate(flechette, posFlechette.transform.position, rota);
		
		if(droite)
			flechettePop.GetComponentInChildren<Flechette>().velo = new Vector2(vel, 0f);
		else
			flechettePop.GetComponentInChildren<Flechette>().velo = new Vector2(-vel, 0f);
		// The arrow stands 2 seconds less than the fire interval, so ShootRate 5 gives
		// standDuration 3.
		flechettePop.GetComponentInChildren<Flechette>().standDuration = ShootRate - 2f;
	}

}
