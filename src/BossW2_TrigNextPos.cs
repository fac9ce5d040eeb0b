/*
 * Trigger zone that acts once, on the Player's first contact: it either advances every live boss
 * singleton to its next position or fires the Next trigger on one boss's animator.
 */
using UnityEngine;

public class BossW2_TrigNextPos : MonoBehaviour
{
    public enum TrigType
    {
        MoveNextPos,
        AnimatorNext
    };

    public TrigType type;


    public bool isActive;

    /// <summary>
    /// Hashed once at class load so SetTrigger skips string hashing.
    /// </summary>
    private static readonly int state_Next = Animator.StringToHash("Next");

    void OnTriggerEnter2D(Collider2D other)
    {
        if (isActive == false && other.CompareTag("Player"))
        {
            isActive = true;

            // Otherwise the AnimatorNext branch uses the first live boss in the order BossW2,
            // BossW4, BossW5, else BossW6.
            if (type == TrigType.MoveNextPos)
            {
                if (BossW2.instance) BossW2.instance.TrigNextPosition();
                if (BossW4.instance) BossW4.instance.TrigNextPosition();
                if (BossW5.instance) BossW5.instance.TrigNextPosition();
                if (BossW6.instance) BossW6.instance.TrigNextPosition();
            }
            else if (type == TrigType.AnimatorNext)
            {
                (BossW2.instance ? BossW2.instance.boss : BossW4.instance ? BossW4.instance.boss : BossW5.instance ? BossW5.instance.boss : BossW6.instance.boss).anim.SetTrigger(state_Next);
            }
        }
    }
}
