// Stand-in for DungeonArchitect.DungeonMarkerEmitter: a component on the dungeon that adds markers after the builder's own.
using UnityEngine;

namespace DungeonArchitect
{
    public abstract class DungeonMarkerEmitter : MonoBehaviour
    {
        public abstract void EmitMarkers(DungeonBuilder builder);
    }
}
