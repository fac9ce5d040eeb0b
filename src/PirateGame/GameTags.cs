/*
 * Tag strings shared by scripts that look up or compare GameObject tags.
 */
using UnityEngine;

namespace PirateGame
{
    public class GameTags : MonoBehaviour
    {
        public static readonly string Player = "Player";
        public static readonly string RollBall = "RollBall";
    }
}
