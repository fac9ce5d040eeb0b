using UnityEngine;

public class BossW5_State_Graple_Ceilling : StateMachineBehaviour
{
    public grappleState state;


    // OnStateEnter is called when a transition starts and the state machine starts to evaluate this state
    override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        // Set by string every time the state is entered.
        animator.SetBool("IsAiming", true);

        if (state == grappleState.Hang)
        {
        }
    }
    override public void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {

        if (state == grappleState.Shoot)
        {
            // Aims at the ceiling straight above the player, with x clamped to the room limits.
            BossW5.instance.grapple.aimedPos = new Vector3(Mathf.Clamp(Manager.MasterGame.player.transform.position.x, BossW5.instance.xMin.position.x, BossW5.instance.xMax.position.x), BossW5.instance.ceilY.position.y, animator.transform.position.z);
        }
    }
}
