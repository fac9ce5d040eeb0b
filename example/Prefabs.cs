// The prefabs the scenes instantiate: the persistent GameData hub and the loading screen.
using UnityEngine;
using UnityEngine.UI;

public static class Prefabs
{
    static GameObject gameData, loadingScreen;

    /// <summary>The GameData prefab with the persistent managers; gameInfo is filled from LevelData.xml as the editor did.</summary>
    public static GameObject GameData()
    {
        return Make.Prefab(ref gameData, () =>
        {
            GameObject root = Make.Go("GameData");
            GameData data = root.AddComponent<GameData>();
            data.MusicMixer = Make.Mixer("Music", "musicVol");
            data.SFXMixer = Make.Mixer("SFX", "sfxVol");
            data.Generate();
            root.AddComponent<PlayFabManager>();
            root.AddComponent<InternetReachabilityVerifier>();
            root.AddComponent<StatsManager>();
            root.AddComponent<SocialManager>();
            return root;
        });
    }

    /// <summary>A scene's loading screen: LoadingAsync with its text, casque and fades.</summary>
    public static GameObject LoadingScreen()
    {
        return Make.Prefab(ref loadingScreen, () =>
        {
            LoadingAsync loading = Make.Add<LoadingAsync>("LoadingScreen");
            loading.loadingText = Make.Text("LoadingText", loading.transform);
            loading.loadingText.gameObject.AddComponent<Animator>();
            loading.Casque = Make.Go("Casque", loading.transform, false);
            loading.ScreenFade = new[] { Make.Go("ScreenFade1", loading.transform, false), Make.Go("ScreenFade2", loading.transform, false) };
            return loading.gameObject;
        });
    }
}
