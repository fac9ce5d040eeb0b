/*
 * Gives the player a single directional dash on the action button, driven by the PlayerManager on
 * the same object. Update clears the once-per-airtime flag on ground, walls, water or climbables
 * and, when the state flags allow, calls StartDashing, which sets isJumpDashing, starts effects
 * and runs the Dash coroutine. Dash moves the controller each frame until dashTime elapses, then
 * calls StopDashing. A wall, being hurt or OnBecameBlocked end the dash early through CancelDash.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

public class Janox : MonoBehaviour {
    private static readonly int state_RunMode = Animator.StringToHash("RunMode");
    private static readonly int state_Dash = Animator.StringToHash("isJumpDashing");

    public float dashTime = 0.3f;
    public float dashLoadTime = 0.15f;
    private float currentTime = 0.0f;
    private float currentLoadTime = 0f;

    // références
    private PlayerManager player;
    private bool isDashing;
    public AudioSource dashStartSound;
    public AudioSource dashLoopSound;
    private float startVolume;

    public float dashSpeed = 20f;

    float dashSpeedMultiplier = 2f;

    float animNb = 0f;


    public Transform dashParticle;
    public ParticleSystem dashLoopParticle;
    public Transform dashParticlePosition;

    public float dashParticleOffset = 12f;

    bool canDash = false;
    bool hasDashed = false;
    // Use this for initialization
    void Start() {
        player = GetComponent<PlayerManager>();
        if (dashLoopSound) {
            // Remembered so each dash can restore the loop volume after the previous dash faded it
            // to zero.
            startVolume = dashLoopSound.volume;
        }
        if (player.OnHurtEnter != null) {
            player.OnHurtEnter.AddListener(CancelDash);
        }
    }

    private void Update() {
        if (player._states.grounded || player._states.againstWall || player._states.inWater || player._states.isHanging || player._states.onLiane || player._states.onLadder || player._states.onBarreGym) {
            hasDashed = false;
        }
        // hasDashed allows one dash until a reset above; while grounded it clears every frame, so
        // dashes from the ground repeat.
        canDash = player._states.canPlay && !player._states.blocked && !player._states.isHanging && !player._states.isHanging && !player._states.isRolling && !player._states.onLadder && !isDashing && !hasDashed;
        if (player._inputs.actionTouchDown && canDash) {
            StartDashing();
        }
        if (isDashing && player._states.againstWall) {
            CancelDash();
        }
    }

    public void OnBecameBlocked() {
        CancelDash();
    }

    private void CancelDash() {
        // Stopping the coroutine first keeps Dash from moving the controller again or calling
        // StopDashing a second time.
        StopAllCoroutines();
        StopDashing();
    }

    // touch
    private void StartDashing() {
        if (dashLoopParticle) {
            dashLoopParticle.transform.position = dashParticlePosition.position - Vector3.forward;
            dashLoopParticle.Play(true);
        }
        if (dashStartSound) {
            dashStartSound.Play();
        }
        if (dashLoopSound) {
            // Kills a fade still running from the last StopDashing; otherwise its OnComplete would
            // stop this freshly started loop.
            dashLoopSound.DOKill();
            dashLoopSound.volume = startVolume;
            dashLoopSound.Play();
        }
        currentLoadTime = 0f;
        player._states.isJumpDashing = true;
        isDashing = true;
        currentTime = dashTime;
        player.anim.SetBool(state_Dash, true);
        StartCoroutine(Dash());
        hasDashed = true;
    }

    IEnumerator Dash() {

        float t = 0f;
        Vector2 move = new Vector2();
        // The tiny facing bias makes a neutral stick dash forward: h 0, v 0, facing 1 gives (0.01,
        // 0), normalized to (1, 0).
        Vector2 dir = new Vector2(player._inputs.h + 0.01f * player._states.facing, player._inputs.v);
        dir = dir.normalized;

        //pour ne pas mettre la particle loop qui repasse devant
        if (dashLoopParticle && dashParticle) {
            Ez.Pooly.Pooly.Spawn(dashParticle, dashParticlePosition.position - Vector3.forward * 2 + (Vector3)dir * dashParticleOffset, Quaternion.LookRotation(dir));
            dashLoopParticle.transform.forward = -dir;
        }
        while (isDashing && t < dashTime) {
            // At the default speed 20 over dashTime 0.3 s, the dash covers about 6 units along
            // dir, give or take the last frame.
            move = dir * dashSpeed * Time.deltaTime;
            player._controller.move(move);
            t += Time.deltaTime;
            yield return null;
        }
        StopDashing();
        yield return null;
    }

    private void StopDashing() {
        player.anim.SetBool(state_Dash, false);
        // The animator flag is cleared first, so a cancel while not dashing still resets it; the
        // rest runs only once per dash.
        if (!isDashing) {
            return;
        }
        if (dashLoopParticle) {
            dashLoopParticle.Stop(true);
        }
        player._states.blocked = false;
        isDashing = false;
        player._states.isJumpDashing = false;
        currentTime = 0.0f;
        if (dashLoopSound) {
            dashLoopSound.DOFade(0, 0.5f).OnComplete(() => {
                dashLoopSound.Stop();
            });
        }
    }
}
