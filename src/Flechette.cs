/*
 * Flies an arrow at a fixed velocity and, once it hits ground, turns it into a short-lived
 * platform. Start sets the container rigidbody's velocity and arms ground detection after one
 * second. A ground hit freezes the body, turns off the hurt part, moves standElement to the
 * oneWayCollider layer and starts ShakeAndFall. That coroutine shakes the model, waits
 * standDuration, blinks, drops the platform and destroys the container.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;

public class Flechette : MonoBehaviour {

	public Vector2 velo;
	bool Stop = false;
	bool isActive;

	public GameObject container;
	public GameObject standElement;
	public GameObject hurtElement;

	public float standDuration = 3f;

	Rigidbody2D body;

	public Transform model;

	void Start()
	{
		body = container.GetComponent<Rigidbody2D>();
		if(Stop == false)
		{
		body.velocity = velo;
		}
		// Ground contacts during the first second are ignored because isActive is still false.
		Invoke("Activate", 1f);
	}

    void OnTriggerEnter2D (Collider2D col)
    {
        if (col.gameObject.layer == LayerMask.NameToLayer("ground") && isActive)
        {
            StopArrow();
        }
    }

    void StopArrow()
    {
        body.velocity = Vector2.zero;
        body.isKinematic = true;
		body.gravityScale = 1.3f;
        hurtElement.SetActive(false);
        standElement.layer = LayerMask.NameToLayer("oneWayCollider");
        Stop = true;
        StartCoroutine(ShakeAndFall());
    }

	void Activate()
	{
		isActive = true;
	}

	IEnumerator ShakeAndFall ()
	{
		model.DOShakeRotation(0.3f, 40, 20, 90);
		
		yield return new WaitForSeconds(standDuration);
		// Five hide/show cycles of 0.2 seconds give one second of blinking, so the container lasts
		// standDuration plus 2 seconds after stopping.
		for(int i = 0; i < 5; i++)
		{
			model.GetComponent<Renderer>().enabled= false;
			yield return new WaitForSeconds(0.1f);
			model.GetComponent<Renderer>().enabled= true;
			yield return new WaitForSeconds(0.1f);

		}
		standElement.GetComponent<BoxCollider2D>().enabled = false;
        model.GetComponent<Renderer>().enabled= false;

		yield return new WaitForSeconds(1f);
		Destroy(container);

		yield return null;
	}
}
