/*
 * Rolling stone whose lethal collider is on only while the stone moves faster than deathSpeed, or
 * after TurnOn. On the manager's respawn event it returns to its start position and becomes
 * kinematic again. It also disarms its RocherRoulant by clearing activated and cancelling the
 * pending RocBoum invoke.
 */
using UnityEngine;

public class RollingStone : MonoBehaviour {

    Vector3 startPos;
    Rigidbody2D body;

    public CircleCollider2D deathCol;
    [HideInInspector] public RocherRoulant rocherRoulant;
    public float deathSpeed = 3;

	// Use this for initialization
	void Start ()
    {
        body = this.GetComponent<Rigidbody2D>();
        startPos = transform.position;
        Manager.MasterGame.OnRespawn += Reset;
        deathCol.enabled = false;
    }

    private void OnDestroy()
    {
        Manager.MasterGame.OnRespawn -= Reset;
    }

    private void Update()
    {
        // While kinematic the speed check is skipped, so the collider keeps the state set by
        // TurnOn or Reset.
        if (body.isKinematic) return;

        deathCol.enabled = (body.velocity.magnitude > deathSpeed);
    }

    public void TurnOn()
    {
        deathCol.enabled = true;
    }

    void Reset()
    {
        body.isKinematic = true;
        body.velocity = Vector2.zero;
        body.angularVelocity = 0;
        transform.position = startPos;
        if (rocherRoulant != null)
            rocherRoulant.activated = false;
        if (rocherRoulant != null) rocherRoulant.CancelInvoke("RocBoum");
        gameObject.tag = "Untagged";
        deathCol.enabled = false;
    }

}
