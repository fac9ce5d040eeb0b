/*
 * Deactivates the animator's GameObject the moment this state is entered, which also halts that
 * Animator.
 */
using UnityEngine;

public class States_EndIntro : StateMachineBehaviour
{
    override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        animator.gameObject.SetActive(false);
    }
}
