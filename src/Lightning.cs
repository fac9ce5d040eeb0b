/*
 * Strikes enemies within the circle collider's radius every 0.2 seconds, either for the object's
 * whole life when unlimited is set or between StartLightningBolt and StopLightningBolt. Each pass
 * sends Hurt, with the owning player, to every overlapping collider that has a HurtEnnemy, and
 * aims the first idle bolt at it.
 */
using DigitalRuby.ThunderAndLightning;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Lightning : MonoBehaviour {
    public LightningBoltPrefabScript[] lightnings;

    public bool unlimited;
    private bool active;

    CircleCollider2D col;

    public LayerMask mask;

    PlayerManager player;

    private WaitForSeconds w = new WaitForSeconds(0.2f);

    private void Start() {
        player = GetComponentInParent<PlayerManager>();
        col = GetComponent<CircleCollider2D>();
        // The collider is only read for its radius, so it is disabled to keep it out of physics.
        col.enabled = false;
        for (int i = 0; i < lightnings.Length; i++) {
            // Bolts are detached so they stay where they strike instead of following the player.
            lightnings[i].transform.SetParent(null);

        }
        if (unlimited) {
            StartCoroutine(LightningBolt());
        }
    }

    IEnumerator LightningBolt() {
        while (unlimited || active) {
            // Radius is scaled by lossyScale's x, e.g. radius 2 with scale (1,1,1) gives 2.
            Collider2D[] cols = Physics2D.OverlapCircleAll(transform.position, col.radius * col.transform.lossyScale.x, mask.value);
            for (int i = 0; i < cols.Length; i++) {
                if (cols[i] != null && cols[i].GetComponent<HurtEnnemy>() != null) {
                    cols[i].SendMessage("Hurt", player, SendMessageOptions.DontRequireReceiver);
                    for (int s = 0; s < lightnings.Length; s++) {
                        // If every bolt is still active, the enemy is hurt with no bolt shown.
                        if (!lightnings[s].gameObject.activeInHierarchy) {
                            lightnings[s].Destination.transform.position = cols[i].transform.position;
                            lightnings[s].gameObject.SetActive(true);
                            break;
                        }
                    }

                    // Waiting after each hit spreads strikes out: three enemies make one pass last
                    // 0.8 seconds.
                    yield return w;
                }
            }
            yield return w;
        }
    }
    public void StartLightningBolt() {
        active = true;
        // A loop already running is stopped first, so only one strikes.
        StopAllCoroutines();
        StartCoroutine(LightningBolt());
    }

    public void StopLightningBolt() {
        active = false;
    }
}
