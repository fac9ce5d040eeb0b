// Stand-in for DungeonArchitect.DungeonModel: the layout a builder made.
namespace DungeonArchitect
{
    public abstract class DungeonModel
    {
    }
}
