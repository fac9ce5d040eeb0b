/*
 * Holds only public fields for a boss: body, velocity, two ground checks, head, animator, model,
 * effects, a hurt zone, a rotation pivot, a hand and gravity. It defines no methods.
 */
using UnityEngine;

public class BossControllerW2 : MonoBehaviour
{
    public bool isControlled;

    public Rigidbody2D body;

    public Vector2 _velocity = new Vector2();


    public BoxCollider2D groundCheck;
    public BoxCollider2D lowGroundCheck;

    public bool isGrounded = false;
    public Transform head;
    public Animator anim;
    public Transform model; 
    public GameObject bossExplode;
    public ParticlePlayer runParticle;
    public ParticlePlayer hurtParticle;
    public GameObject solCollider;

    public HurtEnnemy hurtZone;
    public GameObject hitParticle;

    public Transform rotationPivot;
    public Transform leftHand;

    public float gravity = -25f;
}
