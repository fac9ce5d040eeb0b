/*
 * Collapses a stone bridge when the player enters. Stones gain a Rigidbody2D with gravity scale 2
 * one by one, 0.25 seconds apart, so with four stones the last drops 0.75 seconds after the first.
 */
using UnityEngine;
using System.Collections;

public class Pont_pierre : MonoBehaviour {


	public GameObject[] Pierres;
	
	void OnTriggerEnter2D(Collider2D col)
	{
		if(col.gameObject.layer == LayerMask.NameToLayer("player"))
		{
			StartCoroutine(Effondrement());
		}
	}

	IEnumerator Effondrement ()
	{
		for(int i = 0; i < Pierres.Length; i++)
		{
			Pierres[i].transform.gameObject.AddComponent<Rigidbody2D>();
			Pierres[i].GetComponent<Rigidbody2D>().gravityScale = 2;
			yield return new WaitForSeconds(0.25f);
		}
	}
}
