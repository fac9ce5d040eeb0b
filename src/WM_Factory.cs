using UnityEngine;

/// <summary>
/// All callbacks are empty; the component has no behaviour.
/// </summary>
public class WM_Factory : MonoBehaviour {

	void OnEnable () {
	
	}

	void OnDisable(){
	}

	void Start () {

	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
