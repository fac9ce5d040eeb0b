// Stand-in for DungeonArchitect.Builders.Grid.GridDungeonConfig: the grid builder's settings.
using UnityEngine;

namespace DungeonArchitect.Builders.Grid
{
    public class GridDungeonConfig : DungeonConfig
    {
        public int NumCells = 30;
        public Vector3 GridCellSize = new Vector3(4f, 2f, 4f);
        public int MinCellSize = 2;
        public int MaxCellSize = 5;
        public int RoomAreaThreshold = 15;
        public float RoomAspectDelta = 0.4f;
        public float InitialRoomRadius = 15f;
    }
}
