/*
 * Switches between store tabs: OpenPanel shows one panel of storePanels and marks its tab button,
 * while CloseStore hides all of them and resumes the level music that enabling the component
 * paused.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class Boutique : MonoBehaviour {
	public List<GameObject> storePanels;
	public List<UnityEngine.UI.Button> storePanelButtons;
	public List<GameObject> storePanelButtonsActive;
	
	public static Boutique instance;
	public GameObject cogsPanel;
	public GameObject gemsPanel;
	public GameObject charactersPanel;
	public GameObject hatsPanel;
	public GameObject premiumPanel;
	GameObject levelMusic;

	void Awake()
	{
		instance = this;  
	}

    void OnEnable()
    {
        levelMusic = GameObject.FindGameObjectWithTag("LevelMusic");
        if (levelMusic) levelMusic.GetComponent<AudioSource>().Pause();
    }

	void OnDisable()
	{

	}

	void OnDestroy()
	{
		if (instance == this) {
			instance = null;
		}
	}



	public void OpenPanel(GameObject panelToOpen)
	{    
		// The store is activated before the list check, so an unknown panel still leaves it
		// visible with its tabs unchanged.
		gameObject.SetActive (true);

		if (!storePanels.Contains (panelToOpen)) {
			Debug.Log ("Gameobject not in panel list");
			return;
		}

		int pos = storePanels.IndexOf (panelToOpen);

		for (int i = 0; i < storePanels.Count; i++) {
			storePanels [i].SetActive (i == pos);
			if (storePanels[i].GetComponent<ScrollRect>() != null && storePanels[i].GetComponent<ScrollRect>().content != null && i == pos)
			{
				storePanels[i].GetComponent<ScrollRect>().horizontalNormalizedPosition = -1;
			}
				
		}

		
		// Buttons pair with panels by index, so both lists must share the same order; each button
		// needs a child named Front, because the lookup's result is used directly.
		for (int i = 0; i < storePanelButtons.Count; i++) {
			if (i == pos){
				storePanelButtons[i].interactable = false;
				storePanelButtons[i].transform.Find("Front").gameObject.SetActive(true);
			}
			else{
				storePanelButtons[i].interactable = true;
				storePanelButtons[i].transform.Find("Front").gameObject.SetActive(false);
			}
		}

	}

	public void CloseStore()
	{
		
		for (int i = 0; i < storePanels.Count; i++) {
			storePanels [i].SetActive (false);
		}
		
		for (int i = 0; i < storePanelButtons.Count; i++) {
			storePanelButtons[i].interactable = true;
		}
		
		for (int i = 0; i < storePanelButtonsActive.Count; i++) {
			storePanelButtonsActive[i].SetActive(false);
		}

		// levelMusic is looked up only in OnEnable, so music resumes here only if a
		// LevelMusic-tagged object existed when the store was enabled.
		if (levelMusic) levelMusic.GetComponent<AudioSource>().Play();
	}
}
