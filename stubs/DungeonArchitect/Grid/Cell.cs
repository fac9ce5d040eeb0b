// Stand-in for DungeonArchitect.Builders.Grid.Cell and CellType: one room or corridor piece of a grid dungeon.
namespace DungeonArchitect.Builders.Grid
{
    public enum CellType
    {
        Room,
        Corridor,
        Unknown
    }

    public class Cell
    {
        public int Id;
        public Rectangle Bounds;
        public CellType CellType;
    }
}
