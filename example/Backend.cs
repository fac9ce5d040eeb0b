// The title's settings on the backend stand-in, as the game's PlayFab title holds them.
using PlayFab;

public static partial class Backend
{
    public static void Configure()
    {
        PlayFabBackend.SetCurrency("CO");
        PlayFabBackend.SetCurrency("GE");
        ConfigureWorldMap();
        ConfigureStore();
        ConfigureSocial();
    }

    static partial void ConfigureWorldMap();
    static partial void ConfigureStore();
    static partial void ConfigureSocial();
}
