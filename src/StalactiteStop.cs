/*
 * When the falling piece touches ground, waits 0.075 seconds, spawns Particle at its position and
 * destroys its parent's parent.
 */
using UnityEngine;

public class StalactiteStop : MonoBehaviour {

	public GameObject Particle;

	void OnTriggerEnter2D(Collider2D col)
	{
		if(col.gameObject.layer == LayerMask.NameToLayer("ground"))
		{
			Invoke("Stahp", 0.075f);
			
		}
	}
	
	void Stahp()
	{
		Instantiate(Particle, this.transform.position, this.transform.rotation);
		GameObject parentObject = this.transform.parent.gameObject;
		Destroy(parentObject.transform.parent.gameObject);
	}
}
