/*
 * Adds two abilities driven by the PlayerManager: a spinning helicopter glide while airborne with
 * jump held, and a sword attack on the action button. Update recomputes canHelicopter each frame,
 * swaps the GUI jump icon to match, enters or leaves helicopter mode, and drives the sword
 * animator parameters. Sword hits come from the weaponActive flag of the AttackEvents on the
 * animator object: while it is on, every frame damages whatever lies between swordStart and
 * swordEnd. activeSword copies that flag only at the end of Update, so the checks above it see the
 * previous frame's value.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

public class Mecaptain : MonoBehaviour {
    private static readonly int state_SwordTrig = Animator.StringToHash("SwordTrig");
    private static readonly int state_SwordHit = Animator.StringToHash("SwordHit");

    [Header("SwordInfo")]
    public Transform swordStart;
    public Transform swordEnd;
    public LayerMask hitLayers;
    bool activeSword = false;
    public ParticleSystem OnHitParticle;
    [Header("SwordHit")]
    public AudioSource swordHitSound;
    public bool swordActive = false;
    public AudioSource helicopterSound;
    private float helicopterVolume;
    public List<ParticleSystem> swordHitParticles = new List<ParticleSystem>();

    [Header("Helicopter")]
    public List<ParticleSystem> flyingParticles = new List<ParticleSystem>();
    public float overrideGravity = -2f;
    public float rotatespeed = 1080f;
    private PlayerManager player;
    private PlayerInfo info;
    private AttackEvents mecaptainEvents;

    void Start() {
        info = GetComponent<PlayerInfo>();
        player = GetComponent<PlayerManager>();
        mecaptainEvents = player.anim.GetComponent<AttackEvents>();
        if (mecaptainEvents != null) {
            mecaptainEvents.OnHit += SwordHit;
        }
        if (helicopterSound != null) {
            helicopterVolume = helicopterSound.volume;
        }
    }

    bool canSwordAttack {
        get {
            return player._states.canPlay && !player._states.isDucking && !player._states.isRolling && !player._states.blocked && !player._states.isHanging && !player._states.onLadder && !player._states.isHurt;
        }
    }

    void Update() {
        player._states.canHelicopter = player._states.canPlay && !player._states.grounded && !player._states.blocked && !player._states.isHanging && !player._states.inWater && !player._states.onLadder && player._states.jumpReleased && !player._states.againstWall;
        // The sprite is assigned only when it differs, so nothing is reassigned while the state
        // holds.
        if (GuiManager.instance.iconJump.sprite != info.alternateJumpIcon && player._states.canHelicopter) {
            GuiManager.instance.iconJump.sprite = info.alternateJumpIcon;
        } else if (GuiManager.instance.iconJump.sprite != GuiManager.instance.defaultJumpSprite && !player._states.canHelicopter) {
            GuiManager.instance.iconJump.sprite = GuiManager.instance.defaultJumpSprite;
        }

        // Holding jump calls FlyHelicopter every frame, but it only acts on entry; releasing jump
        // or losing canHelicopter leaves the mode once.
        if (player._inputs.jumpTouch && player._states.canHelicopter) {
            FlyHelicopter();
        } else if (player._states.isInHelicopterMode) {
            player._states.isInHelicopterMode = false;
            SetParticles(false, flyingParticles);
            player.flip(player._states.facing == 1, false);
            if (helicopterSound != null) {
                // With looping off, the current clip plays out and then stops.
                helicopterSound.loop = false;

            }
        }

        if (player._inputs.actionTouchDown && canSwordAttack) {
            SetParticles(true, swordHitParticles);
            // SwordTrig is set only for a press while the previous frame's weapon window was open;
            // SwordHit is true just on the frame of the press.
            if (activeSword) {
                player.anim.SetTrigger(state_SwordTrig);
            }
            player.anim.SetBool(state_SwordHit, true);
            if (swordHitSound != null) {
                swordHitSound.Play();
            }
        } else {
            player.anim.SetBool(state_SwordHit, false);
        }

        if (activeSword) {
            TestForEnnemies();
        }

        // Previous frame on and current flag off means the window just closed, so the particles
        // are stopped once.
        if (activeSword && !mecaptainEvents.weaponActive) {
            SetParticles(false, flyingParticles);
            SetParticles(false, swordHitParticles);
        }

        if (mecaptainEvents != null) {
            activeSword = mecaptainEvents.weaponActive;
        }
    }

    private void TestForEnnemies() {
        if (swordStart && swordEnd) {
            // OverlapAreaAll treats the two points as opposite corners of an axis-aligned
            // rectangle; each hit collider gets Hurt on every frame the window stays open.
            Collider2D[] cols = Physics2D.OverlapAreaAll(swordStart.position, swordEnd.position, hitLayers.value);
            if (cols != null && cols.Length > 0) {
                OnHitParticle.Play();
                for (int i = 0; i < cols.Length; i++) {
                    cols[i].SendMessage("Hurt", player, SendMessageOptions.DontRequireReceiver);
                }
            }
        }
    }

    private void SetParticles(bool activate, List<ParticleSystem> parts) {
        // Null entries are skipped.
        for (int i = 0; i < parts.Count; i++) {
            if (parts[i] != null) {
                if (activate) {
                    parts[i].Play();
                } else {
                    parts[i].Stop();
                }
            }
        }
    }

    void SwordHit() {
    }

    private void FlyHelicopter() {
        if (!player._states.isInHelicopterMode) {
            SetParticles(true, flyingParticles);
            player._states.isInHelicopterMode = true;
            player.model.transform.DOKill();
            Vector3 direction = player.model.transform.eulerAngles;
            direction.z = 0;
            // Keeps only the yaw, clearing any tilt before the spin.
            player.model.transform.eulerAngles = Vector3.up * player.model.transform.eulerAngles.y;
            // Entry spin: a speed-based tween turns 1080 degrees about world up at 1080 degrees
            // per second, about one second with an ease-in, then Rotate keeps spinning.
            player.model.transform.DORotate(Vector3.up * -rotatespeed, rotatespeed, RotateMode.WorldAxisAdd).SetSpeedBased().SetEase(Ease.InSine).OnComplete(() => {
                Rotate();
            });

            if (helicopterSound != null) {
                helicopterSound.Stop();
                helicopterSound.volume = 0;
                helicopterSound.loop = true;
                helicopterSound.Play();
                // Restarts the loop from silence and fades it up to half volume over 0.3 seconds.
                helicopterSound.DOFade(0.5f, 0.3f);
            }
        }
    }

    void Rotate() {
        // SetLoops(-1) repeats without end, one full -1080 degree turn per second at constant
        // speed, until the model's tweens are killed.
        player.model.transform.DORotate(Vector3.up * -rotatespeed, 1f, RotateMode.WorldAxisAdd).SetLoops(-1).SetEase(Ease.Linear);
    }

}
