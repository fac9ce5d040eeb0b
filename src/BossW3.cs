/*
 * Runs a three-phase boss fight. When the player enters the trigger, the player is locked, the
 * door closes and the camera frames the arena; then the spawned boss runs back and forth between
 * bossRoomLeft and bossRoomRight until its hurt zone is touched. After each hit the animator takes
 * over, and animator states using BossW3_State can call ExplodeIceBlock and JumpAndHide.
 * JumpAndHide moves the boss to hidePlace and starts Crush, which drops turbines for ten seconds
 * before starting the next phase. Phases 2 and 3 drop the boss back in on the side farther from
 * the player and run faster, and the hit in phase 3 leads to Die and the end of the stage. Facing,
 * speeds, phase and hit flags are shared state read or written by the coroutines, OnHit and
 * BossW3_State, and OnRespawn resets them and respawns the boss.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

public class BossW3 : Boss
{
    /// <summary>
    /// Set when the player first enters the trigger so the fight starts once; cleared by OnRespawn,
    /// and Crush's turbine loop also stops when it is false.
    /// </summary>
    private bool isActive = false;
	/// <summary>
	/// True when the last orientation call found the boss already facing the requested way; false
	/// only on the call that flipped facing, which Run uses to bounce its speed.
	/// </summary>
	private bool isfacing = false;

    /// <summary>
    /// Singleton that BossW3_State reaches through; set in Start and cleared in OnDestroy only if
    /// it still points to this object.
    /// </summary>
    public static BossW3 instance;
    /// <summary>
    /// Captured in CamSurBoss and null until the fight starts, which is why OnRespawn restores the
    /// camera only when it is set.
    /// </summary>
    private CameraController cam;
    [Header("Boss Definition")]
    public GameObject bossPrefab;
    public BossControllerW2 boss;
    [HideInInspector] public bool spin = true;
    /// <summary>
    /// OnHit counts a touch only while this is true; each phase sets it for the running part and
    /// clears it after the hit.
    /// </summary>
    public bool inHitPhase = true;


    public bool isGrounded;
    /// <summary>
    /// Boss body velocity estimated in Update from the position change since the previous frame.
    /// </summary>
    private Vector3 vel = Vector3.zero;
    private Vector3 lastPos;
    private float currentspeed;
    /// <summary>
    /// 1 for right and -1 for left; chooses between rightAngle and leftAngle and gives run and roll
    /// speeds their sign.
    /// </summary>
    public int facing = 1;
    /// <summary>
    /// Y rotations given to the model when facing right or left.
    /// </summary>
    public float rightAngle = 15;
    public float leftAngle = 155;
    public float facingAngle = 155;
    [Header("Objects and Dummies")]
    public Transform startPos;
    public BoxCollider2D startCamZone;
    public GameObject porte;
    public GameObject IceBlockContainer;
    public GameObject iceBlockParticle;
    /// <summary>
    /// Turbines Crush picks from; neighbouring list positions count as adjacent when deciding
    /// whether one may drop.
    /// </summary>
    public List<Transform> turbines = new List<Transform>();
    /// <summary>
    /// Turbines currently falling, shaking or rising; one leaves this list only when its rising
    /// tween completes.
    /// </summary>
    private List<Transform> activeTurbines = new List<Transform>();
    private List<Transform> neighbourTurbines = new List<Transform>();
    private Coroutine currentCoroutine;
    public int currentPhase = 1;

    private bool isRunning = false;
    /// <summary>
    /// End of the room Run heads for; swapped between bossRoomLeft and bossRoomRight on arrival.
    /// </summary>
    private Transform runTarget;

    /// <summary>
    /// Material whose main texture is tex1 while the boss runs and tex2 after the hits in phases 1
    /// and 2.
    /// </summary>
    public Material mat;
    public Texture tex1;
    public Texture tex2;

    [Header("Phase 1")]

    public float runSpeed = 8f;
    public float rollSpeed = 3f;

    public GameObject[] levelCamZones;

    [Header("Sounds")]
    public AudioSource icebergExplosionSound;
    public AudioSource doorSound;
    public AudioSource trapSound;
    public AudioSource hurtSound;
    /// <summary>
    /// Written by BossW3_State: reset on each state entry and eased toward rollSpeed times facing
    /// while rolling.
    /// </summary>
    public float currentRollSpeed;
    /// <summary>
    /// Without it JumpAndHide does nothing, and Crush, the only starter of Phase2 and Phase3 here,
    /// is never started.
    /// </summary>
    public Transform hidePlace;
    /// <summary>
    /// The boss is spawned before the singleton is set; the respawn subscription is skipped when
    /// there is no Manager.MasterGame.
    /// </summary>
    private void Start()
    {
        SpawnBoss();
        instance = this;
        if (Manager.MasterGame) Manager.MasterGame.OnRespawn += OnRespawn;
    }

    /// <summary>
    /// Instantiates the boss prefab at startPos under this object, keeps its BossControllerW2,
    /// routes its hurt zone to OnHit and restores the running texture.
    /// </summary>
    private void SpawnBoss()
    {
        GameObject bossInstance = Instantiate(bossPrefab, startPos.position, bossPrefab.transform.rotation);
        bossInstance.transform.SetParent(transform);
        boss = bossInstance.GetComponentInChildren<BossControllerW2>();
        boss.hurtZone.OnPlayerEnter += OnHit;
        mat.mainTexture = tex1;
    }

    /// <summary>
    /// Puts the fight back to its state before the trigger: reactivates every ice piece, inactive
    /// ones included, so they can explode again, clears run and phase state, reenables level camera
    /// zones and the camera's normal zoom, and replaces the boss with a fresh spawn.
    /// </summary>
    private void OnRespawn()
    {
        foreach (ExplodePiece item in IceBlockContainer.GetComponentsInChildren<ExplodePiece>(true))
        {
            item.gameObject.SetActive(true);
        }
        currentspeed = 0;
        runTarget = null;
        isRunning = false;
        hasStarted = false;
        currentPhase = 1;

        if (levelCamZones != null)
        {
            for (int i = 0; i < levelCamZones.Length; i++)
            {
                levelCamZones[i].SetActive(true);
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
        // Stops any running phase, Crush or OrientTo coroutine before the new boss is spawned, so
        // only the OrientTo started below outlives the reset.
        StopAllCoroutines();
        if (porte != null) porte.SetActive(false);
        facing = 1;
        if (boss != null)
        {
            // Destroying and respawning gives the boss its starting position, colliders and model
            // state back.
            Destroy(boss.gameObject);
            SpawnBoss();
        }
        boss.hurtZone.OnPlayerEnter += OnHit;
        // Turns the fresh boss toward a point one unit to its left.
        StartCoroutine(OrientTo(boss.transform.position - Vector3.right));
    }

    private void OnDestroy()
    {
        if (instance == this) instance = null;
        if (Manager.MasterGame) Manager.MasterGame.OnRespawn -= OnRespawn;
    }

    void OnTriggerEnter2D(Collider2D other)
    {
        // With this guard, further entries by the player start nothing until a respawn clears
        // isActive.
        if (!isActive && other.CompareTag("Player"))
        {
            isActive = true;
            StartCoroutine("MainFight");
        }
    }

    private void Update()
    {
        // Box spanning the groundCheck collider's offset centre plus and minus half its size,
        // tested against the ground layer.
        isGrounded = Physics2D.OverlapArea((Vector2)boss.groundCheck.transform.position + boss.groundCheck.offset - boss.groundCheck.size / 2, (Vector2)boss.groundCheck.transform.position + boss.groundCheck.offset + boss.groundCheck.size / 2, layerList.layers.ground) != null;
        // Skipped while time is paused, so a zero delta never divides the position change.
        if (Time.deltaTime > 0)
        {
            vel = (boss.body.transform.position - lastPos) / Time.deltaTime;
        }
        SetAnimator();
        // Stored after SetAnimator so the next frame's velocity uses this frame's position.
        lastPos = boss.body.transform.position;
    }

    /// <summary>
    /// Only the first touch in a hit phase sets isHit; the running phase coroutine sees it, stops
    /// the boss and clears it again.
    /// </summary>
    void OnHit(PlayerManager player)
    {
        if (inHitPhase && !isHit)
        {
            isHit = true;
            if (boss.hitParticle) boss.hitParticle.SetActive(true);
        }
    }

    // ______________________________________________ Animations _____________________
    private void SetAnimator()
    {
    }



    /// <summary>
    /// Entry point of the fight: framing the camera completes before Phase1 begins.
    /// </summary>
    IEnumerator MainFight()
    {
        yield return StartCoroutine(CamSurBoss(startCamZone));
        yield return StartCoroutine(Phase1());
    }

    /// <summary>
    /// Takes the camera off its controller, disables level camera zones, freezes player input and
    /// closes the door, then fits the camera to the zone before handing control back with a fixed
    /// zoom and X constraint.
    /// </summary>
    IEnumerator CamSurBoss(BoxCollider2D zone)
    {
        cam = Camera.main.GetComponent<CameraController>();
        cam.enabled = false;
        int i;
        for (i = 0; i < levelCamZones.Length; i++)
        {
            levelCamZones[i].SetActive(false);
        }

        Manager.MasterGame.player._states.activeInputs = false;
        porte.SetActive(true);
        doorSound.Play();
        yield return new WaitForSeconds(1);

        Vector2 sizeZone = zone.size;
        float ratioZone = sizeZone.x / zone.size.y;
        float ratioScreen = (float)Screen.width / Screen.height;
        // Half the zone width over the screen aspect is the orthographic size that shows the full
        // zone width: a 20 by 10 zone on a 16:9 screen gives 10 / 1.778 = 5.625.
        float wantedSize = zone.size.x / 2 / ratioScreen;

        // Zoom and move tweens both last two seconds, so waiting on the move also covers the zoom.
        DOTween.To(() => cam.GetComponent<Camera>().orthographicSize, x => cam.GetComponent<Camera>().orthographicSize = x, wantedSize, 2);

        // Raises the camera by the extra half-height so the view's bottom meets the zone's bottom:
        // with the numbers above, 5.625 - 5 = 0.625 up, putting the lower edge at centre + 0.625 -
        // 5.625 = centre - 5.
        Vector3 wantedPos = zone.transform.position + (wantedSize - zone.size.y / 2) * Vector3.up;
        yield return cam.transform.DOMove(wantedPos, 2).WaitForCompletion();

        cam.MinimumZoom = wantedSize;
        cam.MaximumZoom = wantedSize;
        cam.ForceCurrentZoom(wantedSize);
        cam.ConstraintX = true;
        cam.enabled = true;
        SoundManager.instance.bossMusic.Play();
        // Player input stays off after this until StartCombat is called.
        boss.anim.SetTrigger("Next");
    }

    /// <summary>
    /// Only method in this class that gives input back after CamSurBoss froze it.
    /// </summary>
    public void StartCombat()
    {
        Manager.MasterGame.player._states.activeInputs = true;
    }

    /// <summary>
    /// Works out which side pos lies on, flips facing if needed and waits for the half-second model
    /// rotation; if already facing that way it only waits one frame.
    /// </summary>
    IEnumerator OrientTo(Vector3 pos)
    {
        int tempFacing = (boss.transform.position.x > pos.x) ? -1 : 1;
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
            // Earlier rotations tagged BossRot are killed first so two turns never run on the
            // model at once.
            List<Tween> rotTweens = DOTween.TweensById("BossRot");
            if (rotTweens != null)
            {
                for (int i = 0; i < rotTweens.Count; i++)
                {
                    rotTweens[i].Kill();
                }
            }
            yield return boss.model.DORotate(Vector3.up * angle, .5f, RotateMode.Fast).SetEase(Ease.OutCubic).SetId("BossRot").WaitForCompletion();
        }
        yield return null;
    }

    /// <summary>
    /// Same turn as OrientTo without waiting, so Run can call it every frame; a tween starts only
    /// on the frame facing changes.
    /// </summary>
    void OrientToVelocity(int tempFacing)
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
            List<Tween> rotTweens = DOTween.TweensById("BossRot");
            if (rotTweens != null)
            {
                for (int i = 0; i < rotTweens.Count; i++)
                {
                    rotTweens[i].Kill();
                }
            }
            boss.model.DORotate(Vector3.up * angle, .5f, RotateMode.Fast).SetEase(Ease.OutCubic).SetId("BossRot");
        }
    }

    /// <summary>
    /// Angles over 90, as the default leftAngle, are treated as facing left (-1).
    /// </summary>
    void OrientToAngle(float angle)
    {
        // Unlike the other two, this sets facing without touching isfacing and rotates in local
        // space.
        facing = (angle > 90) ? -1 : 1;
        List<Tween> rotTweens = DOTween.TweensById("BossRot");
        if (rotTweens != null)
        {
            for (int i = 0; i < rotTweens.Count; i++)
            {
                rotTweens[i].Kill();
            }
        }
        boss.model.DOLocalRotate(Vector3.up * angle, .5f, RotateMode.Fast).SetEase(Ease.OutCubic).SetId("BossRot");
    }

    /// <summary>
    /// Drives one frame of running toward runTarget: turns toward it, eases horizontal speed toward
    /// runningSpeed in the facing direction and keeps the body's vertical velocity.
    /// </summary>
    void Run(float runningSpeed)
    {
        int tempFacing = (runTarget.position.x - boss.transform.position.x > 0) ? 1 : -1;
        OrientToVelocity(tempFacing);
        // A lerp factor of deltaTime * 2 closes about 3.3% of the gap per frame at 60 fps.
        currentspeed = Mathf.Lerp(currentspeed, runningSpeed * facing, Time.deltaTime * 2);
        // On the turning frame the speed still points the old way, so it is negated and halved:
        // moving right at 8, the turn frame lerps to about 7.47 and then becomes about -3.73.
        if (!isfacing) currentspeed = -(currentspeed / 2);
        boss.body.velocity = new Vector2(currentspeed, boss.body.velocity.y);

        // Within 0.2 units horizontally the target swaps to the other end, so the boss paces the
        // room until hit.
        if (Mathf.Abs(runTarget.position.x - boss.transform.position.x) < .2f)
        {
            runTarget = (runTarget == bossRoomLeft) ? bossRoomRight : bossRoomLeft;
        }
    }

    /// <summary>
    /// Waits for hasStarted, then runs at runSpeed until isHit; afterwards the boss is frozen as
    /// kinematic with its collider off, the hit flags are cleared and the animator takes over with
    /// Hit.
    /// </summary>
    IEnumerator Phase1()
    {
        while (!hasStarted)
        {
            yield return new WaitForEndOfFrame();
        }
        inHitPhase = true;
        isRunning = true;
        boss.runParticle.activate();
        runTarget = bossRoomLeft;
        while (!isHit)
        {

            Run(runSpeed);
            yield return new WaitForEndOfFrame();
        }
        boss.body.isKinematic = true;
        boss.GetComponent<BoxCollider2D>().enabled = false;
        boss.body.velocity = Vector2.zero;
        boss.runParticle.deactivate(false);
        isHit = false;
        inHitPhase = false;
        yield return null;
        boss.anim.SetTrigger("Hit");
        mat.mainTexture = tex2;

    }

    /// <summary>
    /// Drops the boss back in and repeats the running phase at 1.25 times runSpeed, 10 with the
    /// default 8.
    /// </summary>
    IEnumerator Phase2()
    {
        mat.mainTexture = tex1;
        currentspeed = 0f;
        currentPhase = 2;
        // The boss lands on the side farther from the player and runs toward the other: with the
        // player nearer the right end, it lands at bossRoomLeft facing right.
        Transform fallPos; if (Vector2.Distance(Manager.MasterGame.player.transform.position, bossRoomLeft.position) > Vector2.Distance(Manager.MasterGame.player.transform.position, bossRoomRight.position))
        {
            fallPos = bossRoomLeft;
            runTarget = bossRoomRight;
            facing = 1;
        }
        else
        {
            fallPos = bossRoomRight;
            runTarget = bossRoomLeft;
            facing = -1;
        }

        // Only x jumps to fallPos; y keeps the hiding height so the tween below can drop it.
        boss.transform.position = new Vector3(fallPos.position.x, boss.transform.position.y, boss.transform.position.z);
        boss.GetComponent<BoxCollider2D>().enabled = true;

        float angle;
        if (facing == 1)
        {
            angle = rightAngle;
        }
        else
        {
            angle = leftAngle;
        }
        // Set directly rather than tweened so the model already faces its run direction while
        // falling.
        boss.model.eulerAngles = Vector3.up * angle;
        yield return boss.transform.DOMoveY(fallPos.position.y, 1.5f).SetEase(Ease.InQuad).WaitForCompletion();
        // Physics resumes only once the 1.5 second fall has ended.
        boss.body.isKinematic = false;

        inHitPhase = true;
        isRunning = true;
        boss.runParticle.activate();
        boss.anim.Play("Base Layer.Phase2.Run");

        while (!isHit)
        {

            Run(runSpeed * 1.25f);
            yield return new WaitForEndOfFrame();
        }
        boss.body.isKinematic = true;
        boss.GetComponent<BoxCollider2D>().enabled = false;
        boss.body.velocity = Vector2.zero;
        boss.runParticle.deactivate(false);
        isHit = false;
        inHitPhase = false;
        yield return null;
        boss.anim.SetTrigger("Hit");
        mat.mainTexture = tex2;
    }

    /// <summary>
    /// Same as Phase2 at 1.5 times runSpeed, 12 with the default 8, but its hit starts Die instead
    /// of handing over to the animator.
    /// </summary>
    IEnumerator Phase3()
    {
        mat.mainTexture = tex1;
        currentspeed = 0f;
        currentPhase = 3;
        Transform fallPos; if (Vector2.Distance(Manager.MasterGame.player.transform.position, bossRoomLeft.position) > Vector2.Distance(Manager.MasterGame.player.transform.position, bossRoomRight.position))
        {
            fallPos = bossRoomLeft;
            runTarget = bossRoomRight;
            facing = 1;
        }
        else
        {
            fallPos = bossRoomRight;
            runTarget = bossRoomLeft;
            facing = -1;
        }

        boss.transform.position = new Vector3(fallPos.position.x, boss.transform.position.y, boss.transform.position.z);
        boss.GetComponent<BoxCollider2D>().enabled = true;

        float angle;
        if (facing == 1)
        {
            angle = rightAngle;
        }
        else
        {
            angle = leftAngle;
        }
        boss.model.eulerAngles = Vector3.up * angle;
        yield return boss.transform.DOMoveY(fallPos.position.y, 1.5f).SetEase(Ease.InQuad).WaitForCompletion();
        boss.body.isKinematic = false;

        inHitPhase = true;
        isRunning = true;
        boss.runParticle.activate();
        boss.anim.Play("Base Layer.Phase3.Run");


        while (!isHit)
        {

            Run(runSpeed * 1.5f);
            yield return new WaitForEndOfFrame();
        }
        boss.body.isKinematic = true;
        boss.GetComponent<BoxCollider2D>().enabled = false;
        boss.body.velocity = Vector2.zero;
        boss.runParticle.deactivate(false);

        isHit = false;
        inHitPhase = false;
        boss.hurtParticle.activate();
        StartCoroutine(Die());
        yield return null;

    }

    /// <summary>
    /// Only active pieces are found here; each is blown from a point 1.5 units below the container,
    /// shifted randomly by up to one unit in x and z.
    /// </summary>
    public void ExplodeIceBlock()
    {
        if (iceBlockParticle) iceBlockParticle.SetActive(true);
        foreach (ExplodePiece pieces in IceBlockContainer.GetComponentsInChildren<ExplodePiece>())
        {
            pieces.Explode(IceBlockContainer.transform.position + new Vector3(Random.Range(-1f, 1f), -1.5f, Random.Range(-1f, 1f)), 1500, 3, 100);
        }
    }
    /// <summary>
    /// Turns toward hidePlace and moves there over one second; Crush for the current phase starts
    /// only when the move completes.
    /// </summary>
    public void JumpAndHide()
    {
        if (hidePlace)
        {
            StartCoroutine(OrientTo(hidePlace.position));
            boss.transform.DOMove(hidePlace.position, 1).SetEase(Ease.OutQuad).OnComplete(() => { StartCoroutine(Crush(currentPhase)); });
        }
    }

    /// <summary>
    /// For ten seconds, or until isActive is cleared, repeatedly picks a free turbine, drops it to
    /// the room floor height, shakes it and raises it back, pausing a random time between attempts;
    /// then it advances the animator and starts the next phase.
    /// </summary>
    IEnumerator Crush(int phase)
    {
        float rotorSpeed = 10f;
        float startTime = Time.time;
        float endPhase = Time.time;
        endPhase += 10;


        float fallTime = 1;
        float upTime = 2;

        float minWait = 2f;
        float maxWait = 3f;

        float maxSimultaneous = 4;
        // Phases 1 and 2 override these; any other phase keeps the defaults above.
        switch (currentPhase)
        {
            case 1:
                {
                    fallTime = 1.75f;
                    upTime = 2;

                    minWait = 1;
                    maxWait = 1.5f;

                    maxSimultaneous = 4;
                    break;
                }
            case 2:
                {
                    fallTime = 1.25f;
                    upTime = 1.5f;

                    minWait = .5f;
                    maxWait = 1.3f;

                    maxSimultaneous = 7;
                    break;
                }
        }


        while (Time.time < endPhase && this.isActive)
        {
            // A new drop is tried only while fewer than maxSimultaneous turbines are in flight.
            if (turbines.Count > 0 && activeTurbines.Count < maxSimultaneous)
            {
                bool canLaunchTurbine = false;
                int index = 0;
                while (!canLaunchTurbine)
                {
                    index = Random.Range(0, turbines.Count);
                    bool isActive = activeTurbines.Contains(turbines[index]);
                    // List ends count as blocked, so an end turbine is rejected when its one
                    // neighbour is active, and a middle one when both neighbours are.
                    bool isClampedLeft = (index == 0 || activeTurbines.Contains(turbines[index - 1]));
                    bool isClampedRight = (index == turbines.Count - 1 || activeTurbines.Contains(turbines[index + 1]));

                    canLaunchTurbine = !isActive && !(isClampedLeft && isClampedRight);

                    // The random pick is retried once per frame until a turbine qualifies.
                    yield return new WaitForEndOfFrame();
                }

                Transform turb = turbines[index];
                float startY = turb.position.y;
                activeTurbines.Add(turb);
                // The turbine's direct children are the rotors spun below.
                List<Transform> rotors = new List<Transform>();
                foreach (Transform item in turb)
                {
                    rotors.Add(item);
                }
                // Shared by the fall and rise callbacks, so each update's rotor spin comes from
                // the height change since the previous update.
                float lastPos = turb.position.y;
                turb.DOMoveY(bossRoomLeft.position.y, fallTime).SetEase(Ease.InQuad).OnUpdate(() =>
                {
                    float height = turb.position.y - lastPos;
                    lastPos = turb.position.y;
                    for (int i = 0; i < rotors.Count; i++)
                    {
                        // Even and odd rotors spin opposite ways by rotorSpeed degrees per unit of
                        // height, and the spin reverses between falling and rising because the
                        // height change changes sign.
                        int dir = (i % 2 == 0) ? 1 : -1;

                        rotors[i].eulerAngles += Vector3.up * height * rotorSpeed * dir;
                    }
                }).

                OnComplete(() =>
                {
                    // After landing it shakes sideways by 0.4 units for one second before rising.
                    turb.DOShakePosition(1, Vector3.right * .4f, 10, 90, false).SetEase(Ease.OutQuad).OnComplete(() =>
                    {
                        turb.DOMoveY(startY, upTime).SetEase(Ease.Linear).OnUpdate(() =>
                        {
                            float height = turb.position.y - lastPos;
                            lastPos = turb.position.y;
                            for (int i = 0; i < rotors.Count; i++)
                            {
                                int dir = (i % 2 == 0) ? 1 : -1;

                                rotors[i].eulerAngles += Vector3.up * height * rotorSpeed * dir;
                            }
                        }).OnComplete(() =>
                        {
                            // Removing it only here keeps a turbine unselectable through its whole
                            // fall, shake and rise.
                            activeTurbines.Remove(turb);

                        });
                    });

                });
            }

            // The wait happens whether or not a turbine was launched.
            float waitTime = Random.Range(minWait, maxWait);
            yield return new WaitForSeconds(waitTime);
        }

        boss.anim.SetTrigger("Next");
        // From phase 1 this starts Phase2 and from phase 2 Phase3; phase 3 starts nothing here.
        if (currentPhase == 1)
        {
            StartCoroutine(Phase2());
        }
        else if (currentPhase == 2)
        {
            StartCoroutine(Phase3());
        }
        yield return null;
    }

    /// <summary>
    /// Points the explosion effect toward the facing side and freezes the body, then swaps the
    /// model for the explosion, disables its colliders and ends the stage two seconds later.
    /// </summary>
    IEnumerator Die()
    {
        yield return null;
        if (facing == 1)
        {
            boss.bossExplode.transform.localEulerAngles = Vector3.up * 90;
        }
        else
        {
            boss.bossExplode.transform.localEulerAngles = Vector3.up * -90;
        }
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
        Manager.MasterGame.endStage();
    }

}
