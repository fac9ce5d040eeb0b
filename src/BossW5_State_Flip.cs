/*
 * Leaving its animator state turns the boss to face the opposite way.
 */
using UnityEngine;
using DG.Tweening;

public class BossW5_State_Flip : StateMachineBehaviour
{
    public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        BossW5.instance.Flip();
    }
}
