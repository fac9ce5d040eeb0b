/*
 * Fills one world's level list: each element gets the world number and its 1-based level index,
 * then the panel is shown and titled.
 */
using UnityEngine;
using UnityEngine.UI;

public class WorldLevelList : MonoBehaviour {
	public int worldNb;
	public WorldLevelListElement[] levels;
	public Text title;

	// Use this for initialization
	void Start () {
	
	}

	public void UpdateWorld(int worldNb){
		for(int i= 0; i < levels.Length; i++)
		{
			// Element index i maps to level i+1, so element 0 shows level 1.
			levels[i].UpdateLevel(worldNb, i+1);
		}
		this.gameObject.SetActive(true);
		title.text = "World " + worldNb;
	}

}
