/*
 * Drives an enemy that throws its spear at the player and later collects it again. Spotting the
 * player stops walking and triggers the throw animation; the EnemyAction on the animator's object
 * raises OnShoot, and OnThrow launches the spear on an arc sized to reach the target. The spear is
 * turned along its velocity until a ground hit ends its flight, and while empty-handed Update
 * scans for a resting spear to tween back into the hand. The flags hasSpear, hasThrown and endMove
 * plus throwTimer carry this cycle between callbacks.
 */
using DG.Tweening;
using UnityEngine;

public class NanoTarzan : MonoBehaviour
{
    public Animator anim;
    private static readonly int state_hasSpear = Animator.StringToHash("hasSpear");
    private static readonly int state_throw = Animator.StringToHash("throw");

    public GameObject spearParent, spear, spearHurt;
    private bool hasSpear = true;

    public DummyManager viewFrustrum;
    public Collider2D colWood;
    private CircleCollider2D col;

    private Transform target;
    private bool hasThrown;
    /// <summary>
    /// Seconds after a throw during which ground hits are ignored, so a spear touching ground at
    /// launch keeps flying; reset to 0.25 on pickup.
    /// </summary>
    private float throwTimer = 0.25f;
    private bool endMove;

    private enemy enemyScript;

    public ParticleSystem spearParticles;

    private void Awake()
    {
        //Subscribe
        viewFrustrum.onTriggerStayEvent += OnDetectPlayer;
        anim.GetComponent<EnemyAction>().OnShoot += OnThrow;
        spear.GetComponent<NanoTarzanSpear>().onCollisionEnterEvent += SpearCollision;
    }

    private void Start()
    {
        enemyScript = GetComponent<enemy>();
        Physics2D.IgnoreCollision(colWood, GetComponent<Collider2D>());
        spearHurt.SetActive(false);
        col = GetComponent<CircleCollider2D>();
    }

    private void Update()
    {
        if (hasThrown && !endMove)
        {
            if (throwTimer > 0)
            {
                throwTimer -= Time.deltaTime;
            }

            spear.transform.forward = spear.GetComponent<Rigidbody2D>().velocity.normalized;
        }

        if (!hasSpear)
        {
            // Only TrigZone-layer colliders inside the enemy's own circle radius are checked; the
            // spear's rigidbody sits on the tagged collider's parent.
            var cols = Physics2D.OverlapCircleAll(transform.position, col.radius, layerList.layers.TrigZone);
            for (var i = 0; i < cols.Length; i++)
            {
                if (cols[i].CompareTag("Spear"))
                {
                    var body = cols[i].transform.parent.GetComponent<Rigidbody2D>();
                    // Requiring no parent skips the spear still held under spearParent (hasSpear
                    // turns false on detection, before the throw), and the speed under 0.1 waits
                    // for a thrown spear to come to rest.
                    if (body != null && !body.isKinematic && body.transform.parent == null)
                    {
                        if (body.velocity.magnitude < 0.1f)
                        {
                            body.isKinematic = true;
                            PickupSpear(body.gameObject);
                            break;
                        }
                    }
                }
            }
        }
    }

    private void SpearCollision(GameObject col)
    {
        if (endMove == false && hasThrown && throwTimer <= 0)
        {
            if ((layerList.layers.ground & (1 << col.layer)) != 0)
            {
                endMove = true;
                spearHurt.SetActive(false);
            }
        }
    }

    private void PickupSpear(GameObject s)
    {
        hasThrown = false;
        // Any loose spear found is adopted, with its hurt collider looked up again from its child
        // named col.
        spear = s;
        endMove = false;
        throwTimer = 0.25f;
        spearHurt = spear.transform.Find("col").gameObject;
        spearHurt.SetActive(false);
        spear.transform.SetParent(spearParent.transform);
        hasSpear = true;
        spear.transform.DOLocalMove(Vector3.zero, 0.3f).SetEase(Ease.InOutSine).OnComplete(() => GetSpear());
        spear.transform.DOLocalRotate(Vector3.zero, 0.3f).SetEase(Ease.InOutSine);
    }

    private void GetSpear()
    {
        anim.SetBool(state_hasSpear, true);
    }

    private void OnDetectPlayer(Collider2D other)
    {
        if (hasSpear)
        {
            if (other.CompareTag("Player"))
            {
                hasSpear = false;
                target = other.transform;
                enemyScript.walking = false;
                anim.SetTrigger(state_throw);
                Invoke("RestartWalking", 1f);
            }
        }
    }

    private void RestartWalking()
    {
        enemyScript.walking = true;
    }

    private void OnThrow()
    {
        if (target != null && !hasThrown)
        {
            hasThrown = true;
            var forward = spear.transform.forward;
            forward.z = 0;
            spear.transform.forward = forward;
            if (spearParticles != null)
            {
                spearParticles.Play();
            }

            // Elevation above horizontal: a forward of (1,1) is 45 degrees from up, giving 90 - 45
            // = 45.
            var angle = 90 - Vector2.Angle(Vector2.up, spear.transform.forward);

            var distance = Vector2.Distance(target.position, spear.transform.position);
            // Flat-ground range R = v²·sin(2θ)/g solved for v; for distance 10, g = 9.81 and θ =
            // 45, v = sqrt(98.1) ≈ 9.9. As an Impulse, the velocity gained is this divided by the
            // body's mass.
            var initialVelocity =
                Mathf.Sqrt(distance * Physics2D.gravity.magnitude / Mathf.Sin(2 * angle * Mathf.Deg2Rad));

            var force = spear.transform.forward;
            force = force.normalized * initialVelocity;
            spear.transform.SetParent(null);
            spear.GetComponent<Rigidbody2D>().isKinematic = false;
            spear.GetComponent<Rigidbody2D>().AddForce(force, ForceMode2D.Impulse);
            anim.SetBool(state_hasSpear, false);
            Invoke("ActivateSpear", 0.1f);
        }
    }

    private void ActivateSpear()
    {
        spearHurt.SetActive(true);
    }
}
