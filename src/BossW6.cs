/*
 * Spawns a boss from a prefab under this object and runs a phased fight around it. A Player
 * entering this object's trigger starts MainFight, which frames the camera on a zone, gives
 * control back and fires the boss animator's Next trigger. Public entry points (ActivatePlayer,
 * NextPhase, JumpNext, StartTeleport, StartFall) start the coroutines that move the fight forward.
 * Each phase waits for OnHit, wired to the boss hurt zone, to set isHit while inHitPhase is true,
 * swaps the shared material's texture, and the third hit runs Die, which ends the stage. Update
 * feeds ground checks, velocities and player distance to the animator every frame and turns the
 * model toward the player, while OnRespawn puts everything back and spawns a fresh boss.
 */
using System.Collections;
using Ez.Pooly;
using DG.Tweening;
using UnityEngine;

public class BossW6 : MonoBehaviour {
    /// <summary>
    /// Set in Awake and cleared in OnDestroy; the animator state behaviours reach the boss through
    /// it.
    /// </summary>
    public static BossW6 instance;

    [HideInInspector]
    public bool jump;
    [HideInInspector]
    public bool spin = true;
    /// <summary>
    /// Update derives vel from how far the body transform moved in one frame; only vel.y reaches
    /// the animator, while horizontal values come from the rigidbody.
    /// </summary>
    private Vector3 lastPos, vel = Vector3.zero;
    public bool isHit;
    /// <summary>
    /// Gates OnHit and TrigNextPosition: a hit only counts while this is true.
    /// </summary>
    private bool inHitPhase = true;
    [HideInInspector]
    public bool death;
    /// <summary>
    /// isActive keeps the trigger from starting MainFight again until OnRespawn clears it.
    /// </summary>
    private bool isfacing, isActive;
    public bool lookAtPlayer = true;
    public float jumpSpeed = 15f;

    private CameraController cam;
    public int facing = 1;
    /// <summary>
    /// Model yaw in degrees: rightAngle goes with facing 1 and leftAngle with facing -1.
    /// </summary>
    public float rightAngle = 15, leftAngle = 155, facingAngle = 155;

    /// <summary>
    /// 0 before the first hit, 1 after Phase1's hit, 2 after Phase2's; NextPhase reads it to pick
    /// the next coroutine.
    /// </summary>
    public int currentPhase = 0;
    [Header("Boss Definition")]
    public GameObject bossPrefab;
    public BossControllerW2 boss;
    public Color hurtColor;
    public bool isGrounded;
    public bool isCloseToGround;
    public float currentspeed;

    [Header("Objects and Dummies")]
    public Transform startPos;
    public BoxCollider2D startCamZone;
    public AttackEvents attackEvents;
    private Coroutine currentCoroutine;

    public Material mat;
    public Texture tex1, tex2;
    public Transform groundY;

    public AudioSource hurtSound;

    [Header("Landing")]
    public AudioSource landSound;
    public GameObject landParticle;
    public GameObject landCol;

    [Header("Phases")]
    BossW2_TrigNextPos[] trigzones;

    #region Animator
    /// <summary>
    /// Parameter ids are hashed once so SetAnimator doesn't hash strings every frame.
    /// </summary>
    static readonly int state_grounded = Animator.StringToHash("Grounded");
    static readonly int state_VelocityX = Animator.StringToHash("VelocityX");
    static readonly int state_VelocityXAbs = Animator.StringToHash("VelocityXAbs");
    static readonly int state_VelocityY = Animator.StringToHash("VelocityY");
    static readonly int state_Run = Animator.StringToHash("Run");
    static readonly int state_CloseToGround = Animator.StringToHash("CloseToGround");
    static readonly int state_xDistance = Animator.StringToHash("xDistance");
    static readonly int state_Hit = Animator.StringToHash("Hit");
    static readonly int state_NextPhase = Animator.StringToHash("NextPhase");
    static readonly int state_Next = Animator.StringToHash("Next");
    #endregion

    [Header("Run")]
    public Transform bossRoomLeft, bossRoomRight;
    /// <summary>
    /// Captured in SpawnBoss so Teleport can grow the boss back after shrinking it to 0.
    /// </summary>
    Vector3 originalScale;

    [Header("Arthix Specifics")]
    public Transform[] teleportationPoints;
    public Transform[] teleportparticlesIn, teleportparticlesOut;
    bool isRunning;

    private void Awake() {
        SpawnBoss();

        instance = this;

        // Unsubscribed in OnDestroy.
        if (Manager.MasterGame)
            Manager.MasterGame.OnRespawn += OnRespawn;
    }

    void Start() {
        trigzones = FindObjectsOfType<BossW2_TrigNextPos>();
        mat.mainTexture = tex1;
    }

    public bool isTrigged;

    public void StartTeleport() {
        StartCoroutine(Teleport());
    }

    public GameObject[] levelCamZones;

    /// <summary>
    /// Shrinks the boss to 0 while it rises one unit over 0.2 s, parks it, waits 0.5 s, then faces
    /// it toward the player from the chosen point, fires Next, places it and regrows it over 0.25
    /// s.
    /// </summary>
    public System.Collections.IEnumerator Teleport(int index = -1) {
        if(teleportparticlesIn.Length > 0) {
            var eff = teleportparticlesIn[Random.Range(0, teleportparticlesIn.Length)];
            Pooly.Spawn(eff, boss.transform.position - (Vector3.forward * 2f) - Vector3.up, eff.rotation);
        }

		boss.transform.DOScale(0, 0.2f).SetEase(Ease.OutFlash);
        yield return boss.transform.DOMoveY(1, 0.2f).SetEase(Ease.OutQuad).SetRelative().WaitForCompletion();
		// Parked far above with zero velocity so the hidden boss stays out of play during the
		// wait.
		boss.transform.position = Vector3.up * 100;
		boss.body.velocity = Vector3.zero;
        yield return new WaitForSeconds(0.5f);
        // index -1 picks a random point; any other value must be a valid index into
        // teleportationPoints.
        Vector3 randomPos = teleportationPoints[index != -1 ?  index : Random.Range(0, teleportationPoints.Length)].position;
		// Player x greater than the destination gives rightAngle and facing 1; equal x counts as
		// left.
		boss.model.eulerAngles = Manager.MasterGame.player.transform.position.x > randomPos.x ? Vector3.up * rightAngle : Vector3.up * leftAngle;
        facing = Manager.MasterGame.player.transform.position.x > randomPos.x ? 1 : -1;
        if (teleportparticlesOut.Length > 0) {
            var eff = teleportparticlesOut[Random.Range(0, teleportparticlesOut.Length)];
            Pooly.Spawn(eff, randomPos - (Vector3.forward * 2f) - Vector3.up * 2, eff.rotation);
        }
		boss.anim.SetTrigger(state_Next);
        boss.transform.position = randomPos;
        boss.transform.DOScale(originalScale, 0.25f).SetEase(Ease.OutQuad);
        yield return null;
    }

    /// <summary>
    /// Any existing boss is destroyed first, so respawning never leaves two bosses under this
    /// object.
    /// </summary>
    void SpawnBoss() {
        if (boss != null)
            Destroy(boss.gameObject);

		var bossObject = Instantiate(bossPrefab, startPos.position, bossPrefab.transform.rotation);
		bossObject.transform.SetParent(transform);
		boss = bossObject.GetComponent<BossControllerW2>();
		originalScale = boss.transform.localScale;
		boss.hurtZone.OnPlayerEnter += OnHit;

        attackEvents = boss.GetComponentInChildren<AttackEvents>();

        // The target lies one unit to the left, so OrientTo computes -1; with facing 1 the model
        // turns to leftAngle over 0.5 s.
        StartCoroutine(OrientTo(boss.transform.position - Vector3.right));
    }

    /// <summary>
    /// cam is only set once CamSurBoss has run, so the camera reset is skipped if the fight never
    /// started.
    /// </summary>
    void OnRespawn() {
        mat.mainTexture = tex1;
        if (levelCamZones != null) {
            for (int i = 0; i < levelCamZones.Length; i++)
                levelCamZones[i].SetActive(true);
        }
        if(trigzones != null) {
            for (int i = 0; i < trigzones.Length; i++)
                trigzones[i].isActive = false;
        }
        isRunning = false;
        isActive = false;
        if (cam != null) {
            cam.enabled = true;
            cam.MinimumZoom = cam.originMinZoom;
            cam.MaximumZoom = cam.originMaxZoom;
            cam.ForceCurrentZoom(cam.originMinZoom);
            cam.ConstraintX = false;
        }
        // Coroutines stop before SpawnBoss, so the orientation coroutine it starts is not
        // cancelled.
        StopAllCoroutines();
        currentPhase = 0;
        // Reset to 1 so SpawnBoss's turn to the left actually rotates the new model.
        facing = 1;
        SpawnBoss();
    }


    void Update() {
        // Ground flags come from overlapping each check collider's bounds with the ground layer.
        isGrounded = Physics2D.OverlapArea(boss.groundCheck.bounds.min, boss.groundCheck.bounds.max, layerList.layers.ground);
        isCloseToGround = Physics2D.OverlapArea(boss.lowGroundCheck.bounds.min, boss.lowGroundCheck.bounds.max, layerList.layers.ground);

        // Skipped when deltaTime is 0 (paused) to avoid dividing by zero; vel keeps its last
        // value.
        if (Time.deltaTime > 0)
            vel = (boss.body.transform.position - lastPos) / Time.deltaTime;

        SetAnimator();

        // Stored after SetAnimator so next frame's vel spans exactly one frame.
        lastPos = boss.body.transform.position;

		if (lookAtPlayer && Manager.MasterGame.player && boss) {
			var tempFacing = Manager.MasterGame.player.transform.position.x > boss.model.position.x ? 1 : -1;
			// OrientTo sets facing before its first yield, so a mismatch starts just one turn
			// rather than one per frame.
			if (facing != tempFacing)
				Flip();
		}
    }

    void OnDestroy() {
        if (instance == this)
            instance = null;
        if (Manager.MasterGame) {
            Manager.MasterGame.OnRespawn -= OnRespawn;
        }
    }

    #region Animator
    void SetAnimator() {
        boss.anim.SetBool(state_grounded, isGrounded);
        boss.anim.SetFloat(state_VelocityX, boss.body.velocity.x);
        boss.anim.SetFloat(state_VelocityXAbs, Mathf.Abs(boss.body.velocity.x));
        boss.anim.SetFloat(state_VelocityY, vel.y);
        boss.anim.SetBool(state_Run, isRunning);
        boss.anim.SetBool(state_CloseToGround, isCloseToGround);
        if (Manager.MasterGame.player != null)
            boss.anim.SetFloat(state_xDistance, Mathf.Abs(boss.transform.position.x - Manager.MasterGame.player.transform.position.x));
    }
    #endregion

    void OnTriggerEnter2D(Collider2D other) {
        if (!isActive && other.CompareTag("Player")) {
            isActive = true;
            StartCoroutine("MainFight");
        }
    }

    IEnumerator MainFight() {
        Debug.Log("Start Main Fight");
		yield return StartCoroutine(CamSurBoss(startCamZone));
	}

    /// <summary>
    /// Sets isTrigged only while a hit window is open.
    /// </summary>
    public void TrigNextPosition() {
        if (inHitPhase)
            isTrigged = true;
    }

    /// <summary>
    /// Polls each end of frame until OnHit sets isHit, then freezes the body, closes the window,
    /// plays Hit, swaps to tex2 and fires NextPhase 15 s later.
    /// </summary>
    IEnumerator Phase1() {
        isHit = false;
        inHitPhase = true;

        while (!isHit)
            yield return new WaitForEndOfFrame();
        
        boss.body.isKinematic = true;
        boss.body.velocity = Vector2.zero;
        inHitPhase = false;
        // Cleared so the next phase waits for a fresh hit.
        isHit = false;
        yield return null;
		boss.anim.SetTrigger(state_Hit);


        mat.mainTexture = tex2;
        currentPhase = 1;

        yield return new WaitForSeconds(15);
        boss.anim.SetTrigger(state_NextPhase);
    }

    /// <summary>
    /// Phase 1 starts Phase2 and phase 2 starts Phase3; any other value does nothing. Phase2 only
    /// sets 2 after a later hit, so one call starts one phase.
    /// </summary>
    public void NextPhase() {
        if (currentPhase == 1)
            StartCoroutine(Phase2());
        if (currentPhase == 2)
            StartCoroutine(Phase3());
    }

    IEnumerator Phase2() {
        mat.mainTexture = tex1;
        inHitPhase = true;



		while (!isHit)
			yield return new WaitForEndOfFrame();

		boss.body.isKinematic = true;
		boss.body.velocity = Vector2.zero;
		inHitPhase = false;
		isHit = false;
		yield return null;

        currentPhase = 2;
		boss.anim.SetTrigger(state_Hit);

		mat.mainTexture = tex2;
        
		yield return new WaitForSeconds(15);
		boss.anim.SetTrigger(state_NextPhase);
    }

    /// <summary>
    /// After the hit, the boss collider is disabled and Die runs instead of a timed next phase.
    /// </summary>
    IEnumerator Phase3() {
        mat.mainTexture = tex1;
        inHitPhase = true;


        while (!isHit)
            yield return new WaitForEndOfFrame();

        boss.body.isKinematic = true;
        boss.GetComponent<BoxCollider2D>().enabled = false;
        isTrigged = false;
        inHitPhase = true;
        yield return null;
        StartCoroutine(Die());
    }

    public void JumpNext() {
        StartCoroutine(JumpToNextPos());
    }
    
    /// <summary>
    /// Gives the boss 0.5 s of physics with its collider on, then freezes it, restores tex1 and
    /// opens a new hit window.
    /// </summary>
    public IEnumerator JumpToNextPos() {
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
    /// A target left of the boss gives -1, otherwise 1. Running "BossRot" tweens are killed without
    /// completing so two turns never fight, then the model rotates over 0.5 s.
    /// </summary>
    IEnumerator OrientTo(Vector3 pos) {
        int tempFacing = boss.transform.position.x  > pos.x ? -1 : 1;
        isfacing = true;
        if (tempFacing != facing) {
            isfacing = false;
            facing = tempFacing;
            float angle = 0;
            if (facing == 1) {
                angle = rightAngle;
            }
            else {
                angle = leftAngle;
            }
            var tweens = DOTween.TweensById("BossRot");
            if (tweens != null)
                for (int i = 0; i < tweens.Count; i++)
                    tweens[i].Kill(false);
            yield return boss.model.DORotate(Vector3.up * angle, 0.5f).SetEase(Ease.OutCubic).SetId("BossRot").WaitForCompletion();

        }
        yield return null;
    }

    public void Flip() {
        StartCoroutine(OrientTo(boss.transform.position - (Vector3.right * facing)));
    }

    /// <summary>
    /// Same turn as OrientTo, but facing is given directly and nothing waits for the tween.
    /// </summary>
    public void OrientToVelocity(int tempFacing) {
        isfacing = true;
        if (tempFacing != facing) {
            isfacing = false;
            facing = tempFacing;
            float angle = 0;
            if (facing == 1) {
                angle = rightAngle;
            }
            else {
                angle = leftAngle;
            }
            var tweens = DOTween.TweensById("BossRot");
            if (tweens != null)
                for (int i = 0; i < tweens.Count; i++)
                    tweens[i].Kill(false);
            boss.model.DORotate(Vector3.up * angle, 0.5f).SetEase(Ease.OutCubic).SetId("BossRot");
        }
    }

    void OrientToAngle(float angle) {
        // Angles above 90 count as facing left, as the default leftAngle of 155.
        facing = angle > 90 ? -1 : 1;
        var tweens = DOTween.TweensById("BossRot");
        if (tweens != null)
            for (int i = 0; i < tweens.Count; i++)
                tweens[i].Kill(false);
        // Unlike the other two, this rotates in local space and restarts the tween even when
        // facing is unchanged.
        boss.model.DOLocalRotate(Vector3.up * angle, 0.5f).SetEase(Ease.OutCubic).SetId("BossRot");
    }

    private void OnHit(PlayerManager player) {
        // Only the first contact in an open window counts; further contacts are ignored until a
        // phase clears isHit.
        if (inHitPhase && !isHit) {
            isHit = true;

            if (hurtSound) hurtSound.Play();
        }
    }

    /// <summary>
    /// Takes the camera from its controller: level cam zones and player input are off while it
    /// frames the zone.
    /// </summary>
    IEnumerator CamSurBoss(BoxCollider2D zone) {
        for (int i = 0; i < levelCamZones.Length; i++)
            levelCamZones[i].SetActive(false);

        Manager.MasterGame.player._states.activeInputs = false;

        SoundManager.instance.FadeOut(SoundManager.instance.levelMusic, 1f);
        cam = Camera.main.GetComponent<CameraController>();
        cam.enabled = false;

        float ratioZone = zone.size.x / zone.size.y;
        float ratioScreen = (float)Screen.width / Screen.height;

        // Orthographic size is half the view height, so this fits the zone width: a 32-wide zone
        // on 16:9 gives 16 / 1.778 = 9.
        float wantedSize = (zone.size.x / 2) / ratioScreen;

        DOTween.To(() => {
            return cam.GetComponent<Camera>().orthographicSize;
        }, x => {
            cam.GetComponent<Camera>().orthographicSize = x;
        }, wantedSize, 2f);

        // Raises the centre by wantedSize minus half the zone height so the view's bottom meets
        // the zone's bottom: height 10 with size 9 gives +4, plus the collider offset.
        Vector3 wantedPos = zone.transform.position + (wantedSize - zone.size.y / 2) * Vector3.up + (Vector3)zone.offset;
        // Only the move is awaited; the size tween also lasts 2 s, so both end together.
        yield return cam.transform.DOMove(wantedPos, 2f).WaitForCompletion();

        // Copies the tweened size into the controller's _currentZoom.
        cam._currentZoom = cam.GetComponent<Camera>().orthographicSize;

        SoundManager.instance.bossMusic.Play();
        Manager.MasterGame.player._states.activeInputs = true;

        boss.anim.SetTrigger(state_Next);
    }

    public void ActivatePlayer() {
        Manager.MasterGame.player._states.activeInputs = true;
        StartCoroutine(Phase1());
    }

    /// <summary>
    /// Speed-based tween: fallSpeed is in units per second, not a duration.
    /// </summary>
    public void StartFall(float fallSpeed) {
        boss.transform.DOMoveY(groundY.position.y, fallSpeed).SetSpeedBased().SetEase(Ease.InQuad);
    }

    IEnumerator Die() {
        yield return null;

        // The explosion is turned to +90 or -90 degrees on y to match facing.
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

        // The stage ends 2 s after the explosion shows.
        yield return new WaitForSeconds(2f);

        Manager.MasterGame.endStage();
    }
}
