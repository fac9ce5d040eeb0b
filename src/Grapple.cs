using System.Collections;
using UnityEngine;

/// <summary>
/// Grappling arm of the W5 boss. While isAiming the shoulder points at aimedPos. Shoot sends the
/// hook to aimedPos (at most maxLength away), then brings it back (BackAndForth) or pulls the boss
/// up to it: ShootAndHang leaves the boss hanging there, ShootAndFollow hands it back to physics.
/// </summary>
public class Grapple : MonoBehaviour
{
    public Transform shoulder;
    public Transform hook;
    public float maxLength = 15f;
    public float shootSpeed = 40f;
    public float pullSpeed = 20f;

    [HideInInspector]
    public Vector3 aimedPos;
    [HideInInspector]
    public bool isAiming;

    private Rigidbody2D body;
    private Transform hookParent;
    private Vector3 hookLocalPos;
    private Quaternion hookLocalRot;
    private bool isShooting;

    void Awake()
    {
        body = GetComponentInParent<Rigidbody2D>();
        hookParent = hook.parent;
        hookLocalPos = hook.localPosition;
        hookLocalRot = hook.localRotation;
    }

    void LateUpdate()
    {
        if (isShooting)
        {
            PointShoulder(hook.position);
        }
        else if (isAiming)
        {
            PointShoulder(aimedPos);
        }
    }

    void PointShoulder(Vector3 pos)
    {
        Vector3 dir = pos - shoulder.position;
        dir.z = 0;
        if (dir != Vector3.zero)
        {
            shoulder.forward = dir;
        }
    }

    public void Shoot(GrappleShootMode mode)
    {
        StopAllCoroutines();
        StartCoroutine(Shooting(mode));
    }

    IEnumerator Shooting(GrappleShootMode mode)
    {
        isShooting = true;
        ResetHook();

        Vector3 start = shoulder.position;
        Vector3 target = aimedPos;
        start.z = target.z = hook.position.z;
        if ((target - start).magnitude > maxLength)
        {
            target = start + (target - start).normalized * maxLength;
        }

        hook.SetParent(null, true);
        while (hook.position != target)
        {
            hook.position = Toward(hook.position, target, shootSpeed * Time.deltaTime);
            yield return null;
        }

        if (mode == GrappleShootMode.BackAndForth)
        {
            // The way back follows the hand, which may have moved meanwhile.
            while ((Vector2)hook.position != (Vector2)HookHome())
            {
                hook.position = Toward(hook.position, HookHome(), shootSpeed * Time.deltaTime);
                yield return null;
            }
        }
        else if (body != null)
        {
            bool wasKinematic = body.isKinematic;
            body.isKinematic = true;
            body.velocity = Vector2.zero;
            // Moves the boss until the hand reaches the hook.
            while ((Vector2)hook.position != (Vector2)HookHome())
            {
                Vector3 gap = hook.position - HookHome();
                gap.z = 0;
                body.transform.position = Toward(body.transform.position, body.transform.position + gap, pullSpeed * Time.deltaTime);
                yield return null;
            }
            if (mode == GrappleShootMode.ShootAndFollow)
            {
                body.isKinematic = wasKinematic;
            }
        }

        ResetHook();
        isShooting = false;
    }

    static Vector3 Toward(Vector3 from, Vector3 to, float step)
    {
        Vector3 gap = to - from;
        return gap.magnitude <= step ? to : from + gap.normalized * step;
    }

    Vector3 HookHome()
    {
        return hookParent != null ? hookParent.TransformPoint(hookLocalPos) : hookLocalPos;
    }

    void ResetHook()
    {
        hook.SetParent(hookParent, false);
        hook.localPosition = hookLocalPos;
        hook.localRotation = hookLocalRot;
    }

    void OnDisable()
    {
        StopAllCoroutines();
        isShooting = false;
    }

    void OnDestroy()
    {
        // A hook still out in the scene would outlive the boss.
        if (hook != null && hook.parent != hookParent)
        {
            Destroy(hook.gameObject);
        }
    }
}
