using UnityEngine;

public class BossPhaseHit : StateMachineBehaviour
{
    private BossW1 bossScript;

    /// <summary>
    /// Chooses whether isHit clears on entering or on leaving the state.
    /// </summary>
    public bool stopHitOnEnter;

    // OnStateEnter is called when a transition starts and the state machine starts to evaluate this state
    override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        // Clearing here lets a new hit register while this state still plays.
        if(stopHitOnEnter)
            Boss.instance.isHit = false;
    }

    override public void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        // Clearing only on exit ignores hits for the whole state.
        if(!stopHitOnEnter)
            Boss.instance.isHit = false;
    }
}
