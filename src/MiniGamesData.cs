/*
 * Holds the rolling-game worlds, the level being played and the save data in one object that is
 * kept across scene loads and reached through the static instance.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

[DisallowMultipleComponent]
public class MiniGamesData : MonoBehaviour {

	public static MiniGamesData instance;

    public RollLevelData currentRollLevel = null;

    public void SetNextRollLevel()
    {
        if (currentRollLevel != null)
        {
            int currentIndex = instance.rollWorlds[instance.currentRollLevel.worldNb].levels.IndexOf(instance.currentRollLevel);
            // With 3 levels and the current one at index 2, the check 3 > 3 fails and the current
            // level becomes null. A level missing from its world's list gives IndexOf -1, so the
            // first level follows it.
            if (instance.rollWorlds[instance.currentRollLevel.worldNb].levels.Count > currentIndex + 1)
            {
                currentRollLevel = instance.rollWorlds[instance.currentRollLevel.worldNb].levels[currentIndex+1];
            }
            else
            {
                currentRollLevel = null;
            }
        }
    }

    [Header("Rolling Game")]
    public List<RollWorldData> rollWorlds= new List<RollWorldData>();
    public RollSaveData rollSave = new RollSaveData();

	void Awake()
	{
		// The first instance stays; a later copy destroys its own GameObject before reaching
		// DontDestroyOnLoad.
		if(instance == null)
		{
			instance = this;
		}
		else if(instance != this)
		{
			Destroy(gameObject);
			return;
		}

		DontDestroyOnLoad(gameObject);
	}
    // Start is called before the first frame update
    void Start()
    {
        currentRollLevel = rollWorlds[0].levels[0];
    }

    public RollLevelSave GetRollLevelSave(int w, int l)
    {
        // Returns null when either index is past the saved lists.
        if(rollSave.worlds.Count <= w)
        {
            return null;
        }

        if(rollSave.worlds[w].levels.Count <= l)
        {
            return null;
        }

        return rollSave.worlds[w].levels[l];
    }
}
