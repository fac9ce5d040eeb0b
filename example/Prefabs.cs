// The prefabs the scenes instantiate: the persistent GameData hub, the loading screen and the popup.
using UnityEngine;
using UnityEngine.UI;

public static partial class Prefabs
{
    /// <summary>
    /// Each field is passed by reference to Make.Prefab, which keeps the built template in it;
    /// every prefab has its own field.
    /// </summary>
    static GameObject gameData, loadingScreen, popup;

    /// <summary>The GameData prefab with the persistent managers; gameInfo is filled from LevelData.xml as the editor did.</summary>
    public static GameObject GameData()
    {
        // All the managers go on one root object, so they live and die with that object.
        return Make.Prefab(ref gameData, () =>
        {
            GameObject root = Make.Go("GameData");
            GameData data = root.AddComponent<GameData>();
            // The exposed names musicVol and sfxVol are the strings Program.ScreenText reads back.
            // If either side changes, that mixer's report line disappears.
            data.MusicMixer = Make.Mixer("Music", "musicVol");
            data.SFXMixer = Make.Mixer("SFX", "sfxVol");
            data.Generate();
            root.AddComponent<PlayFabManager>();
            root.AddComponent<InternetReachabilityVerifier>();
            root.AddComponent<StatsManager>();
            root.AddComponent<LivesManager>();
            root.AddComponent<SocialManager>();
            root.AddComponent<CheatManager>();
            root.AddComponent<ThemeManager>();
            // These partial hooks let other files add components to this same root; SetUpSocial
            // adds AchievementsAndLeaderboards.
            SetUpStore(root);
            SetUpSocial(root);
            return root;
        });
    }

    static partial void SetUpStore(GameObject gameData);
    static partial void SetUpSocial(GameObject gameData);

    /// <summary>A scene's loading screen: LoadingAsync with its text, casque and fades.</summary>
    public static GameObject LoadingScreen()
    {
        return Make.Prefab(ref loadingScreen, () =>
        {
            LoadingAsync loading = Make.Add<LoadingAsync>("LoadingScreen");
            loading.loadingText = Make.Text("LoadingText", loading.transform);
            loading.loadingText.gameObject.AddComponent<Animator>();
            loading.Casque = Make.Go("Casque", loading.transform, false);
            // The casque and the two fade objects start inactive and are handed to LoadingAsync as
            // references.
            loading.ScreenFade = new[] { Make.Go("ScreenFade1", loading.transform, false), Make.Go("ScreenFade2", loading.transform, false) };
            return loading.gameObject;
        });
    }

    /// <summary>The popup window with its title, text, picture, button and sounds; art is blank placeholders.</summary>
    public static GameObject Popup()
    {
        return Make.Prefab(ref popup, () =>
        {
            Popup p = Make.Add<Popup>("Popup");
            p.gameObject.AddComponent<AudioSource>();
            p.popupWindow = Make.Go("PopupPanel", p.transform, false);
            p.bg = Make.Add<Image>("Background", p.popupWindow.transform).gameObject;
            // The background is black at 60 percent opacity and is drawn behind the window.
            p.bg.GetComponent<Image>().color = new Color(0f, 0f, 0f, 0.6f);
            p.innerWindow = Make.Go("Window", p.popupWindow.transform);
            p.title = Make.Text("PopupTitle", p.innerWindow.transform);
            p.desc = Make.Text("PopupText", p.innerWindow.transform);
            p.img = Make.Add<Image>("PopupImage", p.innerWindow.transform);
            // The close button calls ClosePopUp, and its label reads "OK".
            p.btn = Make.Button("PopupClose", p.innerWindow.transform, p, "ClosePopUp");
            p.btnTxt = Make.Text("PopupCloseText", p.btn.transform, "OK");
            // The three extra panels start inactive and sit beside the popup window, not inside
            // it. Two of them hold buttons that call OpenStoreCogsPanel and OpenStoreGemsPanel.
            p.notEnoughCogsPanel = Make.Go("NotEnoughCogsPanel", p.transform, false);
            p.notEnoughGemsPanel = Make.Go("NotEnoughGemsPanel", p.transform, false);
            p.noConnectionPanel = Make.Go("NoConnectionPanel", p.transform, false);
            Make.Button("StoreCogs", p.notEnoughCogsPanel.transform, p, "OpenStoreCogsPanel");
            Make.Button("StoreGems", p.notEnoughGemsPanel.transform, p, "OpenStoreGemsPanel");
            p.successSound = Make.Clip("success");
            p.errorSound = Make.Clip("error");
            p.lifeSprite = Make.Sprite("life");
            p.errorSprite = Make.Sprite("error");
            p.worldUnlockSprite = Make.Sprite("worldUnlock");
            p.premiumSprite = Make.Sprite("premium");
            p.disconnectSprite = Make.Sprite("disconnect");
            p.mailSprite = Make.Sprite("mail");
            return p.gameObject;
        });
    }
}
