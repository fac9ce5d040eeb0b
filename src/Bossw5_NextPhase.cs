/*
 * Entering its sub-state machine advances the fight on each live instance, BossW5 or BossW6.
 */
using UnityEngine;

public class Bossw5_NextPhase : StateMachineBehaviour
{
    public override void OnStateMachineEnter(Animator animator, int stateMachinePathHash)
    {
        if (BossW5.instance) BossW5.instance.NextPhase();
        if (BossW6.instance) BossW6.instance.NextPhase();
    }
}
