/*
 * An empty MonoBehaviour in the PirateGame namespace, with no fields or methods.
 */
using UnityEngine;

namespace PirateGame
{
    public class AIController : MonoBehaviour
    {
    }
}
