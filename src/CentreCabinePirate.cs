using DungeonArchitect;
using DungeonArchitect.Builders.Grid;
using UnityEngine;
/// <summary>
/// Emits a RoomCenter or CorridorCenter marker at the centre of each grid cell, so themes can place
/// props there.
/// </summary>
public class CentreCabinePirate : DungeonMarkerEmitter
{
    public override void EmitMarkers(DungeonBuilder builder)
    {
        // Get access to the dungeon model post generation and the config used to generate it
        GridDungeonModel gridModel = builder.Model as GridDungeonModel;
        if (gridModel == null)
        {
            return;
        }
        
        GridDungeonConfig gridConfig = gridModel.Config;
        if (gridConfig == null)
        {
            return;
        }

        // Get the size of each cell
        Vector3 cellSize = gridConfig.GridCellSize;

        // Iterate through the cells and emit a marker at the center of each cell
        foreach (Cell cell in gridModel.Cells)
        {// bounds est la zone couverte par ce cell
            Rectangle b = cell.Bounds; // It contains the location (bottom left corner) and the size (Width, Height and Depth)
            
            // Compute the center position of the cell
            float xPos = (b.Location.x + b.Size.x / 2.0f) * cellSize.x;
            // Y is taken at the cell floor, not its centre.
            float yPos = b.Location.y * cellSize.y;
            float zPos = (b.Location.z + b.Size.z / 2.0f) * cellSize.z;
            Vector3 pos = new Vector3(xPos, yPos, zPos);

            // construit une matrice de transformation pour les position, rotation et scaling
            Matrix4x4 xform = Matrix4x4.TRS(pos, Quaternion.identity, Vector3.one);

            
            // Figure out the name of the emitter tag
            string emitterTag = cell.CellType == CellType.Room ? "RoomCenter" : "CorridorCenter";

            // Emit the marker
            builder.EmitMarker(emitterTag, xform, cell.Bounds.Location, cell.Id);   // Optional data
        }
    }
}
