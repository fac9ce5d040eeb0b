/*
 * Runs an enemy that wakes when the player enters wakeZone, turns toward the player, and is
 * stunned for stunnedTime seconds when hurt. Each LateUpdate moves the head and hit colliders
 * after the animated headTransform, then turns modelContainer toward the target. OnHurt and
 * Respawn switch energy between -1 and 1 and toggle the head collider, animator triggers and zzz
 * particles.
 */
using System;
using UnityEngine;

public class PlanteCarni : MonoBehaviour
{
    [Header("Dummies")]
    public Transform headTransform;

    public Transform headCol;
    public Transform hitCol;
    private Vector3 headPos;

    public DummyManager wakeZone;

    private Transform target;
    private bool isAwake;

    public Animator anim;
    private static readonly int state_Hit = Animator.StringToHash("Hit");
    private static readonly int state_Detect = Animator.StringToHash("Detect");
    private static readonly int state_Respawn = Animator.StringToHash("Respawn");
    public Transform modelContainer;
    private Vector2 hitOffset;

    private enemy ennemi;

    private bool isStunned;
    public float stunnedTime = 5f;
    public ParticleSystem zzz;

    private bool followTarget = true;

    private void Awake()
    {
        wakeZone.onTriggerEnterEvent += OnDetect;
        wakeZone.onTriggerExitEvent += OnLost;

        // Scene offset of the hit collider from the head collider, kept constant while both follow
        // the head.
        hitOffset = hitCol.position - headCol.position;
        
        ennemi = GetComponent<enemy>();

        ennemi.OnHurt += OnHurt;
    }

    private void Start()
    {
        transform.eulerAngles = Vector3.zero;
        transform.localScale = Vector3.one;
    }

    private void LateUpdate()
    {
        //HEAD
        if (headTransform != null && headCol != null && hitCol != null)
        {
            headPos = headTransform.position;
            // The head collider keeps its own z and takes only x and y from the animated head.
            headPos.z = headCol.position.z;
            headCol.position = headPos;

            hitCol.position = headPos + (Vector3) hitOffset;
        }

        //BODY
        if (isAwake && target != null && followTarget)
        {
            var direction = target.transform.position - transform.position;
            direction.y = 0;
            direction.Normalize();
            // With y zeroed the model turns only about the vertical axis; Slerp by deltaTime*2 at
            // 60 fps closes about 3% of the remaining turn each frame.
            modelContainer.rotation =
                Quaternion.Slerp(modelContainer.rotation, Quaternion.LookRotation(direction), Time.deltaTime * 2);
        }
    }

    private void OnHurt()
    {
        // Reacts only while energy is -1; setting 1 means hurts during the stun neither restart it
        // nor schedule a second Respawn.
        if (ennemi.energy == -1)
        {
            headCol.GetComponent<CircleCollider2D>().enabled = false;
            ennemi.energy = 1;
            anim.SetTrigger(state_Hit);
            followTarget = false;
            Invoke("Respawn",stunnedTime);
            if (zzz != null)
            {
                zzz.Play();
            }
        }
    }

    private void Respawn()
    {
        ennemi.energy = -1;
        anim.SetTrigger(state_Respawn);
        followTarget = true;
        headCol.GetComponent<CircleCollider2D>().enabled = true;
        if (zzz != null)
        {
            zzz.Stop();
        }
    }

    private void OnDetect(Collider2D other)
    {
        if (other.CompareTag("Player"))
        {
            target = other.transform;
            isAwake = true;
            anim.SetBool(state_Detect, true);
        }
    }

    private void OnLost(Collider2D other)
    {
        // Checking the stored target stops a different Player-tagged collider leaving from
        // clearing the current one.
        if (other.CompareTag("Player") && target == other.transform)
        {
            target = null;
            isAwake = false;
            anim.SetBool(state_Detect, false);
        }
    }
}
