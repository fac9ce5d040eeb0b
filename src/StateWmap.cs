/*
 * Hides the animator's own GameObject as soon as this state finishes exiting.
 */
using UnityEngine;

public class StateWmap : StateMachineBehaviour
{
    override public void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        animator.gameObject.SetActive(false);
    }
}
