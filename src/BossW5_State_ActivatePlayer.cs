using UnityEngine;

public class BossW5_State_ActivatePlayer : StateMachineBehaviour
{
    override public void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        // Runs as the intro state ends and starts Phase1.
        BossW5.instance.ActivatePlayer();
    }
}
