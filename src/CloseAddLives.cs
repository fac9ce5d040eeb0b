using UnityEngine;

public class CloseAddLives : StateMachineBehaviour
{
    //OnStateExit is called when a transition ends and the state machine finishes evaluating this state
    override public void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        // Hides the shared panel held by WorldMapUI, not the animated object, so that panel must
        // exist whenever this state exits.
        WorldMapUI.Instance.AddLives.SetActive(false);
    }

}
