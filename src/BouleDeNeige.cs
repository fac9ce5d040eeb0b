/*
 * Destroys this object 0.05 seconds after its trigger touches a player, layer 13, a death zone or
 * any ground layer, bursting particles from a child system that outlives it.
 */
using UnityEngine;

public class BouleDeNeige : MonoBehaviour
{
    public ParticleSystem bouleParticule;

    void OnTriggerEnter2D(Collider2D other)
    {
        if (other.CompareTag("Player") || other.gameObject.layer == 13 || other.CompareTag("DeathZone") || layerList.layers.ground == (layerList.layers.ground | (1 << other.gameObject.layer)))
        {
            Invoke("DestroyBoule", 0.05f);
        }
    }

    void DestroyBoule()
    {
        if (bouleParticule != null)
        {
            bouleParticule.Emit(50);
            // Detaching first keeps the particles alive after the parent is destroyed.
            bouleParticule.transform.SetParent(null);
            Destroy(bouleParticule.gameObject, 3.0f);
        }
        Destroy(gameObject);
    }
}
