/*
 * Aims the head's IK one unit toward the facing side, tilted toward a point 1.5 units above the
 * player, with tilt clamped to ±0.5 and weight 0.8.
 */
using UnityEngine;
using DG.Tweening;

public class Bossw6_Teleportations_LookAtPlayer : StateMachineBehaviour {

    

    public override void OnStateIK(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
        Vector3 dir = ((Manager.MasterGame.player.transform.position + Vector3.up * 1.5f) - BossW6.instance.boss.transform.position).normalized;
        dir.x = BossW6.instance.facing;
        dir.z = 0;
        if (Mathf.Abs(dir.y) > 0.5f) {
            dir.y = Mathf.Sign(dir.y) * 0.5f;
        }
        animator.SetLookAtPosition(BossW6.instance.boss.head.position + dir);
        animator.SetLookAtWeight(0.8f);

    }
}
