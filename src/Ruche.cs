/*
 * Hive that creates nbBees bee children at its own position on Start and gives each a
 * back-reference to the hive. A player entering the flyZone trigger activates it once and starts a
 * timed coroutine. The rucheCollider touching the ground or oneWayCollider layer calls Die.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Ruche : MonoBehaviour {

    public GameObject beePrefab;
    public int nbBees = 5;
    public float timeBetweenBeePop = 3;
    public DummyManager flyZone;
    public DummyManager rucheCollider;

    private int currentBeesInside = 0;
    private bool isActive = false;
    private bool isAlive = true;
    public List<Transform> bees = new List<Transform>();

	// Use this for initialization
	void Awake () {
        flyZone.onTriggerEnterEvent += OnPlayerEnter;
        rucheCollider.onTriggerEnterEvent += OnFallDown;
    }

    private void Start()
    {
        for (int i = 0; i < nbBees; i++)
        {
            GameObject go = Instantiate(beePrefab, transform.position, Quaternion.identity, transform);
            go.GetComponent<NanoBee>().ruche = this;
            bees.Add(go.transform);
        }
    }

    void OnPlayerEnter(Collider2D other)
    {
        // isActive makes activation happen only once, so later entries are ignored.
        if (other.CompareTag("Player") && !isActive)
        {
            Activate();
        }
    }

    void OnFallDown(Collider2D other)
    {
        if (other.gameObject.layer == LayerMask.NameToLayer("ground") || other.gameObject.layer == LayerMask.NameToLayer("oneWayCollider"))
        {
            Die();
        }
    }

    void Activate()
    {
        isActive = true;
        StartCoroutine(PopBees());
    }

    /// <summary>
    /// Waits timeBetweenBeePop seconds up to nbBees times and ends early once isAlive is false; for
    /// example, 5 bees at 3 seconds take at most 15 seconds.
    /// </summary>
    IEnumerator PopBees()
    {
        for (int i = 0; i < nbBees; i++)
        {
            yield return new WaitForSeconds(timeBetweenBeePop);
            if (!isAlive)
                break;
        }
        yield return null;
    }

    void Hurt()
    {
        // A dynamic body is moved by physics, so it can reach the ground and fire OnFallDown.
        rucheCollider.GetComponent<Rigidbody2D>().isKinematic = false;
    }

    void Die()
    {

    }

}
