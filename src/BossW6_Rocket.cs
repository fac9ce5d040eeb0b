/*
 * Homing projectile reused through the pool: on enable it schedules its own despawn after 10 s and
 * turns on its collider after 1 s. Each physics step turns it toward the player and drives it
 * along its up axis. Touching the player hurt zone, ground or a one-way collider, any collision,
 * or a call to Hurt all end in Kill, which spawns the explosion and despawns it.
 */
using UnityEngine;
using Ez.Pooly;
using DG.Tweening;

public class BossW6_Rocket : MonoBehaviour {
    
    Rigidbody2D body;
    Collider2D col;

    [Header("Explosion")]
    public Transform explosionPrefab;

    [Header("Direction")]
    public float moveSpeed = 5f;
    public float rotateSpeed = 60f;



    private void Awake() {
        body = GetComponent<Rigidbody2D>();
        col = GetComponent<Collider2D>();
        // The collider stays off until EnableCol runs, and OnDisable turns it off again for the
        // next reuse.
        col.enabled = false;
    }

    private void OnEnable() {
        Invoke("Kill", 10);
        Invoke("EnableCol", 1);
    }

    private void OnDisable() {
        col.enabled = false;
    }

    void EnableCol() {
        col.enabled = true;
    }

    void FixedUpdate() {
        if (Manager.MasterGame.player != null) {
            Vector2 dir = (Vector2)Manager.MasterGame.player.transform.position - (Vector2)transform.position;
            // Dot with the right axis: positive means the player is to the right. A rocket
            // pointing up with the player to its right turns clockwise by 60 × 0.02 = 1.2 degrees
            // per step at the default fixed step.
            float crossProd = Vector2.Dot(transform.right, dir);
            if (crossProd > 0) {
                body.MoveRotation(body.rotation - rotateSpeed * Time.fixedDeltaTime);
            }
            else if (crossProd < 0) {
                body.MoveRotation(body.rotation + rotateSpeed * Time.fixedDeltaTime);
            }

            body.velocity = transform.up * moveSpeed;
        }
    }
    
    private void OnTriggerEnter2D(Collider2D other) {
        if (other.gameObject.layer == LayerMask.NameToLayer("playerHurtZone")) {
            Kill();
        }
        if(other.gameObject.layer == LayerMask.NameToLayer("ground") || other.gameObject.layer == LayerMask.NameToLayer("oneWayCollider")) {
            Kill();
        }
    }
    
    private void OnCollisionEnter2D(Collision2D col) {
        // An enemy hit is hurt before the rocket is despawned.
        if (col.gameObject.GetComponent<enemy>() != null) {
            col.gameObject.GetComponent<enemy>().Hurt();
            Debug.Log("enemy");
            Kill();
            return;
        }
        Kill();
    }
    
    public void Hurt(PlayerManager player = null) {
        Kill();
    }

    void Kill() {
        // Pending invokes are cancelled first, and the active check keeps a second Kill from
        // spawning another explosion or despawning twice.
        CancelInvoke();
        if (!gameObject.activeSelf)
            return;
        if (explosionPrefab) Pooly.Spawn(explosionPrefab, transform.position, Quaternion.identity);
        Pooly.Despawn(transform);
    }
}
