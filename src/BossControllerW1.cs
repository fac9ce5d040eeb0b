/*
 * Declares no methods and only exposes a boss's body, velocity, hit and ground colliders,
 * animator, model, effect references and gravity value as public fields.
 */
using UnityEngine;


public class BossControllerW1 : MonoBehaviour
{
    public bool isControlled;

    public Rigidbody2D body;

    public Vector2 _velocity = new Vector2();

    public BoxCollider2D hitZone;
    public BoxCollider2D groundCheck;
    public BoxCollider2D swordCol;

    public bool isGrounded = false;
    public Animator anim;
    public Transform model;
    public GameObject bossExplode;
    public ParticlePlayer runParticle;
    public ParticlePlayer hurtParticle;
    public ParticlePlayer stunnedParticle;
    public GameObject solCollider;

    public float gravity = -25f;
    
}
