/*
 * Animator state behaviour that links boss animation states to BossW3 through its singleton:
 * entering any state resets the roll speed and may call ExplodeIceBlock or JumpAndHide, while a
 * RollLoad state spins the model and requests the next state after two seconds.
 */
using UnityEngine;

public class BossW3_State : StateMachineBehaviour
{
    public StateAction stateAction;
    float startTime;


    public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        // Every state entry starts the roll from zero.
        BossW3.instance.currentRollSpeed = 0;

        switch (stateAction)
        {
            case StateAction.explodeIceBlock:
                BossW3.instance.ExplodeIceBlock();
                break;
            case StateAction.JumpAndHide:
                BossW3.instance.JumpAndHide();
                break;
            default:
                break;
        }
        // RollLoad measures its two seconds from here.
        startTime = Time.time;
    }


    public override void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {

        switch (stateAction)
        {
            case StateAction.RollLoad:
                {
                    BossW3.instance.currentRollSpeed = Mathf.Lerp(BossW3.instance.currentRollSpeed, BossW3.instance.rollSpeed * BossW3.instance.facing, Time.deltaTime * 2);
                    // Degrees turned by a wheel one unit across rolling at that speed: at a steady
                    // 3 it is 360 × 3 / π ≈ 344 per second.
                    float rotateAmount = 360 * Time.deltaTime * BossW3.instance.currentRollSpeed / Mathf.PI;
                    if (BossW3.instance.boss.rotationPivot)BossW3.instance.boss.model.RotateAround(BossW3.instance.boss.rotationPivot.position, -Vector3.forward, rotateAmount);
                    // The transition check keeps Next from being set again while the animator is
                    // already leaving the state.
                    if (Time.time - startTime > 2 && !animator.IsInTransition(layerIndex))
                    {
                        animator.SetTrigger("Next");
                    }
                    break;
                }
        }
    }

    public enum StateAction
    {
        explodeIceBlock,
        JumpAndHide,
        RollLoad
    };
}
