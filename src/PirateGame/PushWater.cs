/*
 * Cycles the water jets forever. After waitTime seconds every jet plays and pushCol is enabled,
 * and after betweenTime more seconds the jets stop and pushCol is disabled. One frame later a new
 * coroutine starts the next cycle.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using UnityEngine.Events;
using UnityEngine.UI;
using UnityEngine.AI;

namespace PirateGame
{
    public class PushWater : MonoBehaviour
    {

        public float waitTime;

        public float betweenTime;

        public ParticleSystem[] jets;

        public GameObject pushCol;

        private void Start() {
            StartCoroutine(PushPlayer());
        }

        private IEnumerator PushPlayer()
        {
            yield return new WaitForSeconds(waitTime);

            for (int a = 0; a < jets.Length; a++) 
            {
                jets[a].Play();
            }
            pushCol.SetActive(true);
            
            yield return new WaitForSeconds(betweenTime);

            for (int a = 0; a < jets.Length; a++) {
                jets[a].Stop();
            }
            pushCol.SetActive(false);
            yield return null;
            // The current coroutine ends right after this, so only one cycle runs at a time.
            StartCoroutine(PushPlayer());
        }
    }
}
