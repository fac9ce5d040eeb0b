// Stand-in for DungeonArchitect.TransformationRule: moves, turns or scales a theme prop relative to its marker.
using UnityEngine;

namespace DungeonArchitect
{
    public class TransformationRule : Object
    {
        public virtual void GetTransform(PropSocket socket, DungeonModel model, Matrix4x4 propTransform, System.Random random, out Vector3 outPosition, out Quaternion outRotation, out Vector3 outScale)
        {
            outPosition = Vector3.zero;
            outRotation = Quaternion.identity;
            outScale = Vector3.one;
        }
    }
}
