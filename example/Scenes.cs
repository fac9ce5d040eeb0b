// The scene builders: each makes only the objects and fields its scripts use, with buttons wired as the scene would.
// Each scene and each shared part lives in its own file as a part of this class.
using UnityEngine;

public static partial class Scenes
{
    public static void Register()
    {
        Backend.Configure();
        string theme = System.Environment.GetEnvironmentVariable("PIRATEGAME_THEME");
        if (theme != null) RemoteSettings.SetString("Theme", theme);
        if (System.Environment.GetEnvironmentVariable("PIRATEGAME_OFFLINE") == "1")
        {
            PlayFab.PlayFabBackend.Unreachable = true;
            InternetReachabilityVerifier.SetStatus(InternetReachabilityVerifier.Status.Offline);
        }
        Host.RegisterScene("Splash", () => Splash());
        Host.RegisterScene("MainMenu", () => MainMenu());
        Host.RegisterScene("Maximonde", () => Maximonde());
        Host.RegisterScene("1-1", () => Level("1-1"));
        Host.RegisterScene("1-3", () => Level("1-3"));
        Host.RegisterScene("RollBall", () => RollBall());
        RegisterLevels();
    }

    static partial void Splash();
    static partial void MainMenu();
    static partial void Maximonde();
    static partial void Level(string sceneName);
    static partial void RegisterLevels();
    static partial void RollBall();

    /// <summary>The store window and the premium panel, in a scene that opens them.</summary>
    static partial void AddStore(Transform canvas);
    /// <summary>The social panels (friend list, inbox), in a scene that opens them.</summary>
    static partial void AddSocial(Transform canvas);

    /// <summary>A scene's UI root, with the event system and the popup every scene uses.</summary>
    static Transform Canvas()
    {
        Transform canvas = Make.Go("Canvas").transform;
        Make.Add<UnityEngine.EventSystems.EventSystem>("EventSystem");
        Object.Instantiate(Prefabs.Popup(), canvas);
        return canvas;
    }
}
