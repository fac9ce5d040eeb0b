// Stand-in for DungeonArchitect.Builders.Grid.GridDungeonModel: the rooms and corridors of a grid build.
using System.Collections.Generic;

namespace DungeonArchitect.Builders.Grid
{
    public class GridDungeonModel : DungeonModel
    {
        public GridDungeonConfig Config;
        public List<Cell> Cells = new List<Cell>();
    }
}
