/*
 * When a Player-tagged collider enters the trigger, passes this object and bigPiece to
 * MasterGame.ajoutGrossePiece.
 */
using UnityEngine;
using static Manager;

public class bigCoin : MonoBehaviour
{
    public bigCoinSelect bigPiece;

    void OnTriggerEnter2D(Collider2D col)
    {
        if (col.gameObject.CompareTag("Player"))
            MasterGame.ajoutGrossePiece(gameObject,bigPiece);
    }
}
