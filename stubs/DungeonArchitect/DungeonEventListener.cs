// Stand-in for DungeonArchitect.DungeonEventListener: a component on the dungeon told when a build ends and when it is destroyed.
using UnityEngine;

namespace DungeonArchitect
{
    public class DungeonEventListener : MonoBehaviour
    {
        public virtual void OnPostDungeonBuild(Dungeon dungeon, DungeonModel model) { }
        public virtual void OnDungeonDestroyed(Dungeon dungeon) { }
    }
}
