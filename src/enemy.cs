using System;
using DG.Tweening;
using UnityEngine;

/// <summary>
/// Common enemy: walks along its facing, turns at walls and ledge ends while autoFlip is on, and
/// dies once its energy runs out. An energy of -1 cannot be counted down: a hit only raises OnHurt.
/// </summary>
public class enemy : MonoBehaviour
{
    public static event Action<GameObject> OnDest;
    /// <summary>
    /// The level's total, set by Manager at level start.
    /// </summary>
    public static int ennemyCount;

    public event Action OnHurt;

    public int energy = 1;
    public bool walking = true;
    public bool autoFlip = true;
    public int facing = 1;
    public float speed = 2f;
    public Transform model;
    public float rightAngle = 90f;
    public float leftAngle = -90f;
    public float flipTime = 0.2f;
    /// <summary>
    /// A sword sends Hurt every frame it overlaps: one hit counts per hurtTime.
    /// </summary>
    public float hurtTime = 0.5f;
    public GameObject deathParticle;

    private Rigidbody2D body;
    private Collider2D col;
    private bool isDead;
    private float lastHurt = float.MinValue;

    private void Awake()
    {
        body = GetComponent<Rigidbody2D>();
        col = GetComponent<Collider2D>();
        // The weak spots: the player touching one, or a weapon sending it Hurt, hurts this enemy.
        foreach (HurtEnnemy zone in GetComponentsInChildren<HurtEnnemy>(true))
        {
            zone.OnPlayerEnter += Hurt;
        }
    }

    private void FixedUpdate()
    {
        if (isDead || body == null)
            return;

        if (autoFlip && walking && col != null && (WallAhead() || (Grounded() && !GroundAhead())))
            flip();

        body.velocity = new Vector2(walking ? speed * facing : 0f, body.velocity.y);
    }

    bool WallAhead()
    {
        Bounds b = col.bounds;
        return Physics2D.Raycast(b.center, Vector2.right * facing, b.extents.x + 0.1f, layerList.layers.ground);
    }

    bool Grounded()
    {
        Bounds b = col.bounds;
        return Physics2D.Raycast(b.center, Vector2.down, b.extents.y + 0.1f, layerList.layers.ground);
    }

    bool GroundAhead()
    {
        Bounds b = col.bounds;
        Vector2 front = new Vector2(b.center.x + (b.extents.x + 0.1f) * facing, b.center.y);
        return Physics2D.Raycast(front, Vector2.down, b.extents.y + 0.5f, layerList.layers.ground);
    }

    /// <summary>
    /// Turns the enemy around. While autoFlip is off only a forced flip counts, and the model is
    /// left to the caller.
    /// </summary>
    public void flip(bool force = false)
    {
        if (!autoFlip && !force)
            return;

        facing = -facing;
        if (autoFlip && model != null)
        {
            Vector3 angles = model.localEulerAngles;
            angles.y = facing == 1 ? rightAngle : leftAngle;
            model.DOKill();
            model.DOLocalRotate(angles, flipTime);
        }
    }

    public void Hurt(PlayerManager player = null)
    {
        if (isDead || Time.time - lastHurt < hurtTime)
            return;
        lastHurt = Time.time;

        if (energy == -1)
        {
            if (OnHurt != null) OnHurt();
            return;
        }

        energy--;
        if (OnHurt != null) OnHurt();
        if (energy <= 0)
            die();
    }

    /// <summary>
    /// OnDest is what counts the kill: Manager adds it to the level and to the HUD.
    /// </summary>
    public void die()
    {
        if (isDead)
            return;
        isDead = true;

        if (deathParticle != null)
            Instantiate(deathParticle, transform.position, Quaternion.identity);

        if (OnDest != null) OnDest(gameObject);
        Destroy(gameObject);
    }
}
