/*
 * Holds a speed offset for other code to read and has no behaviour of its own.
 */
using UnityEngine;

public class TapisRoulant : MonoBehaviour
{

    public Vector2 speedModifier;
}
