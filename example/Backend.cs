// The title's settings on the backend stand-in, as the game's PlayFab title holds them: the currencies with their initial deposit,
// the level-time boards (a statistic per level, named by its scene, keeping a player's best time); the players are kept under
// PIRATEGAME_DATA, and the seeded ones go in only where the backend is new.
using PlayFab;

public static partial class Backend
{
    public static void Configure()
    {
        PlayFabBackend.SetCurrency("CO", 800);
        PlayFabBackend.SetCurrency("GE", 70);
        for (int w = 1; w <= 7; w++)
            for (int l = 1; l <= 12; l++) PlayFabBackend.KeepLowest(w + "-" + l);
        ConfigureWorldMap();
        ConfigureStore();
        if (!PlayFabBackend.Load()) ConfigureSocial();
    }

    static partial void ConfigureWorldMap();
    static partial void ConfigureStore();
    static partial void ConfigureSocial();
}
