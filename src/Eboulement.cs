/*
 * Drops a set of rocks when the player enters this trigger. Each child gets Eboulement_Rocher at
 * start and a Rigidbody2D on entry.
 */
using UnityEngine;

public class Eboulement : MonoBehaviour {

	void Start () 
	{
		for(int i = 0; i < this.transform.childCount; i++)
		{ 
			this.transform.GetChild(i).gameObject.AddComponent<Eboulement_Rocher>();
		}
	}

	void OnTriggerEnter2D(Collider2D col)
	{
		if(col.gameObject.layer == LayerMask.NameToLayer("player"))
		{
			for(int i = 0; i < this.transform.childCount; i++)
			{
				this.transform.GetChild(i).gameObject.AddComponent<Rigidbody2D>();
			}
			// Turning the trigger off makes the rockfall fire only once.
			this.GetComponent<BoxCollider2D>().enabled = false;
		}
	}
}
