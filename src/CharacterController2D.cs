using UnityEngine;

/// <summary>
/// Moves its object by the asked amount, stopping at the ground layers (one-way colliders only from
/// above). What it stands on gets ControllerEnter2D, ControllerStay2D and ControllerExit2D. The
/// body is kinematic: it only lets triggers see the character.
/// </summary>
[RequireComponent(typeof(BoxCollider2D), typeof(Rigidbody2D))]
public class CharacterController2D : MonoBehaviour {

	/// <summary>
	/// Flags written by the last move call: which sides were hit and whether grounding began on
	/// that call.
	/// </summary>
	public class CharacterCollisionState2D {
		public bool right;
		public bool left;
		public bool above;
		public bool below;
		public bool becameGroundedThisFrame;
		public bool wasGroundedLastFrame;

		public bool hasCollision {
			get { return below || right || left || above; }
		}

		public void reset() {
			right = left = above = below = becameGroundedThisFrame = false;
		}
	}

	/// <summary>
	/// Cast trims this margin off the side edges of its probe, so colliders only touching an edge
	/// do not block, and it still accepts gaps down to minus this value.
	/// </summary>
	public float skinWidth = 0.02f;
	[HideInInspector]
	public Vector2 velocity;
	[HideInInspector]
	public Collider2D standingOn;
	public CharacterCollisionState2D collisionState = new CharacterCollisionState2D();

	public bool isGrounded {
		get { return collisionState.below; }
	}

	private BoxCollider2D box;

	void Awake() {
		box = GetComponent<BoxCollider2D>();
		GetComponent<Rigidbody2D>().isKinematic = true;
	}

	public void SetForce(Vector2 force) {
		velocity = force;
	}

	/// <summary>
	/// The horizontal step is resolved first, then the vertical one from the shifted bounds, so a
	/// diagonal move slides along walls and floors. Each axis is shortened to the distance Cast
	/// returns.
	/// </summary>
	public void move(Vector2 deltaMovement) {
		// Saved before reset so becameGroundedThisFrame can compare against the previous call.
		collisionState.wasGroundedLastFrame = collisionState.below;
		collisionState.reset();

		Bounds b = box.bounds;
		Collider2D hit;
		Collider2D ground = null;

		if (deltaMovement.x != 0f) {
			float dir = Mathf.Sign(deltaMovement.x);
			float dist = Cast(b, new Vector2(dir, 0f), Mathf.Abs(deltaMovement.x), out hit);
			if (hit != null) {
				deltaMovement.x = dist * dir;
				collisionState.right = dir > 0f;
				collisionState.left = dir < 0f;
			}
			// The bounds are shifted so the vertical cast starts where the horizontal step ended.
			b.center += new Vector3(deltaMovement.x, 0f, 0f);
		}

		if (deltaMovement.y != 0f) {
			float dir = Mathf.Sign(deltaMovement.y);
			float dist = Cast(b, new Vector2(0f, dir), Mathf.Abs(deltaMovement.y), out hit);
			if (hit != null) {
				deltaMovement.y = dist * dir;
				collisionState.below = dir < 0f;
				collisionState.above = dir > 0f;
				if (dir < 0f) {
					ground = hit;
				}
			}
		}

		transform.position += (Vector3)deltaMovement;
		if (Time.deltaTime > 0f) {
			// velocity becomes the movement actually made per second, so a blocked axis reads 0
			// for callers; it is skipped at zero deltaTime to avoid dividing by zero.
			velocity = deltaMovement / Time.deltaTime;
		}
		collisionState.becameGroundedThisFrame = collisionState.below && !collisionState.wasGroundedLastFrame;

		// Stand runs on every move, so leaving the ground sends ControllerExit2D to what was stood
		// on.
		Stand(ground);
	}

	/// <summary>
	/// How far the box can go along dir, up to distance, before a ground collider; colliders it
	/// already overlaps do not stop it, so it can always get out of them.
	/// </summary>
	float Cast(Bounds b, Vector2 dir, float distance, out Collider2D hit) {
		hit = null;
		Vector2 min = b.min;
		Vector2 max = b.max;
		Vector2 a;
		Vector2 c;
		float reach = distance + skinWidth;
		if (dir.x > 0f) {
			a = new Vector2(max.x, min.y + skinWidth);
			c = new Vector2(max.x + reach, max.y - skinWidth);
		} else if (dir.x < 0f) {
			a = new Vector2(min.x - reach, min.y + skinWidth);
			c = new Vector2(min.x, max.y - skinWidth);
		} else if (dir.y > 0f) {
			a = new Vector2(min.x + skinWidth, max.y);
			c = new Vector2(max.x - skinWidth, max.y + reach);
		} else {
			a = new Vector2(min.x + skinWidth, min.y - reach);
			c = new Vector2(max.x - skinWidth, min.y);
		}
		int mask = layerList.layers.ground;
		if (dir.y < 0f) {
			// One-way colliders join the mask only for downward probes, so the character passes
			// through them going up or sideways.
			mask |= layerList.layers.oneWayCollider;
		}
		foreach (Collider2D col in Physics2D.OverlapAreaAll(a, c, mask)) {
			if (col.isTrigger || col.transform.IsChildOf(transform)) {
				continue;
			}
			Bounds cb = col.bounds;
			float gap;
			if (dir.x > 0f) {
				gap = cb.min.x - max.x;
			} else if (dir.x < 0f) {
				gap = min.x - cb.max.x;
			} else if (dir.y > 0f) {
				gap = cb.min.y - max.y;
			} else {
				gap = min.y - cb.max.y;
			}
			// gap is the distance from the box face to the collider's near face. Below minus
			// skinWidth the box already overlaps it and ignores it; beyond distance it is out of
			// reach. With distance 0.5 and gap 0.2, distance becomes 0.2 and later colliders must
			// be nearer; a gap of minus 0.01 gives 0.
			if (gap < -skinWidth || gap > distance) {
				continue;
			}
			distance = Mathf.Max(gap, 0f);
			hit = col;
		}
		return distance;
	}

	void Stand(Collider2D ground) {
		// The same collider as on the last move gets ControllerStay2D; null on both sides sends
		// nothing.
		if (ground == standingOn) {
			if (ground != null) {
				ground.SendMessage("ControllerStay2D", this, SendMessageOptions.DontRequireReceiver);
			}
			return;
		}
		if (standingOn != null) {
			standingOn.SendMessage("ControllerExit2D", this, SendMessageOptions.DontRequireReceiver);
		}
		standingOn = ground;
		if (ground != null) {
			ground.SendMessage("ControllerEnter2D", this, SendMessageOptions.DontRequireReceiver);
		}
	}
}
