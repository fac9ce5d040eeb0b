/*
 * Each frame of its animator state, outside layer 0 transitions, turns the boss toward the
 * player's side when that side differs from the current facing.
 */
using UnityEngine;

public class Bossw5_facePlayer : StateMachineBehaviour
{
    public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
    }
    public override void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        if (animator.IsInTransition(0)) return;
        Vector3 playerPos = Manager.MasterGame.player.transform.position;
        // An equal x counts as -1.
        int tempFacing = playerPos.x > animator.transform.position.x ? 1 : -1;
        if (BossW5.instance.facing != tempFacing)
        {
            BossW5.instance.OrientToVelocity(tempFacing);
        }
    }
}
