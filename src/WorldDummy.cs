using UnityEngine;

/// <summary>
/// Turns the player's right axis toward this object's horizontal movement. Steps of 0.01 units or
/// less keep the facing.
/// </summary>
public class WorldDummy : MonoBehaviour {

	public Transform player;
	private Vector3 lastPos;
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		if(player != null)
		{
			if(Vector3.Distance(this.transform.position, lastPos) > 0.01f){
				Vector3 dir = (this.transform.position- lastPos);
				dir.y = 0;
				player.right = dir.normalized;
			}
			lastPos = this.transform.position;
		}

	}
}
