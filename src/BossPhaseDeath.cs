/*
 * Marks Boss.instance as dead when the animator leaves this state.
 */
using UnityEngine;

public class BossPhaseDeath : StateMachineBehaviour
{
    override public void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        Boss.instance.death = true;
    }
}
