// Stand-in for DungeonArchitect.IntVector: a position or size in grid units.
namespace DungeonArchitect
{
    public struct IntVector
    {
        public int x, y, z;

        public IntVector(int x, int y, int z) { this.x = x; this.y = y; this.z = z; }

        public override string ToString() => "(" + x + ", " + y + ", " + z + ")";
    }
}
