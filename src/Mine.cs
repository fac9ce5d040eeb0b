/*
 * Runs a one-shot mine explosion when an object tagged Player enters its 2D trigger. The coroutine
 * stops the animator, plays the armed sound and tweens each teton outward. After explosionDelay it
 * hides listed objects, flings the 3D debris and chain rigidbodies, plays the blast sound and
 * effect, hurts enemies within 3 units and shows col for 0.3 seconds.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

[RequireComponent(typeof(AudioSource))]
public class Mine : MonoBehaviour {

    public bool hasBeenActivated;

    public GameObject explosion;

    public GameObject col;

    public GameObject chainContainer;

    public Rigidbody[] chainsBodies;

    public Rigidbody[] mineObjects;

    public Transform[] tetons;

    public GameObject[] objectsToDisable;

    private AudioSource exploSound;

    public AudioSource armedSound;

    public Animator anim;

    public float explosionDelay = 0.6f;

    // Use this for initialization
    void Start () {
        exploSound = GetComponent<AudioSource>();
        hasBeenActivated = false;
    }

    private void OnTriggerEnter2D(Collider2D other)
    {
        if (other.CompareTag("Player") && !hasBeenActivated)
        {
            // Set before the coroutine starts, so further trigger entries cannot start a second
            // explosion.
            hasBeenActivated = true;
            StartCoroutine(StartExplosion());
        }
    }

	IEnumerator StartExplosion()
    {

        if (anim)
        {
            anim.enabled = false;
        }

        if (armedSound)
        {
            armedSound.Play();
        }

        yield return new WaitForEndOfFrame();
        for (int i = 0; i < tetons.Length; i++)
        {
            // SetRelative makes the target an offset, so each teton moves 0.5 units against its
            // own forward axis after a random 0.01–0.3 s delay.
            tetons[i].DOMove(-tetons[i].forward * 0.5f, 0.25f).SetEase(Ease.InOutBack).SetDelay(UnityEngine.Random.Range(0.01f,0.3f)).SetRelative();
            
        }
        yield return new WaitForSeconds(explosionDelay);       

        for (int i = 0; i < objectsToDisable.Length; i++)
        {
            objectsToDisable[i].SetActive(false);
        }
        for (int i = 0; i < mineObjects.Length; i++)
        {
            
                // Debris becomes dynamic and gets an explosion force of 700 from a point up to 1.5
                // units left or right of the mine, with radius 10 and upward modifier 3. It also
                // gets a random impulse torque of up to 100 per axis.
                mineObjects[i].isKinematic = false;
                mineObjects[i].AddExplosionForce(700f, transform.position + new Vector3(UnityEngine.Random.Range(-1.5f, 1.5f), 0, 0), 10, 3f);
                mineObjects[i].AddTorque(new Vector3(UnityEngine.Random.Range(-0.5f, 0.5f), UnityEngine.Random.Range(-0.5f, 0.5f), UnityEngine.Random.Range(-0.5f, 0.5f)) * 200, ForceMode.Impulse);
            
            // Each piece is removed 3 seconds after the blast.
            Destroy(mineObjects[i].gameObject, 3f);
        }

        if (chainContainer)
        {
            chainContainer.SetActive(true);
        }
        for (int i = 0; i < chainsBodies.Length; i++)
        {
            
                // Chains are pushed from a point near their own position rather than the mine's,
                // with upward modifier 2.
                chainsBodies[i].AddExplosionForce(700f, chainsBodies[i].transform.position + new Vector3(UnityEngine.Random.Range(-1.5f, 1.5f), 0, 0), 10, 2f);
                chainsBodies[i].AddTorque(new Vector3(UnityEngine.Random.Range(-0.5f, 0.5f), UnityEngine.Random.Range(-0.5f, 0.5f), UnityEngine.Random.Range(-0.5f, 0.5f)) * 200, ForceMode.Impulse);
            
            Destroy(chainsBodies[i].gameObject, 3f);
        }


        exploSound.Play();
        if (explosion)
        {
            explosion.SetActive(true);
        }

        Collider2D[] cols = Physics2D.OverlapCircleAll(transform.position, 3f, layerList.layers.ennemys);
        if (cols.Length > 0)
        {
            for (int i = 0; i < cols.Length; i++)
            {
                // Each enemy collider receives Hurt with the player as argument, and objects
                // without a Hurt method are skipped silently.
                cols[i].gameObject.SendMessage("Hurt", Manager.MasterGame.player, SendMessageOptions.DontRequireReceiver);
            }
        }

        if (col)
        {
            col.SetActive(true);
        }

        yield return new WaitForSeconds(0.3f);

        if (col)
        {
            col.SetActive(false);
        }

        yield return null;

    }
}
