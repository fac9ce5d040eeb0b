// Stand-in for DungeonArchitect.DungeonConfig: the dungeon's settings component; the seed makes a build repeatable.
using UnityEngine;

namespace DungeonArchitect
{
    public class DungeonConfig : MonoBehaviour
    {
        public uint Seed;
    }
}
