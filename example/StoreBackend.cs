// The store's side of the title: the "Catalog1" goods with their prices, bundles and promo badges, and the promo coupons.
using System.Collections.Generic;
using PlayFab;

public static partial class Backend
{
    /// <summary>The goods sold for gems ("GE") or cogs ("CO"); their store cards hold the same prices.</summary>
    internal static readonly (string Id, string Currency, uint Price)[] Goods =
    {
        ("char_maxim", "GE", 0), ("char_konx", "CO", 500), ("char_arthix", "GE", 50),
        ("hat_crown", "GE", 0), ("hat_pirate", "CO", 300), ("hat_viking", "GE", 20)
    };
    static readonly uint[] gemPacks = { 10, 25, 60, 130, 280, 600, 1500 }, cogPacks = { 500, 1200, 2600, 5500, 12000 };

    static partial void ConfigureStore()
    {
        foreach (var g in Goods)
            PlayFabBackend.AddCatalogItem("Catalog1", g.Id, new Dictionary<string, uint> { { g.Currency, g.Price } }, g.Id == "hat_pirate" ? "{\"promo\":\"-40%\"}" : null);
        for (int i = 0; i < gemPacks.Length; i++) Pack("gem_p" + (i + 1), "GE", gemPacks[i]);
        for (int i = 0; i < cogPacks.Length; i++) Pack("cog_p" + (i + 1), "CO", cogPacks[i]);
        PlayFabBackend.AddCatalogItem("Catalog1", "maxim_premium");
        PlayFabBackend.AddCoupon("PIRATEHAT", "hat_pirate");
        PlayFabBackend.AddCoupon("TREASURE", "gem_p1", "hat_viking");
    }

    static void Pack(string id, string currency, uint amount)
    {
        PlayFabBackend.AddCatalogItem("Catalog1", id, null, null, new Dictionary<string, uint> { { currency, amount } });
    }

    /// <summary>The bundled amount of a gem or cog pack, as its store card holds it.</summary>
    internal static int PackAmount(string id)
    {
        return (int)(id.StartsWith("gem") ? gemPacks : cogPacks)[int.Parse(id.Substring(5)) - 1];
    }
}
