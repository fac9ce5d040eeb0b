/*
 * Public hooks with no callers in these files; they enable the player or switch on GuiManager's
 * in-game and counter objects.
 */
using UnityEngine;

public class StateEvent : MonoBehaviour {

    public void LaunchGame()
    {
        Manager.MasterGame.EnablePlayer();
    }

    public void ActiveInGame()
    {
        GuiManager.instance.InGame.gameObject.SetActive(true);
    }

    public void ActiveCompteur()
    {
        GuiManager.instance.Compteur.gameObject.SetActive(true);
        // Reset is triggered only when the counter has an Animator.
        if (GuiManager.instance.Compteur.GetComponent<Animator>() != null)
        {
            GuiManager.instance.Compteur.GetComponent<Animator>().SetTrigger("Reset");
        }
    }
}
