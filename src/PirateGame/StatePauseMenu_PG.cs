/*
 * On leaving this state, restores GameData's time scale and hides the pause panel opened by
 * PauseMenu(true).
 */
using UnityEngine;

namespace PirateGame
{
	public class StatePauseMenu_PG : StateMachineBehaviour
    {
        public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
            Time.timeScale = GameData.instance.GetTimeScale;
            GameController.Instance.pausePanel.SetActive(false);
        }
    }
}
