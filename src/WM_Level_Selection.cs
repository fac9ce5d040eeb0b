using UnityEngine;

/// <summary>
/// All callbacks are empty; the component has no behaviour.
/// </summary>
public class WM_Level_Selection : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
