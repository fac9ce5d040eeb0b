/*
 * Resets NumberOfTeleportations to 0 whenever this sub-state machine is entered.
 */
using UnityEngine;
using DG.Tweening;

public class Bossw6_Teleportations : StateMachineBehaviour {

    public override void OnStateMachineEnter(Animator animator, int stateMachinePathHash) {
        animator.SetInteger("NumberOfTeleportations", 0);
    }
}
