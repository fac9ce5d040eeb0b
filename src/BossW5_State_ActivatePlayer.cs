/*
 * Leaving its animator state returns input to the player and starts the first phase on each live
 * instance, BossW5 or BossW6.
 */
using UnityEngine;

public class BossW5_State_ActivatePlayer : StateMachineBehaviour
{
    override public void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        if (BossW5.instance) BossW5.instance.ActivatePlayer();
        if (BossW6.instance) BossW6.instance.ActivatePlayer();
    }
}
