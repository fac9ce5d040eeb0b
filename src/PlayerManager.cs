/*
 * Each Update rebuilds _params from _defaultParams and counts down the hurt, block and hang
 * timers, then reads inputs. It then hands motion to exactly one mode: vine, gym bar, a dash
 * driven from outside, or normal running and jumping through CharacterController2D.move. Triggers
 * start hangs, collect coins and report hazards. Water contact gathered from triggers is copied
 * into inWater in FixedUpdate. Hurt and Die first leave any hang and stop motion, and Respawn
 * restores health and timers.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using Rewired;
using DG.Tweening;

/// <summary>
/// The playable character: reads the pad, keyboard and touch controls, runs, jumps, hangs on vines
/// and bars, gets hurt and dies. Character powers (MultiJumps, Mecaptain, Janox, MaximGun) sit
/// beside it and read its states and inputs.
/// </summary>
[RequireComponent(typeof(CharacterController2D))]
public class PlayerManager : MonoBehaviour {

	[Serializable]
	public class States {
		/// <summary>
		/// activeInputs false silences every input and counts as blocked in UpdateBlocked.
		/// </summary>
		public bool activeInputs = true;
		public bool canPlay;
		public bool isDead;
		public bool blocked;
		public bool grounded;
		public bool againstWall;
		public bool inWater;
		public bool isDucking;
		public bool isRolling;
		public bool isHanging;
		public bool onLadder;
		public bool onLiane;
		public bool onBarreGym;
		public bool isHurt;
		public bool jumpReleased = true;
		public bool canDoubleJump;
		public bool canHelicopter;
		public bool isInHelicopterMode;
		public bool isJumpDashing;
		/// <summary>
		/// 1 is right, -1 left; Hurt knocks the player back against this direction.
		/// </summary>
		public int facing = 1;
		public float jumpTimer;
		/// <summary>
		/// Jumps used since the last grounding, the ground jump included; another jump is allowed
		/// while this stays below jumpNb.
		/// </summary>
		public int currentJumpNb;
		public int health;
	}

	[Serializable]
	public class Inputs {
		public float h;
		public float v;
		public bool jumpTouch;
		public bool jumpTouchDown;
		public bool actionTouch;
		public bool actionTouchDown;
	}

	[Serializable]
	public class Params {
		public float runSpeed = 8f;
		public float groundAcceleration = 60f;
		public float airAcceleration = 30f;
		public float jumpHeight = 3.5f;
		public int jumpNb = 1;
		/// <summary>
		/// Seconds a jump press stays valid, so pressing just before landing still jumps.
		/// </summary>
		public float jumpBufferTime = 0.15f;
		public float gravity = -35f;
		public float maxFallSpeed = -20f;
		public float waterGravityScale = 0.3f;
		public float waterMaxFallSpeed = -3f;
		public int health = 3;
		public float hurtTime = 1.5f;
		public float blockTime = 0.3f;
		public Vector2 hurtForce = new Vector2(6f, 8f);
		public float hangDelay = 0.3f;
		public float rightAngle = 90f;
		public float leftAngle = -90f;
		public float flipTime = 0.15f;

		/// <summary>
		/// MemberwiseClone makes a shallow copy, which is a full copy here since Params holds only
		/// value fields.
		/// </summary>
		public Params Clone() {
			return (Params)MemberwiseClone();
		}
	}

	[Serializable]
	public class Dummies {
		public Transform GymHang;
		public Transform LianeHang;
		public Transform LeftFoot;
	}

	[Serializable]
	public class Sounds {
		public AudioSource source;
		public AudioClip BarreGymForward;
		public AudioClip BarreGymBackwards;
		public GroundSurface defaultSurface;
		public List<FootSound> footSounds = new List<FootSound>();

		/// <summary>
		/// interrupt stops what the source plays and plays the clip instead; otherwise the clip is
		/// layered on top.
		/// </summary>
		public void Play(AudioClip clip, bool interrupt) {
			if (source == null || clip == null) {
				return;
			}
			if (interrupt) {
				source.Stop();
				source.clip = clip;
				source.Play();
			} else {
				source.PlayOneShot(clip);
			}
		}

		public void Land(GroundSurface surface) {
			for (int i = 0; i < footSounds.Count; i++) {
				if (footSounds[i] != null && footSounds[i].surface == surface) {
					Play(footSounds[i].land, false);
					return;
				}
			}
		}
	}

	public States _states = new States();
	public Inputs _inputs = new Inputs();
	public Params _defaultParams = new Params();
	[NonSerialized]
	public Params _params;
	public Dummies _dummies = new Dummies();
	public Sounds sounds = new Sounds();
	public Animator anim;
	public Transform model;
	public UnityEvent OnHurtEnter = new UnityEvent();

	[HideInInspector]
	public CharacterController2D _controller;
	[HideInInspector]
	public Vector2 _velocity;
	[HideInInspector]
	public Liane liane;
	[HideInInspector]
	public BarreGym barreGym;

	private BoxCollider2D box;
	private float hurtTimer;
	private float blockTimer;
	private float hangTimer;
	private bool wasDashing;
	/// <summary>
	/// Set by trigger callbacks and cleared in every FixedUpdate, so inWater is true only after a
	/// physics step that touched a Water trigger.
	/// </summary>
	private bool waterContact;

	void Awake() {
		_controller = GetComponent<CharacterController2D>();
		box = GetComponent<BoxCollider2D>();
		if (anim == null) {
			anim = GetComponentInChildren<Animator>();
		}
		if (model == null && anim != null) {
			model = anim.transform;
		}
		// UpdateParams must run first, since health is read from _params.
		UpdateParams();
		_states.health = _params.health;
	}

	void Update() {
		float dt = Time.deltaTime;
		UpdateParams();
		if (hangTimer > 0f) {
			hangTimer -= dt;
		}
		if (blockTimer > 0f) {
			blockTimer -= dt;
		}
		if (hurtTimer > 0f) {
			hurtTimer -= dt;
			if (hurtTimer <= 0f) {
				_states.isHurt = false;
			}
		}
		// Blocked is updated before inputs are read, so a block that starts this frame already
		// zeroes this frame's inputs.
		UpdateBlocked();
		ReadInputs();
		// While dead the timers and inputs still update, with inputs read as zero, but nothing
		// moves.
		if (_states.isDead) {
			return;
		}
		if (_inputs.actionTouchDown) {
			Shoot();
		}
		if (_states.onLiane) {
			UpdateLiane();
		} else if (_states.onBarreGym) {
			UpdateBarreGym();
		} else if (_states.isJumpDashing) {
			// Janox moves the controller during the dash.
			wasDashing = true;
			// Wall contact is still refreshed from the controller during the dash.
			_states.againstWall = _controller.collisionState.left || _controller.collisionState.right;
		} else {
			if (wasDashing) {
				wasDashing = false;
				// The dash speed is dropped when the dash ends, so Move does not carry it on.
				StopMotion();
			}
			Move(dt);
		}
	}

	void FixedUpdate() {
		_states.inWater = waterContact;
		waterContact = false;
	}

	/// <summary>
	/// _params is _defaultParams (which the powers may change) as the surroundings alter it.
	/// </summary>
	void UpdateParams() {
		_params = _defaultParams.Clone();
		if (_states.inWater) {
			_params.gravity *= _params.waterGravityScale;
			_params.maxFallSpeed = _params.waterMaxFallSpeed;
		}
	}

	void UpdateBlocked() {
		bool nowBlocked = _states.isDead || !_states.activeInputs || blockTimer > 0f;
		if (nowBlocked && !_states.blocked) {
			SendMessage("OnBecameBlocked", SendMessageOptions.DontRequireReceiver);
		}
		_states.blocked = nowBlocked;
	}

	void ReadInputs() {
		float h = 0f;
		float v = 0f;
		bool jump = false;
		bool jumpDown = false;
		bool action = false;
		bool actionDown = false;
		if (_states.activeInputs && _states.canPlay && !_states.blocked && !_states.isDead) {
			// Rewired player 0. For each axis the on-screen joystick wins when its magnitude is
			// larger: pad h 0.2 and stick 0.8 give 0.8.
			Player pad = ReInput.players.GetPlayer(0);
			h = pad.GetAxis("Horizontal");
			v = pad.GetAxis("Vertical");
			if (Mathf.Abs(UIJoystick.input.x) > Mathf.Abs(h)) {
				h = UIJoystick.input.x;
			}
			if (Mathf.Abs(UIJoystick.input.y) > Mathf.Abs(v)) {
				v = UIJoystick.input.y;
			}
			if (GameData.instance != null && GameData.instance.options.invertYAxis) {
				v = -v;
			}
			jump = pad.GetButton("Jump");
			jumpDown = pad.GetButtonDown("Jump");
			action = pad.GetButton("Fire");
			actionDown = pad.GetButtonDown("Fire");
			GuiManager gui = GuiManager.instance;
			if (gui != null && gui.jumpButton != null) {
				// HUD buttons are OR'd with the pad, so either one works.
				jump |= gui.jumpButton.press;
				jumpDown |= gui.jumpButton.pressDown;
			}
			if (gui != null && gui.actionButton != null) {
				action |= gui.actionButton.press;
				actionDown |= gui.actionButton.pressDown;
			}
		}
		_inputs.h = Mathf.Clamp(h, -1f, 1f);
		_inputs.v = Mathf.Clamp(v, -1f, 1f);
		_inputs.jumpTouch = jump;
		_inputs.jumpTouchDown = jumpDown;
		_inputs.actionTouch = action;
		_inputs.actionTouchDown = actionDown;
	}

	void Move(float dt) {
		if (dt <= 0f) {
			return;
		}
		// The controller's velocity is last move's real movement, so speed lost against a wall
		// stays lost.
		_velocity = _controller.velocity;
		bool grounded = _controller.isGrounded;
		// The jump count resets on the ground only while not rising, so the frame a jump leaves
		// the ground keeps its count.
		if (grounded && _velocity.y <= 0f) {
			_velocity.y = 0f;
			_states.currentJumpNb = 0;
		} else if (!grounded && _states.currentJumpNb == 0) {
			// Leaving the ground without jumping uses up the ground jump.
			_states.currentJumpNb = 1;
		}

		_states.isDucking = grounded && _inputs.v < -0.5f;
		float wantedSpeed = _states.isDucking ? 0f : _inputs.h * _params.runSpeed;
		float step = (grounded ? _params.groundAcceleration : _params.airAcceleration) * dt;
		// velocity.x moves toward the wanted speed by at most step: ground acceleration 60 at dt
		// 0.02 gives 1.2, so reaching 8 from rest takes about 7 frames.
		_velocity.x = Mathf.Clamp(wantedSpeed, _velocity.x - step, _velocity.x + step);

		if (!_inputs.jumpTouch) {
			_states.jumpReleased = true;
		}
		// A press arms jumpTimer, which counts down; the jump fires on any frame a jump is allowed
		// before it runs out.
		if (_inputs.jumpTouchDown) {
			_states.jumpTimer = _params.jumpBufferTime;
		} else if (_states.jumpTimer > 0f) {
			_states.jumpTimer -= dt;
		}
		// In water a jump is always allowed and does not use up the count.
		if (_states.jumpTimer > 0f && (grounded || _states.inWater || _states.currentJumpNb < _params.jumpNb)) {
			_velocity.y = JumpSpeed();
			_states.jumpTimer = 0f;
			_states.jumpReleased = false;
			if (!_states.inWater) {
				_states.currentJumpNb++;
			}
		}

		float gravity = _params.gravity;
		float maxFallSpeed = _params.maxFallSpeed;
		Mecaptain glide = _states.isInHelicopterMode ? GetComponent<Mecaptain>() : null;
		if (glide != null) {
			// The glide brakes the fall to overrideGravity and keeps it there.
			maxFallSpeed = glide.overrideGravity;
			if (_velocity.y <= 0f) {
				gravity = glide.overrideGravity;
			}
		}
		// Fall speed is capped at the negative maxFallSpeed: gravity -35 at dt 0.02 adds -0.7 per
		// frame until -20.
		_velocity.y = Mathf.Max(_velocity.y + gravity * dt, maxFallSpeed);

		_controller.move(_velocity * dt);
		_velocity = _controller.velocity;

		_states.grounded = _controller.isGrounded;
		_states.againstWall = _controller.collisionState.left || _controller.collisionState.right;
		_states.canDoubleJump = !_states.grounded && _states.currentJumpNb < _params.jumpNb;
		if (_controller.collisionState.becameGroundedThisFrame) {
			// The landing sound comes from a FootSoundOverride on the ground collider, else from
			// defaultSurface.
			FootSoundOverride surface = _controller.standingOn != null ? _controller.standingOn.GetComponent<FootSoundOverride>() : null;
			sounds.Land(surface != null ? surface.surface : sounds.defaultSurface);
		}

		// The 0.1 dead zone keeps small stick drift from turning the model.
		if (_inputs.h > 0.1f && _states.facing != 1) {
			Face(1);
		} else if (_inputs.h < -0.1f && _states.facing != -1) {
			Face(-1);
		}
	}

	float JumpSpeed() {
		// Speed to reach jumpHeight under gravity: 3.5 and -35 give the square root of 245, about
		// 15.65.
		return Mathf.Sqrt(2f * _params.jumpHeight * -_params.gravity);
	}

	void Face(int dir) {
		// The helicopter spin owns the model; flip would stop it.
		if (_states.isInHelicopterMode) {
			_states.facing = dir;
		} else {
			flip(dir == 1, true);
		}
	}

	/// <summary>
	/// Turns the model to the right or left side; smooth turns it over flipTime. Any tween on the
	/// model (such as the helicopter spin) is stopped.
	/// </summary>
	public void flip(bool right, bool smooth) {
		_states.facing = right ? 1 : -1;
		if (model == null) {
			return;
		}
		// Any running tween is killed first so rotations never stack.
		model.DOKill();
		Vector3 angles = Vector3.up * (right ? _params.rightAngle : _params.leftAngle);
		if (smooth) {
			model.DOLocalRotate(angles, _params.flipTime);
		} else {
			model.localEulerAngles = angles;
		}
	}

	void Shoot() {
		// A GameObject carrying several MaximGun components gets a single TryToShoot message,
		// since SendMessage already reaches all its components.
		List<GameObject> done = new List<GameObject>();
		foreach (MaximGun gun in GetComponentsInChildren<MaximGun>()) {
			if (!done.Contains(gun.gameObject)) {
				done.Add(gun.gameObject);
				gun.SendMessage("TryToShoot", SendMessageOptions.DontRequireReceiver);
			}
		}
	}

	bool CanHang() {
		// hangTimer keeps the player from grabbing a hang again right after letting go.
		return _states.canPlay && !_states.isDead && !_states.onLiane && !_states.onBarreGym && !_states.grounded && hangTimer <= 0f;
	}

	void UpdateLiane() {
		liane.MoveDummy(_inputs.v);
		if (_inputs.jumpTouchDown) {
			LeaveLiane(true);
		}
	}

	void LeaveLiane(bool jump) {
		// The vine's velocity is read before getOffLiane, so the swing carries into the release.
		Vector2 v = liane.velocity;
		liane.getOffLiane(this);
		liane = null;
		_states.onLiane = false;
		LeaveHang(v, jump);
	}

	void UpdateBarreGym() {
		if (_inputs.jumpTouchDown) {
			LeaveBarreGym(true);
		}
	}

	void LeaveBarreGym(bool jump) {
		// The pivot tween is stopped and the bar's velocity read before the bar is reset.
		barreGym.pivot.DOKill();
		Vector2 v = barreGym.currentVelocity;
		transform.SetParent(null);
		barreGym.ResetPos();
		barreGym = null;
		_states.onBarreGym = false;
		if (sounds.source != null) {
			sounds.source.Stop();
		}
		LeaveHang(v, jump);
	}

	void LeaveHang(Vector2 v, bool jump) {
		transform.SetParent(null);
		transform.eulerAngles = Vector3.zero;
		hangTimer = _params.hangDelay;
		if (jump) {
			// Jumping off keeps an upward swing, drops a downward one and adds the jump speed: v.y
			// -3 becomes 0 + 15.65.
			v.y = Mathf.Max(v.y, 0f) + JumpSpeed();
			_states.jumpReleased = false;
		}
		// Leaving a hang counts as one jump used, so only extra jumps remain.
		_states.currentJumpNb = 1;
		_velocity = v;
		// Both are set because Move reads velocity back from the controller on the next frame.
		_controller.velocity = v;
	}

	void StopMotion() {
		_velocity = Vector2.zero;
		_controller.velocity = Vector2.zero;
	}

	/// <summary>
	/// Message sent by whatever harms the player. Each hit costs one health; the last one kills.
	/// </summary>
	public void Hurt() {
		// isHurt grants invulnerability until hurtTimer runs out.
		if (_states.isHurt || _states.isDead || !_states.canPlay) {
			return;
		}
		_states.health--;
		_states.isHurt = true;
		hurtTimer = _params.hurtTime;
		if (GuiManager.instance != null) {
			GuiManager.instance.Hurt(Mathf.Max(_states.health, 0));
		}
		OnHurtEnter.Invoke();
		if (_states.health <= 0) {
			if (Manager.MasterGame != null) {
				// The last hit goes to kill with an explosion and a 300 ms delay, without
				// knockback.
				Manager.MasterGame.kill(true, 300f);
			}
			return;
		}
		if (_states.onLiane) {
			LeaveLiane(false);
		}
		if (_states.onBarreGym) {
			LeaveBarreGym(false);
		}
		blockTimer = _params.blockTime;
		UpdateBlocked();
		// Knockback becomes the controller velocity that Move reads next: facing 1 with hurtForce
		// (6, 8) gives (-6, 8).
		_controller.SetForce(new Vector2(-_states.facing * _params.hurtForce.x, _params.hurtForce.y));
	}

	public void Die(bool explode) {
		if (_states.onLiane) {
			LeaveLiane(false);
		}
		if (_states.onBarreGym) {
			LeaveBarreGym(false);
		}
		_states.isDead = true;
		_states.canPlay = false;
		// Helicopter mode is cleared so the next Face turns the model through flip.
		_states.isInHelicopterMode = false;
		StopMotion();
		if (explode && model != null) {
			model.gameObject.SetActive(false);
		}
		UpdateBlocked();
	}

	public void Respawn(Vector3 position) {
		// Respawning detaches the player from any parent left by a hang.
		transform.SetParent(null);
		transform.eulerAngles = Vector3.zero;
		transform.position = position;
		_states.isDead = false;
		_states.isHurt = false;
		_states.health = _params.health;
		_states.currentJumpNb = 0;
		_states.jumpTimer = 0f;
		hurtTimer = 0f;
		blockTimer = 0f;
		hangTimer = 0f;
		StopMotion();
		if (model != null) {
			model.gameObject.SetActive(true);
		}
		UpdateBlocked();
	}

	void OnTriggerEnter2D(Collider2D col) {
		if (_states.isDead || col.transform.IsChildOf(transform)) {
			return;
		}
		if (col.CompareTag("LianeBone")) {
			LianeBoneScript bone = col.GetComponent<LianeBoneScript>();
			if (bone != null && bone.liane != null && bone.liane.canHang && CanHang()) {
				// liane is cleared first, and onLiane is set only if StartLiane assigned it.
				liane = null;
				bone.StartLiane(this);
				if (liane != null) {
					_states.onLiane = true;
					StopMotion();
				}
			}
		}
		// Looked up in parents, so any child collider of a bar counts.
		BarreGym bar = col.GetComponentInParent<BarreGym>();
		if (bar != null && CanHang()) {
			barreGym = bar;
			_states.onBarreGym = true;
			StopMotion();
			bar.InitBarreGym(this);
		}
		PartCoin coin = col.GetComponent<PartCoin>();
		if (coin != null && Manager.MasterGame != null) {
			Manager.MasterGame.ajoutPiece(coin.gameObject);
		}
		Touch(col);
	}

	/// <summary>
	/// Stay keeps water contact and hazards active on every physics step spent inside.
	/// </summary>
	void OnTriggerStay2D(Collider2D col) {
		if (!_states.isDead && !col.transform.IsChildOf(transform)) {
			Touch(col);
		}
	}

	void Touch(Collider2D col) {
		if (col.CompareTag("Water")) {
			waterContact = true;
		}
		if (col.CompareTag("Stomper") && box != null) {
			StompZone zone = col.GetComponent<StompZone>();
			// Being crushed kills outright whatever the health.
			if (zone != null && zone.stomp != null && zone.stomp.isCrushed(box) && Manager.MasterGame != null) {
				Manager.MasterGame.kill(true, 300f);
				return;
			}
		}
		// Spikes always hurt; enemy-layer colliders hurt unless they carry HurtEnnemy.
		if (col.CompareTag("Piques") || (col.gameObject.layer == LayerMask.NameToLayer("ennemys") && col.GetComponent<HurtEnnemy>() == null)) {
			Hurt();
		}
	}
}
