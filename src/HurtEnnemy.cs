using System;
using UnityEngine;

/// <summary>
/// Weak spot of an enemy or boss: the living player entering it, or a weapon sending it Hurt, raises
/// OnPlayerEnter. Touching it does not hurt the player.
/// </summary>
public class HurtEnnemy : MonoBehaviour
{
    public event Action<PlayerManager> OnPlayerEnter;

    void OnTriggerEnter2D(Collider2D other)
    {
        if (other.CompareTag("Player"))
        {
            PlayerManager player = other.GetComponentInParent<PlayerManager>();
            if (!player._states.isDead)
            {
                Hurt(player);
            }
        }
    }

    public void Hurt(PlayerManager player)
    {
        if (OnPlayerEnter != null)
        {
            OnPlayerEnter(player);
        }
    }
}
