// Stand-in for DungeonArchitect.Rectangle: a grid area, Location its lowest corner and Size its extent (x width, z length).
namespace DungeonArchitect
{
    public struct Rectangle
    {
        public IntVector Location;
        public IntVector Size;

        internal Rectangle(int x, int z, int width, int length)
        {
            Location = new IntVector(x, 0, z);
            Size = new IntVector(width, 0, length);
        }

        internal bool Contains(int x, int z)
        {
            return x >= Location.x && x < Location.x + Size.x && z >= Location.z && z < Location.z + Size.z;
        }

        internal bool Overlaps(Rectangle other, int gap)
        {
            return Location.x < other.Location.x + other.Size.x + gap && other.Location.x < Location.x + Size.x + gap
                && Location.z < other.Location.z + other.Size.z + gap && other.Location.z < Location.z + Size.z + gap;
        }

        public override string ToString() => "[" + Location + " " + Size + "]";
    }
}
