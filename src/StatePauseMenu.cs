/*
 * When the animator leaves the pause state, it restores the time scale from GameData and hides the
 * pause panel.
 */
using UnityEngine;

public class StatePauseMenu : StateMachineBehaviour {

    public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        Time.timeScale = GameData.instance.GetTimeScale;
        GuiManager.instance.pausePanel.SetActive(false);
    }
}
