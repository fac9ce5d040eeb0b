/*
 * While its animator state runs, the boss body is dynamic and its horizontal speed eases toward
 * runSpeed in the facing direction; leaving the state freezes the body again.
 */
using UnityEngine;
using DG.Tweening;

public class BossW5_State_RunTowardsPlayer : StateMachineBehaviour
{
    Rigidbody2D body;
    public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        if (body == null)
        {
            // The rigidbody is looked up on first entry and cached.
            body = BossW5.instance.boss.GetComponent<Rigidbody2D>();
        }
        body.isKinematic = false;

    }
    public override void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        // Each frame closes a deltaTime × 3 share of the gap, about 5% at 60 fps.
        body.velocity = new Vector2(Mathf.Lerp(body.velocity.x, BossW5.instance.runSpeed * BossW5.instance.facing, Time.deltaTime * 3), body.velocity.y);
    }

    public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        body.isKinematic = true;
        body.velocity = Vector2.zero;
    }

}
