/*
 * Runs a boss fight. Awake saves the door's position, spawns the boss prefab as a child and
 * registers this object as the shared instance that the animator state behaviours call into. When
 * the player enters the trigger, an intro closes the door, frames the camera on a zone and fires
 * the boss animator. The animator then calls back through ActivatePlayer, NextPhase, Flip,
 * StartFall and Land. Each of the three phases waits for the hurt zone to report a hit, freezes
 * the body and swaps the texture; the first two also run the moving floor for 15 seconds, while
 * the third leads to the explosion and the end of the stage. Update feeds ground checks and
 * measured velocity to the animator each frame, and a respawn resets the shared state and spawns a
 * fresh boss.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

public class BossW5 : MonoBehaviour
{
    /// <summary>
    /// Set in Awake, and the state behaviours reach the boss through it, so only one BossW5 should
    /// be alive at a time; OnDestroy clears it only if it still points to this object.
    /// </summary>
    public static BossW5 instance;

    [HideInInspector]
    public bool jump;
    /// <summary>
    /// Animator parameter hashes are computed once, so the per-frame SetBool and SetFloat calls
    /// skip string lookups.
    /// </summary>
    private static readonly int state_grounded = Animator.StringToHash("Grounded");
    private static readonly int state_VelocityX = Animator.StringToHash("VelocityX");
    private static readonly int state_VelocityXAbs = Animator.StringToHash("VelocityXAbs");
    private static readonly int state_VelocityY = Animator.StringToHash("VelocityY");
    private static readonly int state_Run = Animator.StringToHash("Run");
    private static readonly int state_CloseToGround = Animator.StringToHash("CloseToGround");
    private static readonly int state_xDistance = Animator.StringToHash("xDistance");
    private static readonly int state_Hit = Animator.StringToHash("Hit");
    private static readonly int state_NextPhase = Animator.StringToHash("NextPhase");
    private static readonly int state_Next = Animator.StringToHash("Next");

    /// <summary>
    /// Velocity of boss.body, measured from its position change between frames in Update, so
    /// movement made by tweens on the transform, as in StartFall, also counts.
    /// </summary>
    private Vector3 vel = Vector3.zero;
    private Vector3 lastPos;

    /// <summary>
    /// Set by OnHit only while a hit window is open; the phase coroutines poll it and clear it
    /// again.
    /// </summary>
    public bool isHit;
    [HideInInspector]
    public bool death;
    [HideInInspector]
    public bool spin = true;
    /// <summary>
    /// Gates OnHit and TrigNextPosition: contacts count only while a phase is waiting for a hit.
    /// </summary>
    bool inHitPhase = true;
    bool isfacing;

    /// <summary>
    /// Y rotations given to boss.model for facing 1 (right) and -1 (left).
    /// </summary>
    public float rightAngle = 15;
    public float leftAngle = 155;
    public float facingAngle = 155;

    // Behaviors to set
    public float jumpSpeed = 15;
    /// <summary>
    /// 1 is right and -1 is left; it multiplies the run speed, the grapple ray direction and the
    /// flip offset.
    /// </summary>
    public int facing = 1;

    [Header("Run")]
    public Transform bossRoomLeft;
    public Transform bossRoomRight;
    public float runSpeed = 8;
    public float runDistance = 8;

    [Header("Phase 1")]
    Transform runTarget;
    public Transform ceilY;
    public Transform groundY;
    public Transform xMin;
    public Transform xMax;

    [Header("Boss Definition")]
    public GameObject bossPrefab;
    public BossControllerW2 boss;
    public Grapple grapple;
    public Color hurtColor;
    public bool isGrounded;
    public bool isCloseToGround;
    public float currentspeed;
    bool isActive;

    [Header("Objects and Dummies")]
    public Transform startPos;

    public BoxCollider2D startCamZone;
    CameraController cam;
    public GameObject porte;
    Vector3 portePos;
    public Transform porteTarget;
    public AttackEvents attackEvents;

    /// <summary>
    /// 0 until the first hit, set to 1 by Phase1 and to 2 by Phase2; NextPhase picks the next
    /// coroutine from it.
    /// </summary>
    public int currentPhase;

    Coroutine currentCoroutine;

    public Material mat;
    public Texture tex1, tex2;

    public AudioSource hurtSound;

    [Header("Landing")]
    public AudioSource landSound;
    public GameObject landParticle;
    public GameObject landCol;


    private void Awake()
    {
        // Saved before anything moves the door, so OnRespawn can put it back.
        portePos = porte.transform.position;
        SpawnBoss();
        instance = this;

        if (Manager.MasterGame)
        {
            Manager.MasterGame.OnRespawn += OnRespawn;
        }
    }

    void Start()
    {
        trigzones = FindObjectsOfType<BossW2_TrigNextPos>();
        mat.mainTexture = tex1;
        Invoke("DeActivateMovingFloor", 2);
    }
    private void SpawnBoss()
    {
        // Spawned at startPos under this object; wiring the hurt zone to OnHit is what lets player
        // contact register hits.
        GameObject boss_go = Instantiate(bossPrefab, startPos.position, bossPrefab.transform.rotation);
        boss_go.transform.SetParent(transform);
        boss = boss_go.GetComponent<BossControllerW2>();
        boss.hurtZone.OnPlayerEnter += OnHit;
        attackEvents = boss.GetComponentInChildren<AttackEvents>();
        // Aims at a point one unit left of the boss: with facing at its starting value of 1,
        // tempFacing comes out -1, so the model turns to leftAngle over 0.5 s.
        StartCoroutine(OrientTo(boss.transform.position - Vector3.right));

        grapple = boss.GetComponentInChildren<Grapple>();
        // The floor is switched off 2 seconds after every spawn, including the ones made on
        // respawn.
        Invoke("DeActivateMovingFloor", 2);

    }

    [Header("Phases")]
    BossW2_TrigNextPos[] trigzones;

    /// <summary>
    /// Restores the camera zones, trigger zones, camera, door, phase and facing, then destroys and
    /// respawns the boss.
    /// </summary>
    private void OnRespawn()
    {
        mat.mainTexture = tex1;

        if (levelCamZones != null)
        {
            for (int i = 0; i < levelCamZones.Length; i++)
            {
                levelCamZones[i].SetActive(true);
            }
        }
        if (trigzones != null)
        {
            for (int i = 0; i < trigzones.Length; i++)
            {
                trigzones[i].isActive = false;
            }
        }

        runTarget = null;
        isRunning = false;
        isActive = false;

        // cam stays null until CamSurBoss has run, so this block is skipped if the fight never
        // started.
        if (cam != null)
        {
            cam.enabled = true;
            cam.MinimumZoom = cam.originMinZoom;
            cam.MaximumZoom = cam.originMaxZoom;
            cam.ForceCurrentZoom(cam.originMinZoom);
            cam.ConstraintX = false;
        }
        // Stops the intro and phase coroutines, so an old loop cannot keep polling isHit after the
        // reset.
        StopAllCoroutines();

        if (porte)
        {
            porte.SetActive(false);
            porte.transform.position = portePos;
        }

        currentPhase = 0;
        // Reset before SpawnBoss, so the OrientTo call there turns the new boss left.
        facing = 1;

        if (boss != null)
        {
            DeActivateMovingFloor();
            Destroy(boss.gameObject);
            SpawnBoss();
        }
    }

    void Update()
    {

        // Any overlap between the check collider's bounds and the ground layer counts as contact.
        isGrounded = Physics2D.OverlapArea(boss.groundCheck.bounds.min, boss.groundCheck.bounds.max, layerList.layers.ground) != null;
        isCloseToGround = Physics2D.OverlapArea(boss.lowGroundCheck.bounds.min, boss.lowGroundCheck.bounds.max, layerList.layers.ground) != null;

        // Skipped when deltaTime is 0, such as while paused, to avoid dividing by zero; vel then
        // keeps its last value.
        if (Time.deltaTime > 0)
        {
            vel = (boss.body.transform.position - lastPos) / Time.deltaTime;
        }

        SetAnimator();
        // Stored after SetAnimator, so next frame's difference spans one frame: a rise of 0.2 over
        // 0.02 s gives vel.y = 10.
        lastPos = boss.body.transform.position;
    }

    bool isRunning;
    public bool isTrigged;

    private void OnDestroy()
    {
        if (instance == this)
        {
            instance = null;
        }
        if (Manager.MasterGame)
        {
            Manager.MasterGame.OnRespawn -= OnRespawn;
        }
    }
    void SetAnimator()
    {
        boss.anim.SetBool(state_grounded, isGrounded);
        // The X parameters read the rigidbody's velocity, while VelocityY uses the measured vel.
        boss.anim.SetFloat(state_VelocityX, boss.body.velocity.x);
        boss.anim.SetFloat(state_VelocityXAbs, Mathf.Abs(boss.body.velocity.x));
        boss.anim.SetFloat(state_VelocityY, vel.y);
        boss.anim.SetBool(state_Run, isRunning);
        boss.anim.SetBool(state_CloseToGround, isCloseToGround);
        // xDistance keeps its last value while no player exists.
        if (Manager.MasterGame.player != null)
        {
            boss.anim.SetFloat(state_xDistance, Mathf.Abs(boss.transform.position.x - Manager.MasterGame.player.transform.position.x));
        }

    }

    private void OnTriggerEnter2D(Collider2D other)
    {
        // isActive makes the intro run once per life; OnRespawn clears it, so entering again
        // restarts the fight.
        if (!isActive && other.CompareTag("Player"))
        {
            isActive = true;
            StartCoroutine("MainFight");
        }
    }

    IEnumerator MainFight()
    {
        yield return StartCoroutine(CamSurBoss(startCamZone));
    }

    public void TrigNextPosition()
    {
        if (inHitPhase)
        {
            isTrigged = true;
        }
    }

    /// <summary>
    /// Started by ActivatePlayer. After a hit it freezes the body and closes the hit window, so
    /// further contacts are ignored. It waits one frame, then triggers Hit, shows tex2, runs the
    /// floor for 15 s and fires NextPhase, which leads the animator to call NextPhase below.
    /// </summary>
    IEnumerator Phase1()
    {
        isHit = false;
        inHitPhase = true;

        while (!isHit)
        {
            yield return new WaitForEndOfFrame();
        }

        boss.body.isKinematic = true;
        boss.body.velocity = Vector2.zero;
        inHitPhase = false;
        isHit = false;
        yield return null;
        boss.anim.SetTrigger(state_Hit);
        mat.mainTexture = tex2;
        currentPhase = 1;

        ActivateMovingFloor();

        yield return new WaitForSeconds(15);

        boss.anim.SetTrigger(state_NextPhase);

    }

    /// <summary>
    /// Phase 1 starts Phase2 and phase 2 starts Phase3; the floor stops in every case. One call
    /// cannot start both, because Phase2 sets currentPhase to 2 only after a later hit.
    /// </summary>
    public void NextPhase()
    {
        if (currentPhase == 1)
        {
            StartCoroutine(Phase2());
        }
        if (currentPhase == 2)
        {
            StartCoroutine(Phase3());
        }

        DeActivateMovingFloor();
    }

    /// <summary>
    /// isHit is not cleared here: Phase1 and JumpToNextPos leave it false, and OnHit ignores
    /// contacts while inHitPhase is false.
    /// </summary>
    IEnumerator Phase2()
    {
        mat.mainTexture = tex1;

        inHitPhase = true;
        while (!isHit)
        {
            yield return new WaitForEndOfFrame();
        }
        boss.body.isKinematic = true;
        boss.body.velocity = Vector2.zero;
        inHitPhase = false;
        isHit = false;
        yield return null;
        currentPhase = 2;
        boss.anim.SetTrigger(state_Hit);
        mat.mainTexture = tex2;

        ActivateMovingFloor();

        yield return new WaitForSeconds(15);



        boss.anim.SetTrigger(state_NextPhase);
    }


    /// <summary>
    /// The third hit disables the boss collider and hands over to Die instead of running the floor.
    /// </summary>
    IEnumerator Phase3()
    {
        mat.mainTexture = tex1;

        inHitPhase = true;
        while (!isHit)
        {
            yield return new WaitForEndOfFrame();
        }

        boss.body.isKinematic = true;
        boss.GetComponent<BoxCollider2D>().enabled = false;
        isTrigged = false;
        inHitPhase = true;
        yield return null;

        StartCoroutine(Die());
    }

    public void JumpNext()
    {
        StartCoroutine(JumpToNextPos());
    }
    /// <summary>
    /// The body is made dynamic with its collider on for 0.5 s, so physics can carry it. It is then
    /// frozen, and the texture and hit window are reset for the next hit.
    /// </summary>
    public IEnumerator JumpToNextPos()
    {
        boss.anim.SetTrigger(state_Next);
        boss.GetComponent<BoxCollider2D>().enabled = true;
        boss.body.isKinematic = false;
        yield return new WaitForSeconds(0.5f);
        boss.body.isKinematic = true;
        boss.body.velocity = Vector2.zero;

        mat.mainTexture = tex1;
        isHit = false;
        inHitPhase = true;
        yield return null;
    }

    /// <summary>
    /// The side comes from x alone: a point to the left gives -1, and anything else, including
    /// equal x, gives 1. On a change it kills running BossRot tweens so two rotations don't fight,
    /// then waits for the 0.5 s turn.
    /// </summary>
    IEnumerator OrientTo(Vector3 pos)
    {
        var tempFacing = boss.transform.position.x > pos.x ? -1 : 1;
        isfacing = true;
        if (tempFacing != facing)
        {
            isfacing = false;
            facing = tempFacing;
            float angle = 0;
            if (facing == 1)
            {
                angle = rightAngle;
            }
            else
            {
                angle = leftAngle;
            }

            var rotTweens = DOTween.TweensById("BossRot");
            if (rotTweens != null)
            {
                for (int i = 0; i < rotTweens.Count; i++)
                {
                    rotTweens[i].Kill();
                }
            }

            yield return boss.model.DORotate(Vector3.up * angle, 0.5f).SetEase(Ease.OutCubic).SetId("BossRot").WaitForCompletion();

        }

        yield return null;

    }

    /// <summary>
    /// Aims at a point one unit behind the boss: with facing 1 the point lies at x - 1, so facing
    /// becomes -1.
    /// </summary>
    public void Flip()
    {
        StartCoroutine(OrientTo(boss.transform.position - Vector3.right * facing));
    }
    /// <summary>
    /// The same turn as OrientTo without waiting, for callers outside coroutines such as
    /// Bossw5_facePlayer.
    /// </summary>
    public void OrientToVelocity(int tempFacing)
    {
        isfacing = true;
        if (tempFacing != facing)
        {
            isfacing = false;
            facing = tempFacing;
            float angle = 0;
            if (facing == 1)
            {
                angle = rightAngle;
            }
            else
            {
                angle = leftAngle;
            }

            var rotTweens = DOTween.TweensById("BossRot");
            if (rotTweens != null)
            {
                for (int i = 0; i < rotTweens.Count; i++)
                {
                    rotTweens[i].Kill();
                }
            }

            boss.model.DORotate(Vector3.up * angle, 0.5f).SetEase(Ease.OutCubic).SetId("BossRot");

        }
    }

    private void OrientToAngle(float angle)
    {
        // An angle above 90 degrees counts as facing -1, as the default leftAngle of 155 does in
        // OrientTo.
        facing = (angle > 90) ? -1 : 1;
        var rotTweens = DOTween.TweensById("BossRot");
        if (rotTweens != null)
        {
            for (int i = 0; i < rotTweens.Count; i++)
            {
                rotTweens[i].Kill();
            }
        }
        boss.model.DOLocalRotate(Vector3.up * angle, 0.5f).SetEase(Ease.OutCubic).SetId("BossRot");
    }

    #region Hit/Next Shape
    // BossHit
    private void OnHit(PlayerManager player)
    {
        if (inHitPhase)
        {
            if (!isHit)
            {
                isHit = true;
                if (hurtSound)
                {
                    hurtSound.Play();
                }
            }
        }
    }
    #endregion

    #region special
    public GameObject[] levelCamZones;
    /// <summary>
    /// Freezes player input, slides the door to its target over 1 s, then disables the camera
    /// controller and fits the zone's width to the screen. Example: a zone of 32 by 12 on a 16:9
    /// screen gives a size of 32 / 2 / 1.778 = 9, and the camera rises 9 - 6 = 3 above the zone
    /// centre, so the view's bottom meets the zone's bottom.
    /// </summary>
    IEnumerator CamSurBoss(BoxCollider2D zone)
    {
        for (int i = 0; i < levelCamZones.Length; i++)
        {
            levelCamZones[i].SetActive(false);
        }

        Manager.MasterGame.player._states.activeInputs = false;
        porte.SetActive(true);
        yield return porte.transform.DOMove(porteTarget.position, 1).SetEase(Ease.InQuad).WaitForCompletion();
        cam = Camera.main.GetComponent<CameraController>();
        cam.enabled = false;

        float ratioZone = zone.size.x / zone.size.y;
        float ratioScreen = (float)Screen.width / Screen.height;
        float wantedSize = zone.size.x / 2 / ratioScreen;
        DOTween.To(() => cam.GetComponent<Camera>().orthographicSize, x => cam.GetComponent<Camera>().orthographicSize = x, wantedSize, 2);
        Vector3 wantedPos = zone.transform.position + (wantedSize - zone.size.y / 2) * Vector3.up + (Vector3)zone.offset;
        yield return cam.transform.DOMove(wantedPos, 2).WaitForCompletion();
        // Stores the reached size in the controller's zoom field, so its zoom matches what the
        // tween left.
        cam._currentZoom = cam.GetComponent<Camera>().orthographicSize;

        SoundManager.instance.bossMusic.Play();
        boss.anim.SetTrigger(state_Next);
    }

    /// <summary>
    /// Called when the animator leaves the intro state; it returns input and starts Phase1.
    /// </summary>
    public void ActivatePlayer()
    {
        Manager.MasterGame.player._states.activeInputs = true;
        StartCoroutine(Phase1());
    }

    IEnumerator Die()
    {
        yield return null;

        // The explosion is turned +90 or -90 degrees on Y to match facing.
        boss.bossExplode.transform.localEulerAngles = facing == 1 ? Vector3.up * 90 : Vector3.up * -90;
        boss.body.isKinematic = true;
        boss.body.velocity = Vector2.zero;
        yield return new WaitForEndOfFrame();
        boss.bossExplode.SetActive(true);
        boss.model.gameObject.SetActive(false);
        boss.hurtZone.GetComponent<BoxCollider2D>().enabled = false;
        boss.model.gameObject.SetActive(false);

        boss.body.isKinematic = true;
        boss.GetComponent<BoxCollider2D>().enabled = false;
        yield return new WaitForSeconds(2);
        // The stage ends 2 s after the explosion shows.
        Manager.MasterGame.endStage();
    }
    #endregion

    #region Special moving floor
    [Header("Tapis roulant")]
    public DOTweenAnimation[] blocsTapis;
    public TapisGlissant[] tapis;
    public GameObject tapisFleches;
    /// <summary>
    /// Shows the arrows, enables each TapisGlissant and plays the block tweens;
    /// DeActivateMovingFloor reverses this with DOPause, so the blocks resume where they stopped.
    /// </summary>
    public void ActivateMovingFloor()
    {
        tapisFleches.SetActive(true);

        for (int i = 0; i < tapis.Length; i++)
        {
            tapis[i].enabled = true;
        }
        for (int i = 0; i < blocsTapis.Length; i++)
        {
            blocsTapis[i].DOPlay();
        }
    }
    public void DeActivateMovingFloor()
    {
        Debug.Log("Deact tapis");
        tapisFleches.SetActive(false);
        for (int i = 0; i < tapis.Length; i++)
        {
            tapis[i].enabled = false;
        }

        for (int i = 0; i < blocsTapis.Length; i++)
        {
            blocsTapis[i].DOPause();
        }
    }
    #endregion

    /// <summary>
    /// fallSpeed is in units per second because the tween is speed based: 25 over a 10-unit drop
    /// takes 0.4 s.
    /// </summary>
    public void StartFall(float fallSpeed)
    {
      boss.transform.DOMoveY(groundY.position.y, fallSpeed).SetSpeedBased(true).SetEase(Ease.InQuad);
    }

    /// <summary>
    /// Relies on cam, which is set only by CamSurBoss; landCol stays on for 0.1 s.
    /// </summary>
    public void Land()
    {
        cam.transform.DOShakeRotation(0.5f, 5, 10);
        landSound.Play();
        landParticle.transform.position = boss.transform.position - Vector3.up * 0.8f;
        landParticle.SetActive(true);
        landCol.SetActive(true);
        Invoke("deactivateLandCol", 0.1f);
    }
    void deactivateLandCol()
    {
        landCol.SetActive(false);
    }


}
