using UnityEngine;

/// <summary>
/// Both callbacks are empty; the component has no behaviour.
/// </summary>
public class WorldMapBlocker : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
