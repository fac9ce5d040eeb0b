/*
 * Adds this object once to WorldMapUI.Instance.overlayPanels on Start, if that list exists,
 * skipping duplicates.
 */
using UnityEngine;
using System;


public class OverlayPanel : MonoBehaviour {

	// Use this for initialization
	void Start () {
		if(WorldMapUI.Instance != null && WorldMapUI.Instance.overlayPanels != null && !WorldMapUI.Instance.overlayPanels.Contains(this.gameObject)){
			WorldMapUI.Instance.overlayPanels.Add(this.gameObject);
		}

	}
}
