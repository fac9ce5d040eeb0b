/*
 * Reports each physical collision of a thrown spear through onCollisionEnterEvent and switches off
 * its hurt collider on layer 8 or 17 contacts.
 */
using System;
using UnityEngine;

public class NanoTarzanSpear : MonoBehaviour
{
    public GameObject hurtCol;
    private Rigidbody2D body;

    public event Action<GameObject> onCollisionEnterEvent;

    private void Start()
    {
        body = GetComponent<Rigidbody2D>();
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        // && binds tighter than ||, so a layer-17 contact matches whatever hurtCol and the
        // kinematic state are, while layer 8 needs both.
        if (hurtCol != null && body.isKinematic == false && collision.gameObject.layer == 8 ||
            collision.gameObject.layer == 17)
        {
            hurtCol.SetActive(false);
        }
    }

    private void OnCollisionEnter2D(Collision2D collision)
    {
        if (hurtCol != null && body.isKinematic == false && collision.gameObject.layer == 8 ||
            collision.gameObject.layer == 17)
        {
            hurtCol.SetActive(false);
        }

        if (onCollisionEnterEvent != null)
        {
            onCollisionEnterEvent(collision.gameObject);
        }
    }
}
