/*
 * Moves its rock to the Default layer whenever it collides with something.
 */
using UnityEngine;

public class Eboulement_Rocher : MonoBehaviour {

	
	void OnCollisionEnter2D()
	{
		this.gameObject.layer = LayerMask.NameToLayer("Default");
	}
}
