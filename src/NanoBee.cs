/*
 * Moves an object around its hive's fly zone. Start caches the zone's box collider and plays a
 * scale-in tween. Update then turns the model toward the target and flies along the model's
 * forward axis, picking a new random point in the zone once within 0.1 units.
 */
using DG.Tweening;
using UnityEngine;

public class NanoBee : MonoBehaviour
{
	public Ruche ruche;
	public Transform model;
	public float rotationSpeed = 360;
	public float flySpeed = 10;

	private bool isAwake;
	private Collider2D flyZone;
	public Vector3 target;
	public bool isFlying;

	private Rigidbody2D body;

	void Awake()
	{
	}

	void Start()
	{
		body = GetComponent<Rigidbody2D>();
		if (this.ruche != null && this.ruche.flyZone != null)
			this.flyZone = this.ruche.flyZone.GetComponent<BoxCollider2D>();

		Activate();
	}

	void Activate()
	{
		isAwake = true;
		transform.DOScale(0, .6f).From(true).SetEase(Ease.OutElastic);
	}

	void Update()
	{
		if (isAwake)
		{
			// Vector3.zero means no target is set. The distance ignores z, so the random 1.5 to
			// 2.5 depth never blocks arrival.
			if (target != Vector3.zero && Vector2.Distance(target, transform.position) > 0.1f)
			{
				isFlying = true;
				model.rotation = Quaternion.RotateTowards(model.rotation, Quaternion.LookRotation(target - transform.position), rotationSpeed * Time.deltaTime);
				transform.Translate(model.forward * flySpeed * Time.deltaTime, Space.World);
			}
			else
			{
				isFlying = false;
				GetRandomTarget();
			}
		}
		else
		{
			isFlying = false;
		}
	}

	void GetRandomTarget()
	{
		var found = false;
		if (this.ruche == null || this.flyZone == null)
			return;
		while (!found)
		{
			Vector3 pos = new Vector3(
				UnityEngine.Random.Range(this.flyZone.bounds.min.x, this.flyZone.bounds.max.x),
				UnityEngine.Random.Range(this.flyZone.bounds.min.y, this.flyZone.bounds.max.y),
				UnityEngine.Random.Range(1.5f, 2.5f));
			// Rejects samples from the bounding box that fall outside the collider's actual shape,
			// then tries again.
			if (this.flyZone.OverlapPoint(pos))
			{
				found = true;
				target = pos;
			}
		}
	}
}
