/*
 * Runs a scripted boss fight. It spawns the boss prefab under this object, wires the boss's hurt
 * zone and animation attack events to hit handling and to TNT spawning and throwing, and rebuilds
 * everything when the player respawns. When the player enters this trigger, MainFight plays the
 * intro: the door closes, the dynamite blows the barrage and the camera reframes onto
 * startCamZone. Later, BossW4_State_ActivatePlayer calls ActivatePlayer, which starts Phase1. Each
 * phase coroutine waits for OnHit to set isHit and then freezes the boss, and JumpToNextPos
 * carries the boss through the next phase's landing points; the third hit leads to Die and
 * endStage. The coroutines coordinate only through currentPhase, isHit and inHitPhase, while
 * Update feeds grounded and velocity values to the boss animator every frame.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.Serialization;

public class BossW4 : MonoBehaviour
{
    /// <summary>
    /// Set in Awake and cleared in OnDestroy only if it still points here; the animator state
    /// behaviour reaches the fight through it.
    /// </summary>
    public static BossW4 instance;

    /// <summary>
    /// Animator parameter hashes, computed once so that SetAnimator and the triggers avoid string
    /// lookups on each call.
    /// </summary>
    private static readonly int state_grounded = Animator.StringToHash ("Grounded");
    private static readonly int state_VelocityX = Animator.StringToHash ("VelocityX");
    private static readonly int state_VelocityXAbs = Animator.StringToHash ("VelocityXAbs");
    private static readonly int state_VelocityY = Animator.StringToHash ("VelocityY");

    private static readonly int state_Run = Animator.StringToHash ("Run");

    private static readonly int state_Next = Animator.StringToHash ("Next");
    private static readonly int state_Hit = Animator.StringToHash ("Hit");
    
    [HideInInspector]
    public bool jump;

    

    /// <summary>
    /// Estimated in Update from the body's frame-to-frame displacement; only its y component
    /// reaches the animator.
    /// </summary>
    private Vector3 vel = Vector3.zero;

    private Vector3 lastPos;
    public bool isHit;
    [HideInInspector]
    public bool death;
    [HideInInspector]
    public bool spin = true;
    /// <summary>
    /// While false, OnHit ignores hits and TrigNextPosition does nothing; JumpToNextPos and Phase3
    /// set it back to true.
    /// </summary>
    private bool inHitPhase = true;
    private bool isfacing;
    /// <summary>
    /// Makes OnTriggerEnter2D start the intro only once per attempt; OnRespawn clears it.
    /// </summary>
    private bool isActive;

    private CameraController cam;
    /// <summary>
    /// Read by JumpToNextPos: 1 starts Phase2 with the phase-2 landings, 2 starts Phase3 with the
    /// phase-3 landings, and any other value jumps nowhere.
    /// </summary>
    public int currentPhase;
     
    #region params
    
    [Header("Boss Definition")]
    public GameObject bossPrefab;
    public BossControllerW2 boss;
    public Color hurtColor;

    public bool isGrounded;
    private float currentspeed;
    [Header("Objects and Dummies")]
    public Transform startPos;
    public BoxCollider2D startCamZone;
    public GameObject porte;
    /// <summary>
    /// Captured in Awake so OnRespawn can put the door back after the intro tween has moved it to
    /// porteTarget.
    /// </summary>
    private Vector3 portePos;
    public Transform porteTarget;
    public AttackEvents attackEvents;
    Coroutine currentCoroutine;
    public Material mat;
    public Texture tex1;
    public Texture tex2;
    public GameObject barrageContainer;
    public GameObject barrageParticle;

    public GameObject dynamiteStart;
    public AudioSource hurtSound;
    
    [Header("Phases")]
    public Transform[] landingPositionsPhase2;
    public Transform[] landingPositionsPhase3;
    private BossW2_TrigNextPos[] trigzones;
    
    [Header("TNT")]
    public GameObject tntPrefab;
    public float speed;
    public Vector2 throwDir;
    private GameObject currentTnt;
    public float jumpSpeed = 15f;
    /// <summary>
    /// 1 means right and -1 means left; the Orient methods keep it matched to the model rotation,
    /// and ThrowTNT and Die mirror by it.
    /// </summary>
    public int facing = 1;
    public AudioSource tntExploSound;
    public AudioSource throwSound;
    private bool isThrowing;
    private bool isRunning;
    public bool isTrigged;
    public float rightAngle = 15f, leftAngle = 155f, facingAngle = 155f;
    public GameObject[] levelCamZones;
    #endregion

    #region BehaviorDeclarations
    private void Awake()
    {
        portePos = porte.transform.position;
        SpawnBoss();
        instance = this;
        if(Manager.MasterGame)
            Manager.MasterGame.OnRespawn += OnRespawn;
    }

    private void Start()
    {
        // Collected once so that OnRespawn can deactivate each zone.
        trigzones = FindObjectsOfType<BossW2_TrigNextPos>();
        mat.mainTexture = tex1;
    }

    void SpawnBoss()
    {
        var bossObject = Instantiate(bossPrefab, startPos.position, bossPrefab.transform.rotation);
        bossObject.transform.SetParent(transform);
        boss = bossObject.GetComponent<BossControllerW2>();
        
        boss.hurtZone.OnPlayerEnter += OnHit;
        attackEvents = boss.GetComponentInChildren<AttackEvents>();
        attackEvents.OnSpawn += SpawnTNT;
        attackEvents.OnThrow += ThrowTNT;
        // The target lies one unit to the left, so a boss still facing 1 turns to leftAngle.
        StartCoroutine(OrientTo(boss.transform.position - Vector3.right));
    }

    /// <summary>
    /// Puts the arena back to its state before the fight, then replaces the boss with a fresh
    /// instance at startPos whose events SpawnBoss subscribes again.
    /// </summary>
    void OnRespawn()
    {
        
        dynamiteStart.SetActive(true);
        if (barrageContainer)
        {
            if (barrageContainer.GetComponent < BoxCollider2D > () != null)
                barrageContainer.GetComponent < BoxCollider2D > ().enabled = true;
            // Passing true includes inactive children, so pieces deactivated during the last
            // attempt are found and turned back on.
            var dynamites = barrageContainer.GetComponentsInChildren < ExplodePiece > (true);
            foreach (var dynamite in dynamites)
            {
                dynamite.gameObject.SetActive(true);
                
            }


        }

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

        isActive = false;
        if (cam != null)
        {
            cam.enabled = true;
            cam.MinimumZoom = cam.originMinZoom;
            cam.MaximumZoom = cam.originMaxZoom;
            cam.ForceCurrentZoom(cam.originMinZoom);
            cam.ConstraintX = false;
        }
        
        // Stops every coroutine on this object, including phase waits, jumps and the intro, before
        // the flags below are reset and the boss is destroyed.
        StopAllCoroutines();
        if(porte)
        {
            porte.SetActive(false);
            porte.transform.position = portePos;
        }
        currentPhase = 0;
        isHit = false;
        inHitPhase = true;
        // Reset without rotating the model; SpawnBoss then calls OrientTo with a target to the
        // left, which sees -1 != 1 and turns the new boss to leftAngle.
        facing = 1;
        mat.mainTexture = tex1;
        if (boss != null)
        {
            Destroy(boss.gameObject);
            SpawnBoss();
        }
    }

    #endregion

    #region UpdateBehavior
    void Update()
    {
        // Tests a box spanning the groundCheck collider's centre plus or minus half its size,
        // built from transform position plus offset (scale and rotation are not applied), against
        // the ground layer.
        isGrounded = Physics2D.OverlapArea((Vector2) boss.groundCheck.transform.position +
                                      boss.groundCheck.offset - boss.groundCheck.size / 2,
                   (Vector2) boss.groundCheck.transform.position +
                   boss.groundCheck.offset + boss.groundCheck.size / 2, layerList.layers.ground) !=
               null;

        // Skipped when deltaTime is 0, as while paused, which avoids dividing by zero; vel then
        // keeps its last value.
        if (Time.deltaTime > 0f)
            vel = (boss.body.transform.position - lastPos) / Time.deltaTime;

        SetAnimator();
        
        // Stored after SetAnimator so that next frame's vel measures the movement made during that
        // frame.
        lastPos = boss.body.transform.position;
    }

    void OnDestroy()
    {
        if (instance == this)
            instance = null;
        
        if(Manager.MasterGame)
            Manager.MasterGame.OnRespawn -= OnRespawn;
    }
    #endregion


    void SetAnimator()
    {
        boss.anim.SetBool(state_grounded, isGrounded);
        // Horizontal values come from the rigidbody, while vertical speed uses the
        // position-derived vel, which also reflects tween-driven jumps that move the transform
        // directly.
        boss.anim.SetFloat(state_VelocityX, boss.body.velocity.x);
        boss.anim.SetFloat(state_VelocityXAbs, Mathf.Abs(boss.body.velocity.x));
        boss.anim.SetFloat(state_VelocityY, vel.y);
        boss.anim.SetBool(state_Run, isRunning);
    }
    
    
    #region Phase
   void OnTriggerEnter2D(Collider2D other)
   {
       if (!isActive)
       {
           if (other.CompareTag("Player"))
           {
               isActive = true;
               StartCoroutine("MainFight");
           }
       }

   }

    IEnumerator MainFight()
    {
        // Only the intro runs here; the fight proper begins when ActivatePlayer starts Phase1.
        yield return StartCoroutine(CamSurBoss(startCamZone));
    }

    public void TrigNextPosition()
    {
        if (inHitPhase)
            isTrigged = true;
    }

    /// <summary>
    /// Polls isHit once per frame. On a hit it freezes the boss (kinematic, collider off, zero
    /// velocity) and clears inHitPhase so later hits are ignored until JumpToNextPos re-arms them.
    /// </summary>
    IEnumerator Phase1()
    {
        while (!isHit)
        {
            yield return new WaitForEndOfFrame();
        }
        
        boss.body.isKinematic = true;
        boss.GetComponent<BoxCollider2D>().enabled = false;
        boss.body.velocity = Vector2.zero;
        inHitPhase = false;
        isHit = false;
        yield return null;
        currentPhase = 2;
        boss.anim.SetTrigger(state_Hit);
        mat.mainTexture = tex2;
        // Leaves currentPhase at 1, so the next JumpToNextPos starts Phase2 and uses
        // landingPositionsPhase2.
        currentPhase = 1;
        
    }
     /// <summary>
     /// Repeats Phase1's freeze for the second hit and leaves currentPhase at 2, so the next jump
     /// heads for the phase-3 landings.
     /// </summary>
     IEnumerator Phase2()
    {
        
        while (!isHit)
        {
            yield return new WaitForEndOfFrame();
        }
        
        boss.body.isKinematic = true;
        boss.GetComponent<BoxCollider2D>().enabled = false;
        boss.body.velocity = Vector2.zero;
        inHitPhase = false;
        isHit = false;
        yield return null;
        currentPhase = 2;
        boss.anim.SetTrigger(state_Hit);
        mat.mainTexture = tex2;
        
    }

    /// <summary>
    /// Handles the third hit: the boss is frozen, inHitPhase is restored, and Die follows instead
    /// of another jump.
    /// </summary>
    IEnumerator Phase3()
    {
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
   #endregion
   
   #region Movement

   /// <summary>
   /// Public entry point that starts JumpToNextPos as a coroutine on this object.
   /// </summary>
   public void JumpNext()
   {
       StartCoroutine(JumpToNextPos());
   }
    /// <summary>
    /// Starts the next phase's hit-wait coroutine alongside itself, then for each landing point
    /// turns the boss, pauses 0.4 s and jumps at constant speed. For example, a 30-unit gap with
    /// jumpSpeed 15 gives a 2 s jump.
    /// </summary>
    public IEnumerator JumpToNextPos()
    {
        // An empty array makes the loop do nothing when currentPhase is neither 1 nor 2.
        var pos = new Transform[0];
        if (currentPhase == 1)
        {
            StartCoroutine(Phase2());
            pos = landingPositionsPhase2;
        }
        else if (currentPhase == 2)
        {
            StartCoroutine(Phase3());
            pos = landingPositionsPhase3;
        }
        for (int i = 0; i < pos.Length; i++)
        {
            // Not awaited, so the turn overlaps the 0.4 s pause and the start of the jump.
            StartCoroutine(OrientTo(boss.transform.position + Vector3.right * (pos[i].position.x - boss.transform.position.x)));
            float dist = Vector2.Distance(boss.transform.position, pos[i].position);
            float duration = dist / jumpSpeed;
            yield return new WaitForSeconds(0.4f);
            // Arc height 10 with a single jump and linear easing, waited on until it lands.
            yield return boss.transform.DOJump(pos[i].position, 10f, 1, duration)
                .SetEase(Ease.Linear).WaitForCompletion();
            boss.body.velocity = Vector2.zero;
        }

        // After the last landing, both phases turn the boss to face right before it resumes.
        if (currentPhase == 1)
            yield return StartCoroutine(OrientTo(boss.transform.position + Vector3.right));
        
       if (currentPhase == 2)
            yield return StartCoroutine(OrientTo(boss.transform.position + Vector3.right));
        
        
        boss.anim.SetTrigger(state_Next);

        // Physics acts on the boss for half a second, then it is made kinematic and stopped again.
        boss.GetComponent<BoxCollider2D>().enabled = true;
        boss.body.isKinematic = false;
        yield return new WaitForSeconds(0.5f);
        boss.body.isKinematic = true;
        boss.body.velocity = Vector2.zero;
        mat.mainTexture = tex1;
        // Re-arms hits for the phase coroutine started above, which is waiting on isHit.
        isHit = false;
        inHitPhase = true;
        yield return null;


    }

    /// <summary>
    /// Turns only when the target's side differs from facing, where an equal x counts as right. The
    /// turn is a 0.5 s rotation, and the coroutine waits for it to finish.
    /// </summary>
    IEnumerator OrientTo(Vector3 pos)
    {
        var tempFacing = boss.transform.position.x > pos.x ? -1 : 1;
        isfacing = true;
        if (tempFacing != facing)
        {
            isfacing = false;
            facing = tempFacing;
            
            float angle = 0f; 
            if (facing == 1)
            {
                angle = rightAngle;
            }
            else
            {
                angle = leftAngle;
            }
            
            // Killing tweens tagged BossRot keeps two rotations from driving the model at once.
            var rotTweens =
                DG.Tweening.DOTween.TweensById("BossRot"); // get existing rotation Tweens on this Rotate Transform
            if (rotTweens != null)
                for (int i = 0; i < rotTweens.Count; i++)
                    rotTweens[i].Kill(); // kill existing rotations if needed

            yield return boss.model.DORotate(Vector3.up * angle, 0.5f, RotateMode.Fast)
                .SetEase(Ease.OutCubic).SetId("BossRot").WaitForCompletion();
        }

        yield return null;
    }

    /// <summary>
    /// Performs the same turn as OrientTo, but the caller supplies the facing and nothing waits for
    /// the rotation.
    /// </summary>
    void OrientToVelocity(int tempFacing)
    {
        isfacing = true;
        if (tempFacing != facing)
        {
            isfacing = false;
            facing = tempFacing;
            float angle = 0f; 
            if (facing == 1)
            {
                angle = rightAngle;
            }
            else
            {
                angle = leftAngle;
            }
            var rotTweens =
                DG.Tweening.DOTween.TweensById("BossRot"); // get existing rotation Tweens on this Rotate Transform
            if (rotTweens != null)
                for (int i = 0; i < rotTweens.Count; i++)
                    rotTweens[i].Kill(); // kill existing rotations if needed
            
                boss.model.DORotate(Vector3.up * angle, 0.5f, RotateMode.Fast)
                    .SetEase(Ease.OutCubic).SetId("BossRot");
        }
        
    }
    void OrientToAngle(float angle)
    {
        // Angles above 90 degrees count as facing -1; this follows the same convention as the
        // rightAngle and leftAngle fields.
        if (angle > 90f)
            facing = -1;
        else
            facing = 1;
        var rotTweens =
            DG.Tweening.DOTween.TweensById("BossRot"); // get existing rotation Tweens on this Rotate Transform
        if (rotTweens != null)
            for (int i = 0; i < rotTweens.Count; i++)
                rotTweens[i].Kill(); // kill existing rotations if needed

        // Unlike the other two methods, this one rotates in local space.
        boss.model.DOLocalRotate(Vector3.up * angle, 0.5f, RotateMode.Fast)
            .SetEase(Ease.OutCubic).SetId("BossRot");
    }

    /// <summary>
    /// Counts only the first hit of each hit phase, since isHit stays set until a phase coroutine
    /// clears it; it also destroys any TNT still held.
    /// </summary>
    void OnHit(PlayerManager player)
    {
        if (inHitPhase && !isHit)
        {
            isHit = true;
            if (currentTnt != null)
            {
                Destroy(currentTnt);
            }

            if (hurtSound)
            {
                hurtSound.Play();
            }
        }
    }

    /// <summary>
    /// Intro cutscene. It disables the camera controller and level camera zones and locks player
    /// input, closes the door, sends the dynamite to the barrage, and then tweens the camera onto
    /// zone.
    /// </summary>
    IEnumerator CamSurBoss(BoxCollider2D zone)
    {
        cam = Camera.main.GetComponent<CameraController>();
        cam.enabled = false;
        
        for (int i = 0; i < levelCamZones.Length; i++)
        {
            levelCamZones[i].SetActive(false);
        }
        Manager.MasterGame.player._states.activeInputs = false;
        porte.SetActive(true);
        yield return porte.transform.DOMove(porteTarget.position, 1f).SetEase(Ease.InQuad).WaitForCompletion();
        tntExploSound.pitch = 0.9f;
        tntExploSound.Play();
        yield return new WaitForSeconds(1f);
        tntExploSound.pitch = 1;
        var dynStartPos = dynamiteStart.transform.position;
        dynamiteStart.transform.DORotate(Vector3.forward * -360 * 2, 2f).SetEase(Ease.Linear);
        yield return dynamiteStart.transform.DOJump(barrageParticle.transform.position, 5,1, 1.5f).SetEase(Ease.Linear).WaitForCompletion();
        dynamiteStart.SetActive(false);
        dynamiteStart.transform.position = dynStartPos;
        barrageParticle.SetActive(true);
        ExplodeBarrage();
        tntExploSound.Play();
        yield return new WaitForSeconds(1f);
        var ratioZone = zone.size.x / zone.size.y;
        var ratioScreen = (float)Screen.width / Screen.height;
        // Orthographic size is half the visible height, and visible width is 2 × size × aspect, so
        // this fits the zone's width. For example, a zone 32 wide at 16:9 gives 32 / 2 / 1.778 ≈
        // 9.
        var wantedSize =  zone.size.x / 2 / ratioScreen;
        
        DOTween.To(()=>cam.GetComponent<Camera>().orthographicSize,x=>cam.GetComponent<Camera>().orthographicSize = x,wantedSize,2f);
        
        // Raising the centre by wantedSize minus half the zone height lines the view's bottom up
        // with the zone's bottom; for example, size 9 and zone height 10 give +4, plus the
        // collider offset.
        Vector3 wantedPos = zone.transform.position + (wantedSize - zone.size.y / 2) * Vector3.up + (Vector3)zone.offset;
        yield return cam.transform.DOMove(wantedPos,2).WaitForCompletion();
        // Copies the tweened size into the controller so that, once re-enabled, it continues from
        // that size.
        cam._currentZoom = cam.GetComponent<Camera>().orthographicSize;
        cam.enabled = true;
        SoundManager.instance.bossMusic.Play();
        // Advances the boss animator; ActivatePlayer is later called by
        // BossW4_State_ActivatePlayer when its animator state exits.
        boss.anim.SetTrigger(state_Next);

    }

    public void ActivatePlayer()
    {
        Manager.MasterGame.player._states.activeInputs = true;
        StartCoroutine(Phase1());
    }
    IEnumerator Die()
    {
        yield return null;
        // Turns the explosion ±90° around y so it faces the same side as the boss.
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
        // The stage ends two seconds after the explosion appears.
        yield return new WaitForSeconds(2);
        Manager.MasterGame.endStage();
    }

   #endregion


   #region TNT

   /// <summary>
   /// Handles the OnSpawn attack event. The TNT is parented to the left hand so it follows the
   /// animation until thrown, and it shares this object's explosion sound.
   /// </summary>
   void SpawnTNT()
    {
        if (tntPrefab != null && boss.leftHand != null)
        {
            isThrowing = true;
            currentTnt = Instantiate(tntPrefab, boss.leftHand.position, boss.leftHand.rotation);
            currentTnt.transform.SetParent(boss.leftHand);
            if (currentTnt.GetComponent<BossTNT>() != null)
            {
                currentTnt.GetComponent<BossTNT>().tntExploSound = tntExploSound;
            }
        }
        else
        {
            Debug.Log("No !");
        }
    }

    /// <summary>
    /// Handles OnThrow. The TNT is detached and given throwDir scaled to speed, mirrored in x when
    /// facing is -1, with spin opposite to facing. For example, throwDir (1,1) with speed 10 gives
    /// (7.07, 7.07), or (-7.07, 7.07) when facing left.
    /// </summary>
    void ThrowTNT()
    {
        if (currentTnt != null)
        {
            currentTnt.transform.SetParent(null);
           
            Vector2 dir = throwDir.normalized * speed;
            if (facing == -1)
                dir.x = -dir.x;
            currentTnt.GetComponent<Rigidbody2D>().velocity = dir;
            currentTnt.GetComponent<Rigidbody2D>().angularVelocity =
                -UnityEngine.Random.Range(500, 900) * facing;
            currentTnt.GetComponent<Rigidbody2D>().isKinematic = false;
            if (throwSound != null)
            {
                throwSound.Play(); 
            }
            // After 0.2 s, EndThrow clears currentTnt, so OnHit no longer destroys the TNT already
            // in flight.
            Invoke("EndThrow", 0.2f);
        }
    }
    void EndThrow() { isThrowing = false; currentTnt = null; }
    #endregion

    /// <summary>
    /// Disables the barrage collider and explodes each active ExplodePiece child from a point 0.5–1
    /// units right of it and 0.5 below.
    /// </summary>
    public void ExplodeBarrage()
    {
        if (barrageContainer.GetComponent <BoxCollider2D>() != null)
        {
            barrageContainer.GetComponent <BoxCollider2D>().enabled = false;
        }

        if (barrageParticle)
        {
            barrageParticle.SetActive(true);

        }
        var dynamites = barrageContainer.GetComponentsInChildren <ExplodePiece>();

        foreach (var dyn in dynamites)
        {
            dyn.Explode(dyn.transform.position + new Vector3(UnityEngine.Random.Range(0.5f,1f), -0.5f, 0), 1500, 3, 100);
        }
    }
}
