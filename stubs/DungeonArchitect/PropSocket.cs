// Stand-in for DungeonArchitect.PropSocket: one emitted marker, the place a theme puts its props.
using UnityEngine;

namespace DungeonArchitect
{
    public class PropSocket
    {
        public int Id;
        public string SocketType;
        public Matrix4x4 Transform;
        public IntVector gridPosition;
        public int cellId;
    }
}
