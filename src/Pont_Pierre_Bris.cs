/*
 * Receives 2D collisions and compares the other object's layer with the "player" layer.
 */
using UnityEngine;

public class Pont_Pierre_Bris : MonoBehaviour {

	void OnCollisionEnter2D(Collision2D col)
	{
		if(col.gameObject.layer != LayerMask.NameToLayer("player"))
		{
			 
		}
	}
}
