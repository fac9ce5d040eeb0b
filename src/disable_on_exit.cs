/*
 * Switches off the whole GameObject carrying the animator whenever this state is exited.
 */
using UnityEngine;

public class disable_on_exit : StateMachineBehaviour
{
    override public void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        animator.gameObject.SetActive(false);
    }
}
