/*
 * Releases a rolling boulder the first time the player enters this trigger. Start gives the
 * boulder's RollingStone a link back to this component. On entry the body becomes dynamic and
 * RollingStone is turned on. If destructible, the boulder is replaced by an explosion effect after
 * timeToExplode seconds.
 */
using UnityEngine;
using DG.Tweening;

public class RocherRoulant : MonoBehaviour {

	public GameObject explosion;
    public Rigidbody2D boule;
    public float timeToExplode = 11.0f;

	[HideInInspector]
	public bool activated;

	public bool destructible = true;

	void Start()
	{
		if (boule.GetComponent<RollingStone>() != null)
		{
			boule.GetComponent<RollingStone>().rocherRoulant = this;
		}
	}


    void OnTriggerEnter2D (Collider2D other)
	{
		// activated makes later entries do nothing.
		if (activated) return;
        if (other.gameObject.layer == LayerMask.NameToLayer("player"))
        {
			activated = true;
			boule.isKinematic = false;
            if (boule.GetComponent<RollingStone>() != null)
            {
                boule.GetComponent<RollingStone>().TurnOn();
            }
			InvokeRocBoum();
        }
    }

	
	private void InvokeRocBoum()
	{
		if (destructible)
		{
			Invoke("RocBoum", timeToExplode);
		}
	}
	
	void RocBoum ()
	{
		GameObject go = Instantiate(explosion,boule.transform.position,Quaternion.identity);
		go.GetComponent<ParticleSystem>().startSize = 7f; 
		Destroy(boule.gameObject);
	}
}
