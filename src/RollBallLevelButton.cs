/*
 * Level-select button: Init labels and enables it, and SelectLevel plays its level.
 */
using UnityEngine;
using UnityEngine.UI;

public class RollBallLevelButton : MonoBehaviour
{
    public RollLevelData level;

    public Text lvlNameText;

    public Image lockedImg;
    public void Init()
    {

        // World 2, level 3 reads 2-3.
        lvlNameText.text = level.worldNb + "-" + level.levelNb;

        RollLevelSave save = MiniGamesData.instance.GetRollLevelSave(level.worldNb-1, level.levelNb-1);
        lockedImg.enabled = false;
        GetComponent<Button>().interactable = true;

    }
    public void SelectLevel()
    {
        // The level is set before GenerateLevel because RebuildLevel reads the current level.
        MiniGamesData.instance.currentRollLevel = level;   
		PirateGame.GameController.Instance.GenerateLevel();           
    }
}
