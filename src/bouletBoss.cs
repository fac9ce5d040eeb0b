/*
 * Projectile that spawns a start effect 2 units back on z and, after 3 s or on touching the player
 * hurt zone or ground, spawns an end effect and destroys itself. Touching the hurt zone also plays
 * laugh2Sound on the BossW1 held in Boss.instance.
 */
using Ez.Pooly;
using UnityEngine;
using DG.Tweening;

public class bouletBoss : MonoBehaviour {

    public GameObject explosionStart;
    public GameObject explosionEnd;

    void Start() {
        Invoke("Detruire", 3);

        Instantiate(explosionStart, transform.position - Vector3.forward * 2f, transform.rotation);
    }

    void Detruire() {
        Instantiate(explosionEnd, transform.position, transform.rotation);
        Destroy(gameObject);
    }


    void OnTriggerEnter2D(Collider2D other) {
        if (other.gameObject.layer == LayerMask.NameToLayer("playerHurtZone")) {
            BossW1 boss = (BossW1)Boss.instance;
            boss.laugh2Sound.Play();
        }
        if (other.gameObject.layer == LayerMask.NameToLayer("playerHurtZone") || other.gameObject.layer == LayerMask.NameToLayer("ground")) {
            Detruire();
        }
    }

}
