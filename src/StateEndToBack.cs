/*
 * When the animator leaves this state, it calls GuiManager.GoodToMap.
 */
using UnityEngine;

public class StateEndToBack : StateMachineBehaviour {

    public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        GuiManager.instance.GoodToMap();
    }
}
