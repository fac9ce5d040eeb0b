/*
 * Entering its animator state triggers the boss landing effects through BossW5.Land.
 */
using UnityEngine;
using DG.Tweening;

public class BossW5_Land : StateMachineBehaviour
{
    public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        BossW5.instance.Land();
    }
}
