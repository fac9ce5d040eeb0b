/*
 * Runs one boss fight as a chain of coroutines. The player entering the trigger starts MainFight,
 * which frames the arena with CamSurBoss and then waits for hasStarted. After that it loops
 * through run, throw and stun phases until hits reaches lives, then calls Die. Update runs every
 * frame alongside the coroutines: it feeds the animator the boss's grounded state and measured
 * velocity, and it registers a hit when the player touches hitZone. The flags isHit, jump, death
 * and hasStarted are shared with the animator's state behaviours, which set or clear them, and the
 * coroutines wait on them. OnRespawn stops everything and builds a fresh boss.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

/// <summary>
/// Drives the W1 boss fight: the player entering the trigger starts the intro, and once Boss_Start
/// has started the fight the boss runs from wall to wall, throwing fireballs at the player at each
/// wall. A hit (the player touching hitZone) stuns it until the animator clears isHit, then it jumps
/// to the wall farther from the player and runs faster. After the last hit it dies and the stage
/// ends.
/// </summary>
public class BossW1 : Boss
{
    /// <summary>
    /// Parameter hashes are computed once, so the animator is not looked up by string every frame.
    /// </summary>
    private static readonly int state_grounded = Animator.StringToHash("Grounded");
    private static readonly int state_VelocityXAbs = Animator.StringToHash("VelocityXAbs");
    private static readonly int state_VelocityY = Animator.StringToHash("VelocityY");
    private static readonly int state_Next = Animator.StringToHash("Next");
    private static readonly int state_Hit = Animator.StringToHash("Hit");
    private static readonly int state_Jump = Animator.StringToHash("Jump");
    private static readonly int state_Throw = Animator.StringToHash("Throw");
    private static readonly int state_Death = Animator.StringToHash("Death");

    /// <summary>
    /// isActive blocks the trigger from starting a second MainFight. inHitPhase allows Update to
    /// register a hit, and only OnHit and Die turn it off.
    /// </summary>
    private bool isActive = false;
    private bool inHitPhase = false;
    private CameraController cam;

    [Header("Boss Definition")]
    public GameObject bossPrefab;
    public BossControllerW1 boss;
    public int lives = 3;
    /// <summary>
    /// hits counts the hits landed so far. The fight ends when it reaches lives, so with the
    /// default of 3 the third hit kills the boss instead of stunning it.
    /// </summary>
    private int hits = 0;
    /// <summary>
    /// facing is 1 when the model faces +x and -1 when it faces -x. OrientTo changes it and uses it
    /// to pick rightAngle or leftAngle.
    /// </summary>
    public int facing = 1;
    public float rightAngle = 15;
    public float leftAngle = 155;
    public float runSpeed = 6f;
    public float jumpHeight = 5f;
    public float jumpDuration = 1.2f;
    private Transform runTarget;
    /// <summary>
    /// vel is measured from how the transform moved between frames, not read from the rigidbody.
    /// The body is kinematic, and the boss is moved by setting its position and by tweens.
    /// </summary>
    private Vector3 vel;
    private Vector3 lastPos;

    [Header("Objects and Dummies")]
    public Transform startPos;
    public BoxCollider2D startCamZone;
    public GameObject porte;
    public GameObject[] levelCamZones;

    [Header("Fireballs")]
    public GameObject bouletPrefab;
    public Transform bouletStart;
    public float bouletSpeed = 10f;
    public int nbBoulets = 3;
    public float timeBetweenBoulets = 0.4f;

    [Header("Sounds")]
    public AudioSource hurtSound;
    public AudioSource laugh2Sound;

    private void Start()
    {
        SpawnBoss();
        // The handler is removed again in OnDestroy, so a destroyed boss is never called on
        // respawn.
        if (Manager.MasterGame) Manager.MasterGame.OnRespawn += OnRespawn;
    }

    private void OnDestroy()
    {
        if (instance == this) instance = null;
        if (Manager.MasterGame) Manager.MasterGame.OnRespawn -= OnRespawn;
    }

    private void SpawnBoss()
    {
        GameObject bossInstance = Instantiate(bossPrefab, startPos.position, bossPrefab.transform.rotation);
        bossInstance.transform.SetParent(transform);
        boss = bossInstance.GetComponentInChildren<BossControllerW1>();
        // The body is made kinematic so physics does not push the boss around while Run and DOJump
        // set its position directly.
        boss.body.isKinematic = true;
        // lastPos is reset to the spawn point so the first Update does not measure a jump from the
        // old boss's position as velocity.
        lastPos = boss.transform.position;
        facing = 1;
        // The target is one unit to the left of the boss, so OrientTo sets facing to -1 and turns
        // the model to leftAngle.
        StartCoroutine(OrientTo(boss.transform.position - Vector3.right));
    }

    /// <summary>
    /// Puts the arena back as it was before the trigger and replaces the boss with a fresh one.
    /// </summary>
    private void OnRespawn()
    {
        // Stops all running coroutines on this component (MainFight, a throw or a stun) before the
        // flags are cleared, so none of them resumes with stale state.
        StopAllCoroutines();
        hasStarted = false;
        isHit = false;
        death = false;
        jump = false;
        inHitPhase = false;
        hits = 0;
        isActive = false;
        // Reverses what CamSurBoss did: turns the level camera zones back on and restores the
        // camera's original zoom range and free horizontal movement.
        if (levelCamZones != null)
        {
            for (int i = 0; i < levelCamZones.Length; i++)
            {
                levelCamZones[i].SetActive(true);
            }
        }
        if (cam != null)
        {
            cam.enabled = true;
            cam.MinimumZoom = cam.originMinZoom;
            cam.MaximumZoom = cam.originMaxZoom;
            cam.ForceCurrentZoom(cam.originMinZoom);
            cam.ConstraintX = false;
        }
        if (porte != null) porte.SetActive(false);
        if (boss != null)
        {
            // Kills any jump or move tweens still running on the old transform before the boss is
            // destroyed and a new one is spawned at startPos.
            boss.transform.DOKill();
            Destroy(boss.gameObject);
            SpawnBoss();
        }
    }

    void OnTriggerEnter2D(Collider2D other)
    {
        if (!isActive && other.CompareTag("Player"))
        {
            isActive = true;
            StartCoroutine(MainFight());
        }
    }

    private void Update()
    {
        if (boss == null) return;
        // The boss counts as grounded when any ground-layer collider overlaps the groundCheck box.
        // The box is built from its centre (position plus offset), minus and plus half its size.
        boss.isGrounded = Physics2D.OverlapArea((Vector2)boss.groundCheck.transform.position + boss.groundCheck.offset - boss.groundCheck.size / 2, (Vector2)boss.groundCheck.transform.position + boss.groundCheck.offset + boss.groundCheck.size / 2, layerList.layers.ground) != null;
        // When time is paused, deltaTime is 0. Skipping the division then leaves vel at its last
        // value instead of dividing by zero.
        if (Time.deltaTime > 0)
        {
            vel = (boss.transform.position - lastPos) / Time.deltaTime;
        }
        lastPos = boss.transform.position;
        boss.anim.SetBool(state_grounded, boss.isGrounded);
        boss.anim.SetFloat(state_VelocityXAbs, Mathf.Abs(vel.x));
        boss.anim.SetFloat(state_VelocityY, vel.y);

        // A hit counts only during a hit phase and not while the boss is already stunned, so
        // staying in contact does not add more hits.
        if (inHitPhase && !isHit && PlayerInHitZone())
        {
            OnHit();
        }
    }

    bool PlayerInHitZone()
    {
        // Returns false when there is no player or when hitZone is disabled. Die disables it, so a
        // dead boss cannot be hit.
        if (!Manager.MasterGame || !Manager.MasterGame.player || !boss.hitZone.enabled) return false;
        Collider2D playerCol = Manager.MasterGame.player.GetComponent<Collider2D>();
        return playerCol != null && boss.hitZone.IsTouching(playerCol);
    }

    void OnHit()
    {
        // isHit stays true until the animator's Hit state clears it. MainFight and ThrowBoulets
        // stop their current step when they see it.
        isHit = true;
        inHitPhase = false;
        hits++;
        if (hurtSound) hurtSound.Play();
        boss.hurtParticle.activate();
    }

    IEnumerator MainFight()
    {
        yield return StartCoroutine(CamSurBoss(startCamZone));
        while (!hasStarted)
        {
            yield return null;
        }
        runTarget = bossRoomLeft;
        // Each pass opens a hit phase and runs toward runTarget. If the boss arrives unhit, it
        // flips runTarget to the other wall and throws. If it was hit, it is stunned, unless that
        // was the last hit, in which case the loop ends.
        while (hits < lives)
        {
            inHitPhase = true;
            boss.runParticle.activate();
            // The boss counts as having arrived within 0.05 units on x. Run's clamped step can
            // land exactly on the target, so the loop ends.
            while (!isHit && Mathf.Abs(runTarget.position.x - boss.transform.position.x) > 0.05f)
            {
                // Speed grows by a quarter of runSpeed per hit taken. With runSpeed 6 it is 6,
                // then 7.5, then 9.
                Run(runSpeed * (1 + 0.25f * hits));
                yield return null;
            }
            boss.runParticle.deactivate();
            if (!isHit)
            {
                runTarget = (runTarget == bossRoomLeft) ? bossRoomRight : bossRoomLeft;
                yield return StartCoroutine(ThrowBoulets());
            }
            if (isHit && hits < lives)
            {
                yield return StartCoroutine(Stunned());
            }
        }
        yield return StartCoroutine(Die());
    }

    void Run(float speed)
    {
        // If the target is on the other side, a turn is started but not waited for, so the boss
        // keeps moving while the model rotates.
        int tempFacing = (runTarget.position.x > boss.transform.position.x) ? 1 : -1;
        if (tempFacing != facing) StartCoroutine(OrientTo(runTarget.position));
        Vector3 pos = boss.transform.position;
        // The move is clamped to speed times deltaTime, so it never passes the target. At speed 6
        // and 60 fps it moves at most 0.1 units per frame.
        float x = pos.x + Mathf.Clamp(runTarget.position.x - pos.x, -speed * Time.deltaTime, speed * Time.deltaTime);
        boss.transform.position = new Vector3(x, pos.y, pos.z);
    }

    /// <summary>
    /// Turns to the player and throws nbBoulets fireballs at them; a hit stops the volley.
    /// </summary>
    IEnumerator ThrowBoulets()
    {
        if (Manager.MasterGame && Manager.MasterGame.player)
        {
            yield return StartCoroutine(OrientTo(Manager.MasterGame.player.transform.position));
        }
        boss.anim.SetTrigger(state_Throw);
        // The wait comes before each throw, so the first fireball leaves timeBetweenBoulets after
        // the Throw trigger. The loop stops early when a hit lands or the player is gone.
        for (int i = 0; i < nbBoulets && !isHit; i++)
        {
            yield return new WaitForSeconds(timeBetweenBoulets);
            if (isHit || !Manager.MasterGame || !Manager.MasterGame.player) break;
            Vector3 start = bouletStart != null ? bouletStart.position : boss.model.position;
            GameObject boulet = Instantiate(bouletPrefab, start, Quaternion.identity);
            Rigidbody2D body = boulet.GetComponent<Rigidbody2D>();
            if (body != null)
            {
                // Each fireball is aimed at where the player is at the moment it spawns, at
                // bouletSpeed, in the 2D plane only.
                body.velocity = ((Vector2)Manager.MasterGame.player.transform.position - (Vector2)start).normalized * bouletSpeed;
            }
        }
    }

    /// <summary>
    /// The Hit state of the animator clears isHit (BossPhaseHit); the Jump state sets jump on exit
    /// (BossPhaseJump).
    /// </summary>
    IEnumerator Stunned()
    {
        boss.anim.SetTrigger(state_Hit);
        boss.stunnedParticle.activate();
        // Waits on the animator's Hit state, which clears isHit, so the length of the stun comes
        // from the animation.
        while (isHit)
        {
            yield return null;
        }
        boss.stunnedParticle.deactivate();

        Transform fallPos;
        Vector3 playerPos = Manager.MasterGame.player.transform.position;
        // The boss lands on the wall farther from the player and then runs back toward the nearer
        // one. Example: player nearer the right wall, so fallPos is the left wall and runTarget
        // the right.
        if (Vector2.Distance(playerPos, bossRoomLeft.position) > Vector2.Distance(playerPos, bossRoomRight.position))
        {
            fallPos = bossRoomLeft;
            runTarget = bossRoomRight;
        }
        else
        {
            fallPos = bossRoomRight;
            runTarget = bossRoomLeft;
        }
        yield return StartCoroutine(OrientTo(fallPos.position));
        // jump is cleared before the Jump trigger so the wait below ends only when this jump's
        // state exits, not on a leftover flag.
        jump = false;
        boss.anim.SetTrigger(state_Jump);
        // Only x changes in the landing point. DOJump adds the arc of jumpHeight over
        // jumpDuration.
        Vector3 landing = new Vector3(fallPos.position.x, boss.transform.position.y, boss.transform.position.z);
        yield return boss.transform.DOJump(landing, jumpHeight, 1, jumpDuration).SetEase(Ease.Linear).WaitForCompletion();
        while (!jump)
        {
            yield return null;
        }
    }

    IEnumerator OrientTo(Vector3 pos)
    {
        // The boss faces -1 when it stands to the right of pos and 1 otherwise. When facing
        // already matches, it waits only one frame.
        int tempFacing = (boss.transform.position.x > pos.x) ? -1 : 1;
        if (tempFacing != facing)
        {
            facing = tempFacing;
            float angle = (facing == 1) ? rightAngle : leftAngle;
            // Any running turn tagged BossRot is killed before the new one starts, so two
            // rotations never fight over the model.
            List<Tween> rotTweens = DOTween.TweensById("BossRot");
            if (rotTweens != null)
            {
                for (int i = 0; i < rotTweens.Count; i++)
                {
                    rotTweens[i].Kill();
                }
            }
            yield return boss.model.DORotate(Vector3.up * angle, .5f).SetEase(Ease.OutCubic).SetId("BossRot").WaitForCompletion();
        }
        yield return null;
    }

    /// <summary>
    /// Frames the arena like the other bosses, with player input off until Boss_Start.
    /// </summary>
    IEnumerator CamSurBoss(BoxCollider2D zone)
    {
        cam = Camera.main.GetComponent<CameraController>();
        // The camera controller is disabled during the framing so its own follow logic does not
        // undo the tweens below.
        cam.enabled = false;
        for (int i = 0; i < levelCamZones.Length; i++)
        {
            levelCamZones[i].SetActive(false);
        }
        Manager.MasterGame.player._states.activeInputs = false;
        if (porte != null) porte.SetActive(true);
        yield return new WaitForSeconds(1);

        float ratioScreen = (float)Screen.width / Screen.height;
        // Orthographic size is half the view height. The width the view must show, divided by the
        // aspect ratio, gives it. Example: a 20-wide zone on a 1920x1080 screen gives 10 / 1.778 =
        // 5.625.
        float wantedSize = zone.size.x / 2 / ratioScreen;
        DOTween.To(() => cam.GetComponent<Camera>().orthographicSize, x => cam.GetComponent<Camera>().orthographicSize = x, wantedSize, 2);
        // The camera is raised by wantedSize minus half the zone height, so the bottom of the view
        // lines up with the bottom of the zone.
        Vector3 wantedPos = zone.transform.position + (wantedSize - zone.size.y / 2) * Vector3.up + (Vector3)zone.offset;
        yield return cam.transform.DOMove(wantedPos, 2).WaitForCompletion();

        // Locking both zoom limits to the framed size and constraining x keeps the camera on the
        // arena once the controller is re-enabled.
        cam.MinimumZoom = wantedSize;
        cam.MaximumZoom = wantedSize;
        cam.ForceCurrentZoom(wantedSize);
        cam.ConstraintX = true;
        cam.enabled = true;
        SoundManager.instance.bossMusic.Play();
        // The Next trigger starts the intro animation. Player input stays off from here until
        // hasStarted is set.
        boss.anim.SetTrigger(state_Next);
    }

    /// <summary>
    /// The Death state sets death on exit (BossPhaseDeath); the explosion follows, and the stage
    /// ends 2 s later.
    /// </summary>
    IEnumerator Die()
    {
        inHitPhase = false;
        boss.anim.SetTrigger(state_Death);
        while (!death)
        {
            yield return null;
        }
        // The explosion is turned a quarter turn one way or the other to match the side the boss
        // last faced.
        boss.bossExplode.transform.localEulerAngles = (facing == 1) ? Vector3.up * 90 : Vector3.up * -90;
        boss.bossExplode.SetActive(true);
        // The explosion is shown for a frame before the model is hidden, so the boss never
        // disappears with nothing in its place.
        yield return new WaitForEndOfFrame();
        boss.model.gameObject.SetActive(false);
        boss.hitZone.enabled = false;
        yield return new WaitForSeconds(2);
        Manager.MasterGame.endStage();
    }
}
