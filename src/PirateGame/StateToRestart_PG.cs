/*
 * On entering this state, stops time and calls Restart, which restores the scale and rebuilds the
 * level.
 */
using UnityEngine;

namespace PirateGame
{
    public class StateToRestart_PG : StateMachineBehaviour
    {
        override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
            Time.timeScale = 0f;
            GameController.Instance.Restart();
        }
    }
}
