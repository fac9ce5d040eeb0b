/*
 * When the Player-tagged object first enters the trigger, the chest opens: it fires the Open
 * animation, shows the effects, waits three seconds and calls GameController's EndLevel, which
 * shows level selection.
 */
using UnityEngine;

namespace PirateGame
{
    public class LevelGoal : MonoBehaviour {

        public Animator anim;

        public GameObject effects;

        private static readonly int state_Open = Animator.StringToHash("Open");

        bool opened;

        void OnTriggerEnter(Collider other)
        {
            // opened stops a second entry from restarting the sequence.
            if (!opened && other.gameObject.CompareTag(GameTags.Player))
            {
                opened = true;
                StartCoroutine(EndLevelCoffreOpen());
            }
        }

        System.Collections.IEnumerator EndLevelCoffreOpen() {

            anim.SetTrigger(state_Open);
            effects.SetActive(true);
            
            yield return new WaitForSeconds(3f);
            
            GameController.Instance.EndLevel();
        }
    }
   
}
