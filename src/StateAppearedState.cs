/*
 * When the animator enters this state, it starts the end-of-stage animations, but only if a
 * GuiManager instance exists.
 */
using UnityEngine;

public class StateAppearedState : StateMachineBehaviour
{

    public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        if (GuiManager.instance != null)
        {
            GuiManager.instance.LaunchEndStageAnims();
        }
    }
}
