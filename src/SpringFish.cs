/*
 * Swims a fish between random points inside its BoxCollider2D area and lunges at the player on
 * sight. TurnToNextTarget picks a point and MoveToTarget tweens there, and its completion calls
 * TurnToNextTarget again, forming a loop. While the player stays in lookFrustrum after the
 * cooldown, ChargeAndAttack kills those tweens and aims at the player. It dashes only if the
 * landing point lies in water, then sets a 1.5 second cooldown and restarts the wander loop.
 */
using UnityEngine;
using DG.Tweening;
using System.Collections;

public class SpringFish : MonoBehaviour
{

    public bool useArea;
    public bool Attack;

    public float speed = 2;
    public float attackSpeed = 8;
    public float turnTime = 2;
    public float flipDuration = 0.8f;

    BoxCollider2D col;
    Vector3 target;
    Transform playerTarget;
    public GameObject fish;
    public Transform model;
    float initRotation;
    public Vector2 mult;
    public Vector3 offset;
    bool isAttacking;
    bool playerInSight;
    public AnimationCurve loadCurve;

    public DummyManager lookFrustrum;
    float attackTimer;
    bool lookAtTargetOnUpdate;
    Collider2D myWater;
    Animator anim;

    public AudioSource chargeSound, attackSound;

    // Use this for initialization
    void Start()
    {
        col = GetComponent<BoxCollider2D>();
        if (col == null)
            useArea = false;

        initRotation = model.localEulerAngles.y;

        TurnToNextTarget();

        Collider2D[] cols = Physics2D.OverlapPointAll(transform.position, 1 << 25);
        for (int i = 0; i < cols.Length; i++)
        {
            if (cols[i].CompareTag("Water"))
            {
                myWater = cols[i];
                break;
            }
        }

        anim = GetComponentInChildren<Animator>();
        lookFrustrum.onTriggerStayEvent += OnPlayerStayInSight;
    }

    private void OnPlayerStayInSight(Collider2D other)
    {
        // The stay event fires repeatedly, so attackTimer and isAttacking allow only one charge at
        // a time and a pause between charges.
        if (other.CompareTag("Player") && attackTimer <= 0 && !isAttacking)
        {
            playerTarget = other.transform;
            StartCoroutine(ChargeAndAttack());
        }
    }

    void Update()
    {
        if (attackTimer > 0)
            attackTimer -= Time.deltaTime;

        // Slerp by deltaTime closes only part of the gap each frame, so the fish turns gradually
        // toward the player during the wind-up.
        if (playerTarget != null && lookAtTargetOnUpdate)
        {
            Vector3 lookDir = (playerTarget.position - fish.transform.position).normalized;
            Quaternion finalRot = Quaternion.LookRotation(lookDir);
            fish.transform.rotation = Quaternion.Slerp(fish.transform.rotation, finalRot, Time.deltaTime);
        }
    }

    void TurnToNextTarget()
    {
        // mult holds a sign of -1 or 1 per axis, since Random.Range(0, 2) yields 0 or 1 and (r -
        // 0.5) * 2 maps that to -1 or 1. A zero x means no earlier target, so both axes are
        // random; otherwise x alternates and the fish switches sides.
        if (mult.x == 0)
        {
            mult = new Vector2((Random.Range(0, 2) - 0.5f) * 2, (Random.Range(0, 2) - 0.5f) * 2);
        }
        else
        {
            mult = new Vector2(-mult.x, (Random.Range(0, 2) - 0.5f) * 2);
        }

        // For example, size 8x4 with mult (1,-1) puts x between 2 and 4 and y between -2 and 0,
        // before the collider offset is added.
        offset = new Vector3(Random.Range(col.size.x / 4, col.size.x / 2) * mult.x, Random.Range(0, col.size.y / 2) * mult.y, 0) + (Vector3)col.offset;
        target = transform.position + offset;
        float rY = initRotation;
        if (target.x < fish.transform.position.x)
        {
            rY = -rY;
        }
        model.DOLocalRotate(Vector3.up * rY, turnTime, RotateMode.Fast).SetEase(Ease.InOutSine); ;
        MoveToTarget();
    }

    IEnumerator ChargeAndAttack()
    {
        isAttacking = true;

        if (chargeSound)
            chargeSound.Play();

        // Killing without completing keeps MoveToTarget's OnComplete from starting a new wander in
        // the middle of the attack.
        model.DOKill();
        fish.transform.DOKill();
        anim.SetTrigger("Attack");

        lookAtTargetOnUpdate = true;
        yield return model.DOLocalRotate(Vector3.up * 25, 1, RotateMode.Fast).SetEase(loadCurve).WaitForCompletion();

        Vector3 lookDir = (playerTarget.position - fish.transform.position).normalized;
        Quaternion finalRot = Quaternion.LookRotation(lookDir);

        // Aims one unit past the player; if something on layer 8 blocks the line, the point is
        // pulled back to one unit before the hit.
        Vector3 attackPos = playerTarget.position + lookDir;

        RaycastHit2D hit = Physics2D.Linecast(fish.transform.position, attackPos, 1 << 8);
        if (hit)
        {
            attackPos = (Vector3)hit.point - lookDir;
        }

        lookAtTargetOnUpdate = false;

        bool targetPosInWater = false;

        Collider2D[] cols = Physics2D.OverlapPointAll(attackPos, (1 << 25));
        foreach (Collider2D c in cols)
        {
            if (c.CompareTag("Water"))
            {
                targetPosInWater = true;
                break;
            }
        }

        #region Fish Attack
        if (targetPosInWater)
        {
            anim.SetTrigger("Next");
            attackPos.z = fish.transform.position.z;

            if (attackSound)
                attackSound.Play();

            // SetSpeedBased makes attackSpeed units per second, so the dash takes longer over a
            // longer distance.
            yield return fish.transform.DOMove(attackPos, attackSpeed).SetSpeedBased(true).SetEase(Ease.OutQuad).WaitForCompletion();

            anim.SetTrigger("Next");
        }
        #endregion

        isAttacking = false;
        attackTimer = 1.5f;
        playerTarget = null;
        TurnToNextTarget();
    }

    #region Go To Random Target
    void MoveToTarget()
    {
        fish.transform.DOMove(target, speed).SetSpeedBased(true).SetEase(Ease.InOutSine).OnComplete(() => { TurnToNextTarget(); });

        Vector3 lookDir = (target - fish.transform.position).normalized;
        Quaternion finalRot = Quaternion.LookRotation(lookDir);
        fish.transform.DORotateQuaternion(finalRot, flipDuration).SetEase(Ease.InOutSine);
    }

    #endregion
}
