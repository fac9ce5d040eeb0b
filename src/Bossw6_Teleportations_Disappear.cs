/*
 * Starts the boss teleport coroutine each time this animator state is entered.
 */
using UnityEngine;

public class Bossw6_Teleportations_Disappear : StateMachineBehaviour {

    public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
        BossW6.instance.StartTeleport();
    }

}
