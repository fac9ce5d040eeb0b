// The title's settings on the backend stand-in, as the game's PlayFab title holds them: the currencies with their initial deposit.
using PlayFab;

public static partial class Backend
{
    public static void Configure()
    {
        PlayFabBackend.SetCurrency("CO", 800);
        PlayFabBackend.SetCurrency("GE", 70);
        ConfigureWorldMap();
        ConfigureStore();
        ConfigureSocial();
    }

    static partial void ConfigureWorldMap();
    static partial void ConfigureStore();
    static partial void ConfigureSocial();
}
