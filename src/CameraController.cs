/*
 * Every LateUpdate first eases the orthographic size toward the wanted zoom, then eases the
 * position toward the goal that Goal computes. Goal offsets the target's position. If the target
 * stands inside an enabled CamZone collider, Goal clamps the goal so the view's half extents stay
 * inside that zone, or centres it on the zone when the zone is smaller than the view. Start places
 * the camera on the goal at once, so the first frame does not ease in from elsewhere. When no
 * target is set, the master game's player is followed.
 */
using UnityEngine;

/// <summary>
/// Follows the player with an orthographic zoom kept between MinimumZoom and MaximumZoom, plus the
/// player's ZoomOffset; inside an active CamZone the view stays within the zone's collider.
/// </summary>
[RequireComponent(typeof(Camera))]
public class CameraController : MonoBehaviour {
	/// <summary>
	/// Set in Awake and cleared in OnDestroy only while it still points at this camera, so a newer
	/// camera's reference is kept.
	/// </summary>
	public static CameraController instance;

	public Transform target;
	public Vector2 offset;
	public float followSpeed = 5f;
	public float zoomSpeed = 3f;
	public float MinimumZoom = 6f;
	public float MaximumZoom = 10f;
	public float ZoomOffset;
	public bool ConstraintX;
	[HideInInspector]
	public float originMinZoom;
	[HideInInspector]
	public float originMaxZoom;
	[HideInInspector]
	public float _currentZoom;

	private Camera cam;

	void Awake() {
		instance = this;
		cam = GetComponent<Camera>();
		originMinZoom = MinimumZoom;
		originMaxZoom = MaximumZoom;
		_currentZoom = cam.orthographicSize;
	}

	void OnDestroy() {
		if (instance == this) {
			instance = null;
		}
	}

	void Start() {
		Transform t = Target;
		if (t != null) {
			transform.position = Goal(t, transform.position);
		}
	}

	Transform Target {
		get {
			if (target != null) {
				return target;
			}
			if (Manager.MasterGame != null && Manager.MasterGame.player != null) {
				return Manager.MasterGame.player.transform;
			}
			return null;
		}
	}

	public void ForceCurrentZoom(float zoom) {
		_currentZoom = zoom;
		cam.orthographicSize = zoom;
	}

	void LateUpdate() {
		// Only the offset varies the zoom: with MinimumZoom 6, MaximumZoom 10 and ZoomOffset 5, 11
		// is clamped to 10, and a negative offset still yields 6.
		float wantedZoom = Mathf.Clamp(MinimumZoom + ZoomOffset, MinimumZoom, MaximumZoom);
		// The factor is clamped to 1, so a long frame lands on the wanted zoom instead of
		// overshooting it.
		_currentZoom = Mathf.Lerp(_currentZoom, wantedZoom, Mathf.Clamp01(Time.deltaTime * zoomSpeed));
		cam.orthographicSize = _currentZoom;

		Transform t = Target;
		if (t == null) {
			return;
		}
		transform.position = Vector3.Lerp(transform.position, Goal(t, transform.position), Mathf.Clamp01(Time.deltaTime * followSpeed));
	}

	Vector3 Goal(Transform t, Vector3 current) {
		// With ConstraintX the camera keeps its own x and only y follows the target; z is always
		// kept.
		Vector3 goal = new Vector3(ConstraintX ? current.x : t.position.x + offset.x, t.position.y + offset.y, current.z);
		float halfHeight = _currentZoom;
		// Half width follows the screen aspect: half height 6 on a 1920 by 1080 screen gives about
		// 10.67.
		float halfWidth = halfHeight * Screen.width / Screen.height;
		foreach (CamZone zone in FindObjectsOfType<CamZone>()) {
			Collider2D col = zone.GetComponent<Collider2D>();
			if (col == null || !col.enabled) {
				continue;
			}
			Bounds b = col.bounds;
			if (t.position.x < b.min.x || t.position.x > b.max.x || t.position.y < b.min.y || t.position.y > b.max.y) {
				continue;
			}
			if (!ConstraintX) {
				// A zone narrower than the view centres the camera on it: a zone 15 wide against
				// halfWidth 10.67 (view width 21.3) gives b.center.x, otherwise the goal is
				// clamped inside the zone.
				goal.x = b.size.x < halfWidth * 2f ? b.center.x : Mathf.Clamp(goal.x, b.min.x + halfWidth, b.max.x - halfWidth);
			}
			goal.y = b.size.y < halfHeight * 2f ? b.center.y : Mathf.Clamp(goal.y, b.min.y + halfHeight, b.max.y - halfHeight);
			// Only the first enabled zone containing the target applies.
			break;
		}
		return goal;
	}
}
