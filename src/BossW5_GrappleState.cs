/*
 * An animator state behaviour that fires the boss grapple on entering its state, choosing the
 * shoot mode from state. In Shoot mode it also re-aims straight ahead every frame.
 */
using UnityEngine;

public enum grappleState { Shoot, Hang, ShootAndFollow }
public class BossW5_GrappleState : StateMachineBehaviour
{
    public grappleState state;


    // OnStateEnter is called when a transition starts and the state machine starts to evaluate this state
    override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        if (state == grappleState.Shoot)
        {
            BossW5.instance.grapple.Shoot(GrappleShootMode.BackAndForth);
        }
        if (state == grappleState.Hang)
        {
            BossW5.instance.grapple.Shoot(GrappleShootMode.ShootAndHang);
        }
        if (state == grappleState.ShootAndFollow)
        {
            BossW5.instance.grapple.Shoot(GrappleShootMode.ShootAndFollow);
        }
    }
    override public void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        if (state == grappleState.Shoot)
        {


            // A ray from the shoulder along facing against the ground: a hit point becomes the
            // aim, and otherwise the aim is the full length, such as 10 units left when facing is
            // -1 and maxLength is 10.
            RaycastHit2D hit = Physics2D.Raycast(BossW5.instance.grapple.shoulder.position, Vector2.right * BossW5.instance.facing, BossW5.instance.grapple.maxLength, layerList.layers.ground);

            if (hit)
            {
                BossW5.instance.grapple.aimedPos = hit.point;
            }
            else
            {
                BossW5.instance.grapple.aimedPos = BossW5.instance.grapple.shoulder.position + Vector3.right * BossW5.instance.facing * BossW5.instance.grapple.maxLength;
            }

        }
    }
}
