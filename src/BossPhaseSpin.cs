using UnityEngine;

/// <summary>
/// Both callbacks are empty, so entering or leaving this state has no effect from this script.
/// </summary>
public class BossPhaseSpin : StateMachineBehaviour
{
    private BossW1 bossScript;

    // OnStateEnter is called when a transition starts and the state machine starts to evaluate this state
    override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
    }

    // OnStateExit is called when a transition ends and the state machine finishes evaluating this state
    override public void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
    }
}
