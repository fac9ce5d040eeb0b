/*
 * Clears Boss.instance.jump on entering this animator state and sets it on exit, so the flag reads
 * false while the state runs.
 */
using UnityEngine;

public class BossPhaseJump : StateMachineBehaviour
{
    override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        Boss.instance.jump = false;
    }
    override public void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        Boss.instance.jump = true;
    }
}
