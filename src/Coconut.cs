using UnityEngine;

/// <summary>
/// Projectile the W2 boss holds and throws; it lists itself in BossW2.coconuts while it lives and
/// breaks on its first collision once thrown. An egg (nanoPrefab set) hatches a nano where it breaks
/// on the ground, listed in BossW2.nanos.
/// </summary>
public class Coconut : MonoBehaviour
{
    public GameObject breakParticle;
    public GameObject nanoPrefab;

    private Rigidbody2D body;
    private bool isKilled;

    void Awake()
    {
        body = GetComponent<Rigidbody2D>();
        if (BossW2.instance != null)
        {
            BossW2.instance.coconuts.Add(gameObject);
        }
    }

    void OnCollisionEnter2D(Collision2D col)
    {
        // Still held in the hand while kinematic.
        if (isKilled || body == null || body.isKinematic)
            return;

        if (nanoPrefab != null && (layerList.layers.ground & (1 << col.gameObject.layer)) != 0)
        {
            GameObject nano = Instantiate(nanoPrefab, transform.position, Quaternion.identity);
            if (BossW2.instance != null)
            {
                BossW2.instance.nanos.Add(nano);
            }
        }
        Kill(true);
    }

    public void Kill(bool withParticles)
    {
        if (isKilled)
            return;
        isKilled = true;
        if (withParticles && breakParticle != null)
        {
            Instantiate(breakParticle, transform.position, Quaternion.identity);
        }
        Destroy(gameObject);
    }

    void OnDestroy()
    {
        // Removed only here, after BossW2 has finished walking its list.
        if (BossW2.instance != null)
        {
            BossW2.instance.coconuts.Remove(gameObject);
        }
    }
}
