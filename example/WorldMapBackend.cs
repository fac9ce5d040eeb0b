// The world map's goods on the backend stand-in: the world unlocks and the life packs, at the prices the game's code uses.
using System.Collections.Generic;
using PlayFab;

public static partial class Backend
{
    static partial void ConfigureWorldMap()
    {
        for (int w = 2; w <= 7; w++)
            PlayFabBackend.AddCatalogItem("Catalog1", "world_" + w, new Dictionary<string, uint> { { "CO", 1200 } });
        for (int n = 1; n <= 5; n++)
            PlayFabBackend.AddCatalogItem("Catalog1", "lifePack-" + n, new Dictionary<string, uint> { { "CO", (uint)(n * 100) } }, usageCount: 1);
    }
}
