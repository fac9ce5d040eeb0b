/*
 * Entering its animator state copies isAiming into the boss grapple.
 */
using UnityEngine;

public class BossW5_ToggleAim : StateMachineBehaviour
{
    public bool isAiming;
    public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        BossW5.instance.grapple.isAiming = isAiming;
    }
}
