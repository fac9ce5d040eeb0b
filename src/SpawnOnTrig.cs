/*
 * Spawns SpawnObject from the pool at this position whenever a collider on layer 8 enters the
 * trigger.
 */
using UnityEngine;
using Ez.Pooly;

public class SpawnOnTrig : MonoBehaviour {

    public Transform SpawnObject;

    private void OnTriggerEnter2D(Collider2D other) {
        if (other.gameObject.layer == 8) {
            Pooly.Spawn(SpawnObject, transform.position, SpawnObject.rotation);
        }
    }
}
