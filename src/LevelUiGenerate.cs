/*
 * Fills PanelContainer with one level button per level of the world at index word, once at Start.
 * MiniGamesData.instance must already exist and word must be a valid index.
 */
using UnityEngine;
using UnityEngine.UI;

public class LevelUiGenerate : MonoBehaviour
{
    public GameObject levelButtonPrefab;
    public Transform PanelContainer;
    public int word;
    void Start()
    {
        GenerateLevelUI();
    }

    void GenerateLevelUI()
    {
       for (int j = 0; j < MiniGamesData.instance.rollWorlds[word].levels.Count; j++)
        {
            var levelBtn = Instantiate(levelButtonPrefab, PanelContainer.transform);
                
            var script = levelBtn.GetComponent<RollBallLevelButton>();
            script.level = MiniGamesData.instance.rollWorlds[word].levels[j];
            script.Init();
        } 
    }
}
