/*
 * When the animator enters this state, restartToCheckPoint picks the path. If set, it hides the
 * counter and triggers the checkpoint animation. Otherwise it freezes time and restarts the level.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class StateToRestart : StateMachineBehaviour {

    /// <summary>
    /// Serialized on the behaviour, so each animator state that uses it can set its own value.
    /// </summary>
    public bool restartToCheckPoint = false;

    public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        if (restartToCheckPoint)
        {
            GuiManager.instance.Compteur.SetActive(false);
            GuiManager.instance.animatorCasqueUI.SetTrigger("checkpoint");
        }
        else
        {
            Time.timeScale = 0;
            GuiManager.instance.RestartLevel();
        }
    }
}
