// The "Splash" scene: the splash screen, its slider and text, the language flag and the loading screen.
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
    static partial void Splash()
    {
        SplashScreen splash = Make.Add<SplashScreen>("SplashScreen");
        splash.gameDataPrefab = Prefabs.GameData();
        splash.loadingSlider = Make.Add<Slider>("LoadingSlider", splash.transform);
        splash.slideTxt = Make.Text("SlideText", splash.transform);
        Make.Add<Animator>("LanguageFlag", splash.transform).gameObject.AddComponent<SplashLanguage>();
        Object.Instantiate(Prefabs.LoadingScreen());
    }
}
