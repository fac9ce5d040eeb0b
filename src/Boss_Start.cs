/*
 * On entering this animator state, finds the scene's Boss and starts combat.
 */
using UnityEngine;

public class Boss_Start : StateMachineBehaviour
{
    override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        FindObjectOfType<Boss>().StartCombat();
    }
}
