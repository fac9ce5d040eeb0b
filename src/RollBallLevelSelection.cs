/*
 * Builds the level-select screen at Start. For each MiniGamesData world it adds a panel and a tab
 * button and fills the panel with level buttons, then shows the first panel. Clicking a tab shows
 * the panel whose index matches the tab's position.
 */
using UnityEngine;
using UnityEngine.UI;

public class RollBallLevelSelection : MonoBehaviour
{
    public Transform worldPanelsContainer;
    public GameObject worldPanelPrefab;

    public Transform worldButtonsContainer;
    public GameObject worldButtonPrefab;

    public GameObject levelButtonPrefab;
    void Start()
    {
        GenerateUI();
    }

    void GenerateUI()
    {
        
        for (int i = 0; i < MiniGamesData.instance.rollWorlds.Count; i++)
        {

            var worldPan = Instantiate(worldPanelPrefab, worldPanelsContainer);
            var wrldBtn = Instantiate(worldButtonPrefab, worldButtonsContainer);
            // The listener captures wrldBtn, which is declared inside the loop, so each tab
            // selects by its own sibling index. Panels and tabs are matched by position, so both
            // containers must start empty or hold matching children.
            wrldBtn.GetComponent<Button>().onClick.AddListener(() =>
            {
                SelectWorld(wrldBtn.transform);
                Debug.Log("coucou "+ wrldBtn.name);
            });

            wrldBtn.GetComponentInChildren<Text>().text = MiniGamesData.instance.rollWorlds[i].worldName;

            for (int j = 0; j < MiniGamesData.instance.rollWorlds[i].levels.Count; j++)
            {
                var levelBtn = Instantiate(levelButtonPrefab, worldPan.transform);
                
                var script = levelBtn.GetComponent<RollBallLevelButton>();
                script.level = MiniGamesData.instance.rollWorlds[i].levels[j];
                script.Init();
            }
        }
    
                    SelectWorld(0);
    }

    void SelectWorld(int index)
    {

        // With 3 panels, an index of 3 or more leaves the visible panel unchanged.
        if (index >= worldPanelsContainer.childCount)
        {
            return;
        }

        for (int i = 0; i < worldPanelsContainer.childCount; i++)
        {
            worldPanelsContainer.GetChild(i).gameObject.SetActive(i == index);
        }
    }
    void SelectWorld(Transform t)
    {
        for (int i = 0; i < worldPanelsContainer.childCount; i++)
        {
            worldPanelsContainer.GetChild(i).gameObject.SetActive(i == t.GetSiblingIndex());
        }
    }
}
