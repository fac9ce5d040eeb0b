/*
 * When its animator state exits, hands control back to the player and starts the boss's first
 * phase.
 */
using UnityEngine;

public class BossW4_State_ActivatePlayer : StateMachineBehaviour
{
    public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        BossW4.instance.ActivatePlayer();
    }
}
