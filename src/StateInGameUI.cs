/*
 * An animator state behaviour whose exit callback does nothing.
 */
using UnityEngine;

public class StateInGameUI : StateMachineBehaviour {

    public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
    }
}
