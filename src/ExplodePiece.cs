using UnityEngine;

/// <summary>
/// A piece of a breakable block (ice block, dam). Explode throws it with a 3D explosion and hides
/// it after lifeTime; turned on again (on respawn) it is back in place and whole.
/// </summary>
public class ExplodePiece : MonoBehaviour
{
    public float lifeTime = 3f;

    private Rigidbody body;
    private Vector3 startPos;
    private Quaternion startRot;
    private bool exploded;

    void Awake()
    {
        body = GetComponent<Rigidbody>();
        startPos = transform.localPosition;
        startRot = transform.localRotation;
    }

    void OnEnable()
    {
        if (exploded)
        {
            CancelInvoke("Hide");
            exploded = false;
            transform.localPosition = startPos;
            transform.localRotation = startRot;
            if (body != null)
            {
                body.velocity = Vector3.zero;
                body.isKinematic = true;
            }
        }
    }

    public void Explode(Vector3 point, float force, float radius, float upwardsModifier)
    {
        if (exploded)
            return;
        exploded = true;
        if (body != null)
        {
            body.isKinematic = false;
            body.AddExplosionForce(force, point, radius, upwardsModifier);
        }
        Invoke("Hide", lifeTime);
    }

    void Hide()
    {
        gameObject.SetActive(false);
    }
}
