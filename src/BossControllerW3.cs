/*
 * Runs a boss between BossW3.instance's left and right room markers, turns its model with DOTween
 * when its direction changes, and sends grounded state and velocities to the animator every frame.
 * Each turning method first kills any tween tagged BossRot, so only one rotation runs at a time.
 * The hurt zone's player-enter event raises isHit, and texture swaps show the hurt state. Die
 * plays the explosion, hides the model and ends the stage after two seconds.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

public class BossControllerW3 : MonoBehaviour
{
    #region static
    private static readonly int state_grounded = Animator.StringToHash("Grounded");
    private static readonly int state_VelocityX = Animator.StringToHash("VelocityX");
    private static readonly int state_VelocityXAbs = Animator.StringToHash("VelocityXAbs");
    private static readonly int state_VelocityY = Animator.StringToHash("VelocityY");
    #endregion

    public bool isControlled;

    public Rigidbody2D body;

    public Vector2 _velocity = new Vector2();

    public Material mat;
    public Texture tex1, tex2;

    public bool isHit = false;

    public float gravity = -25f;
    public float runSpeed = 8f;
    public int facing = 1;
    private Vector3 vel = Vector3.zero;
    private bool inHitPhase = true;
    public BoxCollider2D groundCheck;
    public bool isGrounded = false;
    public Animator anim;
    public Transform model;
    public GameObject bossExplode;
    public ParticlePlayer runParticle;
    public ParticlePlayer hurtParticle;
    public GameObject solCollider;

    public HurtEnnemy hurtZone;
    public Color hurtColor;
    public float jumpForce = 0;
    public ParticleSystem chargeParticles;
    public ParticleSystem burstParticles;

    public void Charge(bool isOn)
    {
        if (chargeParticles == null)
            return;

        if (isOn)
            chargeParticles.Play();
        else
            chargeParticles.Stop();
    }

    public void Explode()
    {
        if (burstParticles == null)
            return;

        // Emits 30 particles in one call, and does nothing when no burst system is assigned.
        burstParticles.Emit(30);
    }

    void Start()
    {
        mat.mainTexture = tex1;

        // BossW3.instance must exist before this Start runs. The first run leg heads to the left
        // marker.
        runTarget = BossW3.instance.bossRoomLeft;

        hurtZone.OnPlayerEnter += OnHit;

        // The target lies one unit to the left, so facing becomes -1 and the model turns to
        // leftAngle.
        StartCoroutine(OrientTo(transform.position - Vector3.right));
    }

    public void SetHurt(bool isHurt)
    {
        mat.mainTexture = isHurt ? tex2 : tex1;
    }

    private void OnHit(PlayerManager player)
    {
        // Only the first contact during a hit phase counts. Later contacts are ignored until isHit
        // is cleared.
        if (inHitPhase == true && isHit == false)
            isHit = true;
    }

    private Transform runTarget;
    public float rightAngle = 15;
    public float leftAngle = 155;
    public float facingAngle = 155;
    private float currentspeed = 0;

    private void Run()
    {
        OrientToVelocity(runTarget.position.x - transform.position.x > 0 ? 1 : -1);

        // Eases toward runSpeed in the facing direction by a deltaTime fraction each frame, so the
        // speed approaches full speed without snapping to it.
        currentspeed = Mathf.Lerp(currentspeed, runSpeed * facing, Time.deltaTime);

        if (!isfacing)
        {
            // On the frame the facing flips, the speed is reversed and halved: for example, 6
            // becomes -3.
            currentspeed = -(currentspeed / 2f);
        }

        body.velocity = new Vector2(currentspeed, body.velocity.y);

        // Within 0.2 units of the marker, the target swaps to the opposite marker, so the boss
        // runs back and forth.
        if (Mathf.Abs(runTarget.position.x - transform.position.x) < 0.2f)
        {
            runTarget = runTarget == BossW3.instance.bossRoomLeft ? BossW3.instance.bossRoomRight : BossW3.instance.bossRoomLeft;
        }
    }

    private bool isfacing = false;

    /// <summary>
    /// isfacing stays true when the direction is unchanged. On a change, it is false for that call,
    /// facing is updated, and a 0.5 s turn to rightAngle or leftAngle starts.
    /// </summary>
    private void OrientToVelocity(int tempFacing)
    {
        isfacing = true;

        if (tempFacing != facing)
        {
            isfacing = false;
            facing = tempFacing;
            float angle = 0;

            if (facing == 1)
                angle = rightAngle;
            else
                angle = leftAngle;

            List<Tween> rotTweens = DOTween.TweensById("BossRot");
            if (rotTweens != null)
            {
                for (int i = 0; i < rotTweens.Count; i++)
                {
                    rotTweens[i].Kill();
                }
            }

            model.DORotate(Vector3.up * angle, .5f, RotateMode.Fast).SetEase(Ease.OutCubic).SetId("BossRot");
            
        }
    }

    IEnumerator OrientTo(Vector3 pos)
    {
        // Facing is -1 when pos lies left of the boss. The coroutine waits for the turn tween to
        // finish before it ends.
        int tempFacing = transform.position.x > pos.x ? -1 : 1;
        isfacing = true;

        if (tempFacing != facing)
        {
            isfacing = false;
            facing = tempFacing;
            float angle = 0;

            if (facing == 1)
                angle = rightAngle;
            else
                angle = leftAngle;

            var rotTweens = DOTween.TweensById("BossRot");

            if (rotTweens != null)
            {
                for (int i = 0; i < rotTweens.Count; i++)
                {
                    rotTweens[i].Kill();
                }
            }

            yield return model.DORotate(Vector3.up * angle, .5f).SetEase(Ease.OutCubic).SetId("BossRot").WaitForCompletion();
        }

        yield return null;

    }

    void OrientToAngle(float angle)
    {
        // Angles above 90, as the default leftAngle of 155, count as facing left.
        facing = angle > 90f ? -1 : 1;

        var rotTweens = DOTween.TweensById("BossRot");

        if (rotTweens != null)
        {
            for (int i = 0; i < rotTweens.Count; i++)
            {
                rotTweens[i].Kill();
            }
        }

        model.DOLocalRotate(Vector3.up * angle, .5f).SetEase(Ease.OutCubic).SetId("BossRot");
    }

    // Update is called once per frame
    void Update()
    {

        // Builds the ground box from groundCheck's world position, offset and size, ignoring its
        // rotation and scale, and tests that box against the ground layers.
        isGrounded = Physics2D.OverlapArea(groundCheck.transform.position + (Vector3)groundCheck.offset - (Vector3)groundCheck.size / 2f, groundCheck.transform.position + (Vector3)groundCheck.offset + (Vector3)groundCheck.size / 2f, layerList.layers.ground) != null;

        // A zero deltaTime, as when the game is paused, would divide by zero, so in that case vel
        // keeps its previous value.
        if (Time.deltaTime > 0)
            vel = (body.transform.position - lastPos) / Time.deltaTime;

        SetAnimator();

        lastPos = body.transform.position;
    }

    void SetAnimator()
    {
        anim.SetBool(state_grounded, isGrounded);
        anim.SetFloat(state_VelocityX, body.velocity.x);
        anim.SetFloat(state_VelocityXAbs, Mathf.Abs(body.velocity.x));
        // Vertical speed comes from measured position change rather than the rigidbody.
        anim.SetFloat(state_VelocityY, vel.y);
    }

    public void ActivatePlayer()
    {
        Manager.MasterGame.player._states.activeInputs = true;
    }

    private void PlayBossMusic()
    {
        SoundManager.instance.bossMusic.Play();
    }

    private Vector3 lastPos;

    private IEnumerator Die()
    {
        yield return null;
        // The explosion turns to +90 or -90 degrees on y to match the side the boss faces.
        bossExplode.transform.localEulerAngles = facing == 1 ? Vector3.up * 90f : Vector3.up * -90f;
        bossExplode.SetActive(true);

        // The model is hidden only after the explosion has had a frame to appear.
        yield return new WaitForEndOfFrame();
        model.gameObject.SetActive(false);
        yield return new WaitForSeconds(2f);

        Manager.MasterGame.endStage();
    }
}
