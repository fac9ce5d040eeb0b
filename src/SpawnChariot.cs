/*
 * Holds the most recently awakened spawner in a static field. RespawnChariot reactivates a given
 * object after a delay of 3.5 s by default.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SpawnChariot : MonoBehaviour {

    public static SpawnChariot instance;

	void Awake () {
		instance = this;
	}

    public void RespawnChariot(GameObject chariot, float timeToWait = 3.5f) {
        // The coroutine runs on this spawner rather than on the chariot, so the wait goes on while
        // the chariot is inactive.
        StartCoroutine(RespawnChariotCoroutine(chariot, timeToWait));
    }

    IEnumerator RespawnChariotCoroutine(GameObject chariot, float timeToWait = 3.5f) {
        yield return new WaitForSeconds(timeToWait);
        Debug.Log("Respawning Chariot");
        if (chariot != null) {
            chariot.SetActive(true);
        }
    }

}
