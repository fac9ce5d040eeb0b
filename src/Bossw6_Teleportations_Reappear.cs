/*
 * Adds one to NumberOfTeleportations on each entry, counting teleports since the sub-machine reset
 * it.
 */
using UnityEngine;

public class Bossw6_Teleportations_Reappear : StateMachineBehaviour {

    public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
        animator.SetInteger("NumberOfTeleportations", animator.GetInteger("NumberOfTeleportations") + 1);
    }
}
