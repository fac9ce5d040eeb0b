// The scene builders: each makes only the objects and fields its scripts use, with buttons wired as the scene would.
using UnityEngine;
using UnityEngine.UI;

public static class Scenes
{
    public static void Register()
    {
        Backend.Configure();
        Host.RegisterScene("Splash", Splash);
    }

    static void Splash()
    {
        SplashScreen splash = Make.Add<SplashScreen>("SplashScreen");
        splash.gameDataPrefab = Prefabs.GameData();
        splash.loadingSlider = Make.Add<Slider>("LoadingSlider", splash.transform);
        splash.slideTxt = Make.Text("SlideText", splash.transform);
        Object.Instantiate(Prefabs.LoadingScreen());
    }
}
