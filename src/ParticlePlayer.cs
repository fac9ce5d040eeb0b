/*
 * Starts and stops the particle system on this object, doing nothing if it has none.
 */
using UnityEngine;

public class ParticlePlayer : MonoBehaviour
{
    ParticleSystem part;

    void Awake()
    {
        part = GetComponent<ParticleSystem>();
    }

    public void activate()
    {
        if (part == null)
        {
            return;
        }

        // Skipping a playing system keeps repeated calls from restarting it; true includes child
        // systems.
        if (!part.isPlaying)
        {
            part.Play(true);
        }
    }

    public void deactivate(bool clear = false)
    {
        if (part == null)
        {
            return;
        }

        if (part.isPlaying)
        {
            part.Stop(true);
        }
        if (clear)
        {
            part.Clear();
        }
    }
}
