/*
 * Makes any live BossW2 or BossW4 singleton jump to its next position when this animator state is
 * first entered.
 */
using UnityEngine;

public class BossW2_State_JumpToNextPos : StateMachineBehaviour
{

    /// <summary>
    /// Never reset, so re-entering the state triggers nothing.
    /// </summary>
    bool activated;
    public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        if (activated == false)
        {
            activated = true;

            if (BossW2.instance)
            {
                BossW2.instance.JumpNext();
            }

            if (BossW4.instance)
            {
                BossW4.instance.JumpNext();
            }
        }
    }
}
