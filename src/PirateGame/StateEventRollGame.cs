/*
 * Public hooks that act on the GameController singleton: they restore the time scale, show the
 * in-game UI, show the counter and hide level selection.
 */
using UnityEngine;

namespace PirateGame
{
    public class StateEventRollGame : MonoBehaviour
    {
        public void LaunchGame()
        {
            Time.timeScale = GameData.instance.GetTimeScale;
        }

        public void ActiveInGame()
        {
            GameController.Instance.InGame.SetActive(true);
        }

        public void ActiveCompteur()
        {
            GameController.Instance.Compteur.gameObject.SetActive(true);
            // The counter's Reset trigger fires only when the counter carries an Animator.
            if (GameController.Instance.Compteur.GetComponent<Animator>() != null)
            {
                GameController.Instance.Compteur.GetComponent<Animator>().SetTrigger("Reset");
            }
        }

        public void DisableSelection()
        {
            GameController.Instance.levelSelectionPanels.SetActive(false);
        }
    }
}
