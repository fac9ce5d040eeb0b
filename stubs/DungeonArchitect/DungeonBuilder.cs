// Stand-in for DungeonArchitect.DungeonBuilder: lays out a model from the config and collects the markers themes build on.
using System.Collections.Generic;
using UnityEngine;

namespace DungeonArchitect
{
    public abstract class DungeonBuilder
    {
        readonly List<PropSocket> sockets = new List<PropSocket>();

        public DungeonModel Model { get; internal set; }
        public List<PropSocket> PropSockets { get { return sockets; } }

        public void EmitMarker(string markerName, Matrix4x4 transform, IntVector gridPosition, int cellId)
        {
            sockets.Add(new PropSocket { Id = sockets.Count, SocketType = markerName, Transform = transform, gridPosition = gridPosition, cellId = cellId });
        }

        internal abstract void BuildLayout(DungeonConfig config, System.Random random);
        internal abstract void EmitBuilderMarkers();
    }
}
