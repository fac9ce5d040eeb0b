/*
 * Calls GuiManager.CasqueRestart on every frame that this animator state updates.
 */
using UnityEngine;

public class StateToCasqueRestart : StateMachineBehaviour {

    public override void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        GuiManager.instance.CasqueRestart();
    }
}
