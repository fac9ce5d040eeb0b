// The title's settings on the backend stand-in, as the game's PlayFab title holds them: its virtual currencies.
using PlayFab;

public static class Backend
{
    public static void Configure()
    {
        PlayFabBackend.SetCurrency("CO");
        PlayFabBackend.SetCurrency("GE");
    }
}
