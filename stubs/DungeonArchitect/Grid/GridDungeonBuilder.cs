// Stand-in for DungeonArchitect.Builders.Grid.GridDungeonBuilder: random cells, square-enough large ones as rooms, L-shaped corridors along a spanning tree.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace DungeonArchitect.Builders.Grid
{
    public class GridDungeonBuilder : DungeonBuilder
    {
        List<Cell> cells;

        internal override void BuildLayout(DungeonConfig config, System.Random random)
        {
            var grid = (GridDungeonConfig)config;
            int low = Math.Max(1, Math.Min(grid.MinCellSize, grid.MaxCellSize));
            int high = Math.Max(low, Math.Max(grid.MinCellSize, grid.MaxCellSize));
            float radius = Math.Max(1f, grid.InitialRoomRadius);
            cells = new List<Cell>();
            for (int i = 0; i < grid.NumCells; i++)
            {
                int width = random.Range(low, high), length = random.Range(low, high);
                Rectangle bounds;
                for (int tries = 1; ; tries++)
                {
                    int r = (int)radius;
                    bounds = new Rectangle(random.Range(-r, r) - width / 2, random.Range(-r, r) - length / 2, width, length);
                    if (!cells.Any(c => c.Bounds.Overlaps(bounds, 1))) break;
                    if (tries % 10 == 0) radius += 1f;
                }
                bool room = width * length >= grid.RoomAreaThreshold && Math.Max(width, length) <= Math.Min(width, length) * (1f + grid.RoomAspectDelta);
                cells.Add(new Cell { Bounds = bounds, CellType = room ? CellType.Room : CellType.Unknown });
            }

            List<Cell> joined = cells.Where(c => c.CellType == CellType.Room).Take(1).ToList();
            List<Cell> waiting = cells.Where(c => c.CellType == CellType.Room).Skip(1).ToList();
            while (waiting.Count > 0)
            {
                Cell from = null, to = null;
                long best = long.MaxValue;
                foreach (Cell a in joined)
                    foreach (Cell b in waiting)
                    {
                        var (ax, az) = Centre(a);
                        var (bx, bz) = Centre(b);
                        long d = (long)(ax - bx) * (ax - bx) + (long)(az - bz) * (az - bz);
                        if (d < best) { best = d; from = a; to = b; }
                    }
                Connect(from, to);
                joined.Add(to);
                waiting.Remove(to);
            }

            cells.RemoveAll(c => c.CellType == CellType.Unknown);
            for (int i = 0; i < cells.Count; i++) cells[i].Id = i;
            Model = new GridDungeonModel { Config = grid, Cells = cells };
        }

        static (int, int) Centre(Cell c) { return (c.Bounds.Location.x + c.Bounds.Size.x / 2, c.Bounds.Location.z + c.Bounds.Size.z / 2); }

        void Connect(Cell a, Cell b)
        {
            var (x0, z0) = Centre(a);
            var (x1, z1) = Centre(b);
            var leg = new List<(int, int)>();
            for (int x = x0; ; x += x1 >= x0 ? 1 : -1)
            {
                leg.Add((x, z0));
                if (x == x1) break;
            }
            Carve(leg, true);
            leg.Clear();
            for (int z = z0; z != z1; )
            {
                z += z1 > z0 ? 1 : -1;
                leg.Add((x1, z));
            }
            Carve(leg, false);
        }

        void Carve(List<(int x, int z)> tiles, bool alongX)
        {
            var run = new List<(int x, int z)>();
            foreach (var t in tiles)
            {
                Cell hit = cells.FirstOrDefault(c => c.Bounds.Contains(t.x, t.z));
                if (hit == null)
                {
                    run.Add(t);
                    continue;
                }
                if (hit.CellType == CellType.Unknown) hit.CellType = CellType.Corridor;
                AddCorridor(run, alongX);
            }
            AddCorridor(run, alongX);
        }

        void AddCorridor(List<(int x, int z)> run, bool alongX)
        {
            if (run.Count == 0) return;
            int x = run.Min(t => t.x), z = run.Min(t => t.z);
            cells.Add(new Cell { Bounds = new Rectangle(x, z, alongX ? run.Count : 1, alongX ? 1 : run.Count), CellType = CellType.Corridor });
            run.Clear();
        }

        /// <summary>
        /// Emits only Ground and Wall markers; DungeonArchitect's grid builder also emits Door,
        /// Fence, Stair and separator markers.
        /// </summary>
        internal override void EmitBuilderMarkers()
        {
            var model = (GridDungeonModel)Model;
            Vector3 size = model.Config.GridCellSize;
            var floor = new HashSet<(int, int)>();
            foreach (Cell c in model.Cells)
                for (int x = c.Bounds.Location.x; x < c.Bounds.Location.x + c.Bounds.Size.x; x++)
                    for (int z = c.Bounds.Location.z; z < c.Bounds.Location.z + c.Bounds.Size.z; z++)
                        floor.Add((x, z));
            var sides = new[] { (0, 1, 0f), (1, 0, 90f), (0, -1, 180f), (-1, 0, 270f) };
            foreach (Cell c in model.Cells)
                for (int x = c.Bounds.Location.x; x < c.Bounds.Location.x + c.Bounds.Size.x; x++)
                    for (int z = c.Bounds.Location.z; z < c.Bounds.Location.z + c.Bounds.Size.z; z++)
                    {
                        var tile = new IntVector(x, c.Bounds.Location.y, z);
                        float y = tile.y * size.y;
                        EmitMarker("Ground", Matrix4x4.TRS(new Vector3((x + 0.5f) * size.x, y, (z + 0.5f) * size.z), Quaternion.identity, Vector3.one), tile, c.Id);
                        foreach (var (dx, dz, angle) in sides)
                            if (!floor.Contains((x + dx, z + dz)))
                                EmitMarker("Wall", Matrix4x4.TRS(new Vector3((x + 0.5f + dx * 0.5f) * size.x, y, (z + 0.5f + dz * 0.5f) * size.z), Quaternion.Euler(0f, angle, 0f), Vector3.one), tile, c.Id);
                    }
        }
    }
}
