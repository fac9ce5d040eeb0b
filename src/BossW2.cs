/*
 * Runs a three-phase boss fight around a boss prefab that it spawns as a child and drives through
 * physics, DOTween and animator parameters. When the player first enters this object's trigger,
 * CamSurBoss locks the camera onto the arena, shows the door and freezes input; ActivatePlayer
 * later restores input and starts Phase1. Each phase coroutine polls isHit, which OnHit sets from
 * the boss's hurt zone, then freezes the boss and advances currentPhase. JumpNext starts
 * JumpToNextPos, which launches Phase2 or Phase3 before jumping to that phase's landing spot. A
 * hit in Phase3 leads to Die, and OnRespawn puts the camera, projectiles, flags and boss back to
 * their starting state.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

public class BossW2 : MonoBehaviour
{
	/// <summary>
	/// Animator parameter hashes, computed once in the static constructor and reused by SetAnimator
	/// every frame.
	/// </summary>
	private static readonly int state_grounded;

	private static readonly int state_VelocityX;

	private static readonly int state_VelocityXAbs;

	private static readonly int state_VelocityY;

	private static readonly int state_Run;

	/// <summary>
	/// Set in Awake and cleared in OnDestroy only if it still points here; BossW2_AnimEvents and
	/// BossW2_State_ActivatePlayer reach the fight through it.
	/// </summary>
	public static BossW2 instance;

	[HideInInspector]
	public bool jump;

	private Vector3 lastPos;

	/// <summary>
	/// Velocity measured from position change in Update, so it also reflects tween-driven motion
	/// such as the jump in JumpToNextPos; only its y feeds the animator.
	/// </summary>
	private Vector3 vel;

	[HideInInspector]
	public bool spin = true;

	/// <summary>
	/// Latched by OnHit and polled by the phase coroutines, which clear it once they handle the
	/// hit.
	/// </summary>
	public bool isHit;

	/// <summary>
	/// Gates OnHit and TrigNextPosition; cleared after the phase 1 and phase 2 hits and set again
	/// after each landing.
	/// </summary>
	private bool inHitPhase = true;

	[HideInInspector]
	public bool death;

	/// <summary>
	/// 1 for right and -1 for left; mirrors run speed and coconut x speed and picks rightAngle or
	/// leftAngle for the model's Y rotation.
	/// </summary>
	public int facing = 1;

	public float rightAngle = 15f;

	public float leftAngle = 155f;

	public float facingAngle = 155f;

	/// <summary>
	/// False only on the call where OrientTo or OrientToVelocity flips facing; Run then reverses
	/// and halves its speed.
	/// </summary>
	private bool isfacing;

	/// <summary>
	/// Keeps the trigger from starting the fight twice; OnRespawn resets it.
	/// </summary>
	private bool isActive;

	private CameraController cam;

	/// <summary>
	/// 0 during phase 1, 1 after the first hit, 2 after the second; indexes landingPositions and
	/// cocoSpeeds.
	/// </summary>
	public int currentPhase;

	[Header("Boss Definition")]
	public GameObject bossPrefab;

	public BossControllerW2 boss;

	public Color hurtColor;

	public float jumpForce;

	public bool isGrounded;

	private float currentspeed;

	[Header("Objects and Dummies")]
	public Transform startPos;

	public BoxCollider2D startCamZone;

	public GameObject porte;

	private Coroutine currentCoroutine;

	public Material mat;

	public Texture tex1;

	public Texture tex2;

	[Header("Phases")]
	public Vector2[] cocoSpeeds;

	public Transform[] landingPositions;

	private BossW2_TrigNextPos[] trigzones;

	/// <summary>
	/// Projectiles cleaned up by KillNanosAndCocos and Die; entries in nanos are also removed when
	/// enemy.OnDest reports them.
	/// </summary>
	public List<GameObject> coconuts = new List<GameObject>();

	public List<GameObject> nanos = new List<GameObject>();

	private bool isRunning;

	public bool isTrigged;

	[Header("Phase 1")]
	public Transform bossRoomLeft;

	public Transform bossRoomRight;

	private Transform runTarget;

	public float runSpeed = 8f;

	public Transform blockToPhase2;

	public Transform blockToPhase3;

	/// <summary>
	/// Level camera zones switched off during the fight and back on by OnRespawn.
	/// </summary>
	public GameObject[] levelCamZones;

	private void Awake()
	{
		SpawnBoss();
		instance = this;
		if (Manager.MasterGame)
		{
			Manager.MasterGame.OnRespawn += OnRespawn;
		}
		// Static event, so it is removed again in OnDestroy.
		enemy.OnDest += enemyDestroyed;
	}

	private void Start()
	{
		// Collected once, so OnRespawn only resets zones that existed at Start.
		trigzones = FindObjectsOfType<BossW2_TrigNextPos>();
		mat.mainTexture = tex1;
	}

	/// <summary>
	/// Spawns the boss at startPos, wires its hurt zone to OnHit and turns it toward the left.
	/// </summary>
	private void SpawnBoss()
	{
		GameObject bossObject = Instantiate(bossPrefab, startPos.position, bossPrefab.transform.rotation);
		bossObject.transform.SetParent(transform);
		boss = bossObject.GetComponent<BossControllerW2>();
		boss.hurtZone.OnPlayerEnter += OnHit;
		StartCoroutine(OrientTo(boss.transform.position - Vector3.right));
	}

	/// <summary>
	/// Returns everything the fight changed to its pre-fight state so the trigger can start the
	/// fight again.
	/// </summary>
	private void OnRespawn()
	{
		if (levelCamZones != null)
		{
			for (int i = 0; i < levelCamZones.Length; i++)
			{
				levelCamZones[i].SetActive(true);
			}
		}
		if (trigzones != null)
		{
			for (int j = 0; j < trigzones.Length; j++)
			{
				trigzones[j].isActive = false;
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
		// Stops any phase or camera coroutine on this component before its flags are reset.
		StopAllCoroutines();
		if (porte != null)
		{
			porte.SetActive(false);
		}
		KillNanosAndCocos(immediate: true);
		currentPhase = 0;
		isHit = false;
		inHitPhase = true;
		// Facing must be 1 before SpawnBoss so its OrientTo sees a change and rotates the new
		// model to leftAngle.
		facing = 1;
		mat.mainTexture = tex1;
		if (boss != null)
		{
			Destroy(boss.gameObject);
			SpawnBoss();
		}
		if (blockToPhase2 != null)
		{
			// The block tweens use SetAutoKill(false) in Phase2 and Phase3, so they still exist to
			// be rewound here.
			blockToPhase2.DORewind();
		}
		if (blockToPhase3 != null)
		{
			blockToPhase3.DORewind();
		}
	}

	private void enemyDestroyed(GameObject ennmy)
	{
		if (nanos.Contains(ennmy))
		{
			nanos.Remove(ennmy);
		}
	}

	/// <summary>
	/// With immediate true every object is destroyed outright; otherwise coconuts and nanos go
	/// through Coconut.Kill or enemy.die when present. Entries that are already destroyed compare
	/// as null and are skipped, and both lists are emptied afterward.
	/// </summary>
	private void KillNanosAndCocos(bool immediate = false)
	{
		for (int i = 0; i < coconuts.Count; i++)
		{
			if (coconuts[i] == null)
			{
				continue;
			}
			if (!immediate && coconuts[i].GetComponent<Coconut>() != null)
			{
				coconuts[i].GetComponent<Coconut>().Kill(withParticles: true);
			}
			else
			{
				Destroy(coconuts[i]);
			}
		}
		coconuts.Clear();
		for (int j = 0; j < nanos.Count; j++)
		{
			if (nanos[j] == null)
			{
				continue;
			}
			if (!immediate && nanos[j].GetComponent<enemy>() != null)
			{
				nanos[j].GetComponent<enemy>().die();
			}
			else
			{
				Destroy(nanos[j]);
			}
		}
		nanos.Clear();
	}

	private void Update()
	{
		// The box is built from the groundCheck collider's centre plus offset, plus or minus half
		// its size, and tested against the ground layer.
		isGrounded = Physics2D.OverlapArea((Vector2)boss.groundCheck.transform.position + boss.groundCheck.offset - boss.groundCheck.size / 2f, (Vector2)boss.groundCheck.transform.position + boss.groundCheck.offset + boss.groundCheck.size / 2f, layerList.layers.ground) != null;
		// Skips the division when deltaTime is 0, such as while paused, leaving vel at its last
		// value.
		if (Time.deltaTime > 0f)
		{
			vel = (boss.body.transform.position - lastPos) / Time.deltaTime;
		}
		SetAnimator();
		// Stored after use so the next frame's difference spans exactly one frame.
		lastPos = boss.body.transform.position;
	}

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
		enemy.OnDest -= enemyDestroyed;
	}

	private void SetAnimator()
	{
		boss.anim.SetBool(state_grounded, isGrounded);
		boss.anim.SetFloat(state_VelocityX, boss.body.velocity.x);
		boss.anim.SetFloat(state_VelocityXAbs, Mathf.Abs(boss.body.velocity.x));
		boss.anim.SetFloat(state_VelocityY, vel.y);
		boss.anim.SetBool(state_Run, isRunning);
	}

	private void OnTriggerEnter2D(Collider2D other)
	{
		if (!isActive && other.CompareTag("Player"))
		{
			isActive = true;
			// Started by name; the fight only begins on the first player entry while isActive is
			// false.
			StartCoroutine("MainFight");
		}
	}

	private IEnumerator MainFight()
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
	/// Runs the boss between the two room edges until hit, then freezes it, waits a frame, clears
	/// projectiles, plays Hit and sets currentPhase to 1 so the next jump targets
	/// landingPositions[1].
	/// </summary>
	private IEnumerator Phase1()
	{
		isRunning = true;
		boss.runParticle.activate();
		runTarget = bossRoomLeft;
		while (!isHit)
		{
			Run();
			yield return new WaitForEndOfFrame();
		}
		boss.body.isKinematic = true;
		boss.GetComponent<BoxCollider2D>().enabled = false;
		boss.body.velocity = Vector2.zero;
		boss.runParticle.deactivate();
		isHit = false;
		inHitPhase = false;
		yield return null;
		KillNanosAndCocos();
		boss.anim.SetTrigger("Hit");
		mat.mainTexture = tex2;
		currentPhase = 1;
	}

	/// <summary>
	/// Eases speed toward runSpeed*facing by a deltaTime fraction; e.g. from 0 with runSpeed 8 at
	/// deltaTime 0.02 it reaches 0.16. On a flip it turns into negative half its value, so 6
	/// becomes -3 and the boss heads the new way at once. The target swaps when the boss is within
	/// 0.2 units of it horizontally.
	/// </summary>
	private void Run()
	{
		int tempFacing = (runTarget.position.x - boss.transform.position.x > 0f) ? 1 : -1;
		OrientToVelocity(tempFacing);
		currentspeed = Mathf.Lerp(currentspeed, runSpeed * facing, Time.deltaTime);
		if (!isfacing)
		{
			currentspeed = -currentspeed / 2f;
		}
		boss.body.velocity = new Vector2(currentspeed, boss.body.velocity.y);
		if (Mathf.Abs(runTarget.position.x - boss.transform.position.x) < 0.2f)
		{
			runTarget = (runTarget == bossRoomLeft) ? bossRoomRight : bossRoomLeft;
		}
	}

	/// <summary>
	/// Slides blockToPhase2 4 units left over 1 second after a 3-second delay, then waits for the
	/// hit and sets currentPhase to 2.
	/// </summary>
	private IEnumerator Phase2()
	{
		blockToPhase2.DOMoveX(-4f, 1f).SetDelay(3f).SetRelative()
			.SetEase(Ease.InOutBack)
			.SetAutoKill(false);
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
		KillNanosAndCocos();
		boss.anim.SetTrigger("Hit");
		mat.mainTexture = tex2;
	}

	/// <summary>
	/// Slides blockToPhase3 4 units right after 1.5 seconds; on the hit it freezes the boss, clears
	/// projectiles and starts Die.
	/// </summary>
	private IEnumerator Phase3()
	{
		blockToPhase3.DOMoveX(4f, 1f).SetDelay(1.5f).SetEase(Ease.InOutBack)
			.SetRelative()
			.SetAutoKill(false);
		while (!isHit)
		{
			yield return new WaitForEndOfFrame();
		}
		boss.body.isKinematic = true;
		boss.GetComponent<BoxCollider2D>().enabled = false;
		isTrigged = false;
		inHitPhase = true;
		yield return null;
		KillNanosAndCocos();
		StartCoroutine(Die());
	}

	public void JumpNext()
	{
		StartCoroutine(JumpToNextPos());
	}

	/// <summary>
	/// Jumps only if a landing position exists for currentPhase. Phase2 or Phase3 starts before the
	/// jump, but it cannot register a hit until inHitPhase is set again after landing. The jump is
	/// one arc 4 units high over 3 seconds; physics then runs for 1 second so the boss settles
	/// before it becomes kinematic again.
	/// </summary>
	public IEnumerator JumpToNextPos()
	{
		if (landingPositions.Length > currentPhase)
		{
			StartCoroutine(OrientTo(landingPositions[currentPhase].position));
			if (currentPhase == 1)
			{
				StartCoroutine(Phase2());
			}
			if (currentPhase == 2)
			{
				StartCoroutine(Phase3());
			}
			yield return boss.transform.DOJump(landingPositions[currentPhase].position, 4f, 1, 3f).SetEase(Ease.Linear).WaitForCompletion();
			boss.anim.SetTrigger("Next");
			boss.GetComponent<BoxCollider2D>().enabled = true;
			boss.body.isKinematic = false;
			yield return new WaitForSeconds(1f);
			boss.body.isKinematic = true;
			boss.body.velocity = Vector2.zero;
			mat.mainTexture = tex1;
			isHit = false;
			inHitPhase = true;
			if (currentPhase == 1)
			{
				StartCoroutine(OrientTo(boss.transform.position + Vector3.right));
			}
			if (currentPhase == 2)
			{
				StartCoroutine(OrientTo(boss.transform.position - Vector3.right));
			}
		}
		yield return null;
	}

	/// <summary>
	/// Equal x counts as facing right. Any running "BossRot" tween is killed so rotations never
	/// overlap, and the coroutine waits for the turn to finish.
	/// </summary>
	private IEnumerator OrientTo(Vector3 pos)
	{
		int tempFacing = (boss.transform.position.x > pos.x) ? -1 : 1;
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
			List<Tween> rotTweens = DOTween.TweensById("BossRot");
			if (rotTweens != null)
			{
				for (int i = 0; i < rotTweens.Count; i++)
				{
					rotTweens[i].Kill();
				}
			}
			yield return boss.model.DORotate(Vector3.up * angle, 0.5f).SetEase(Ease.OutCubic).SetId("BossRot")
				.WaitForCompletion();
		}
		yield return null;
	}

	/// <summary>
	/// Called every frame from Run, so it only starts a rotation tween when facing actually changes
	/// and never waits for it.
	/// </summary>
	private void OrientToVelocity(int tempFacing)
	{
		isfacing = true;
		if (tempFacing != facing)
		{
			isfacing = false;
			facing = tempFacing;
			float angle = (facing != 1) ? leftAngle : rightAngle;
			List<Tween> rotTweens = DOTween.TweensById("BossRot");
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

	/// <summary>
	/// For example, leftAngle 155 gives -1 and rightAngle 15 gives 1.
	/// </summary>
	private void OrientToAngle(float angle)
	{
		// Angles above 90 count as facing -1.
		facing = (angle > 90f) ? -1 : 1;
		List<Tween> rotTweens = DOTween.TweensById("BossRot");
		if (rotTweens != null)
		{
			for (int i = 0; i < rotTweens.Count; i++)
			{
				rotTweens[i].Kill();
			}
		}
		// Rotates in local space, while OrientTo and OrientToVelocity use DORotate.
		boss.model.DOLocalRotate(Vector3.up * angle, 0.5f).SetEase(Ease.OutCubic).SetId("BossRot");
	}

	private void OnHit(PlayerManager player)
	{
		// Repeated contacts are ignored until the phase coroutine clears isHit.
		if (inHitPhase && !isHit)
		{
			isHit = true;
		}
	}

	/// <summary>
	/// Sizes the orthographic camera so its width equals the zone width, then aligns the camera's
	/// bottom with the zone's bottom. E.g. a 20x10 zone on a 16:9 screen gives 10/1.778 = 5.625,
	/// and the camera centre sits 0.625 above the zone centre.
	/// </summary>
	private IEnumerator CamSurBoss(BoxCollider2D zone)
	{
		cam = Camera.main.GetComponent<CameraController>();
		// Disabled so it doesn't fight the tweens; equal min and max zoom then pin the size once
		// it is re-enabled.
		cam.enabled = false;
		for (int i = 0; i < levelCamZones.Length; i++)
		{
			levelCamZones[i].SetActive(false);
		}
		Manager.MasterGame.player._states.activeInputs = false;
		porte.SetActive(true);
		yield return new WaitForSeconds(1f);
		float ratioZone = zone.size.x / zone.size.y;
		float ratioScreen = (float)Screen.width / Screen.height;
		float wantedSize = zone.size.x / 2f / ratioScreen;
		DOTween.To(() => cam.GetComponent<Camera>().orthographicSize, delegate(float x)
		{
			cam.GetComponent<Camera>().orthographicSize = x;
		}, wantedSize, 2f);
		Vector3 wantedPos = zone.transform.position + (wantedSize - zone.size.y / 2f) * Vector3.up;
		yield return cam.transform.DOMove(wantedPos, 2f).WaitForCompletion();
		cam.MinimumZoom = wantedSize;
		cam.MaximumZoom = wantedSize;
		cam.ForceCurrentZoom(wantedSize);
		cam.ConstraintX = true;
		cam.enabled = true;
		SoundManager.instance.bossMusic.Play();
		boss.anim.SetTrigger("Next");
	}

	public void ActivatePlayer()
	{
		Manager.MasterGame.player._states.activeInputs = true;
		StartCoroutine(Phase1());
	}

	/// <summary>
	/// Points the explosion ±90 degrees along facing, hides the boss a frame later, kills leftover
	/// projectiles without particles and ends the stage after 2 seconds.
	/// </summary>
	private IEnumerator Die()
	{
		yield return null;
		boss.bossExplode.transform.localEulerAngles = (facing == 1) ? Vector3.up * 90f : Vector3.up * -90f;
		boss.bossExplode.SetActive(true);
		yield return new WaitForEndOfFrame();
		boss.gameObject.SetActive(false);
		for (int i = 0; i < coconuts.Count; i++)
		{
			coconuts[i].GetComponent<Coconut>().Kill(withParticles: false);
		}
		for (int j = 0; j < nanos.Count; j++)
		{
			nanos[j].GetComponent<enemy>().die();
		}
		yield return new WaitForSeconds(2f);
		Manager.MasterGame.endStage();
	}

	/// <summary>
	/// Unparents the projectile from the hand and enables its physics. E.g. cocoSpeeds[1] = (5, 8)
	/// with facing -1 gives (-5, 8); with no entry for the phase it stays kinematic in the hand.
	/// </summary>
	public void ThrowCoco(Rigidbody2D cocoObj)
	{
		if (cocoSpeeds.Length > currentPhase)
		{
			cocoObj.transform.SetParent(transform);
			cocoObj.isKinematic = false;
			Vector2 cocoVelocity = cocoSpeeds[currentPhase];
			cocoVelocity.x *= facing;
			cocoObj.velocity = cocoVelocity;
		}
	}

	static BossW2()
	{
		state_grounded = Animator.StringToHash("Grounded");
		state_VelocityX = Animator.StringToHash("VelocityX");
		state_VelocityXAbs = Animator.StringToHash("VelocityXAbs");
		state_VelocityY = Animator.StringToHash("VelocityY");
		state_Run = Animator.StringToHash("Run");
	}
}
