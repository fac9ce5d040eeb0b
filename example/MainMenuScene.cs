// The "MainMenu" scene: the menu and its buttons, the options panel with the contact form, quality examples, the popup and the loading screen.
using System;
using DG.Tweening;
using I2.Loc;
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
    /// <summary>
    /// Builds the main menu under a new canvas. Every MainMenu, Options and ContactUs field is
    /// assigned directly from the object created for it, so these calls are the only wiring between
    /// the scene and its behaviour components.
    /// </summary>
    static partial void MainMenu()
    {
        Transform canvas = Canvas();
        MainMenu menu = Make.Add<MainMenu>("MainMenu", canvas);
        // gameDataPrefab receives the GameData template itself, not an instance made from it.
        menu.gameDataPrefab = Prefabs.GameData();
        // AnimatorPanels reads this Animator on every LateUpdate, so it must stay on the menu
        // object.
        menu.gameObject.AddComponent<Animator>();
        Make.Add<AchievementsAndLeaderboards>("Achievements");

        // The social group starts inactive. It is still the third main button, and it holds the
        // ShowSocial button.
        Transform social = Make.Go("SocialButton", canvas, false).transform;
        social.gameObject.AddComponent<DoozyUI.UIElement>();
        // mainButtons keeps the order Play, options, social. The options button passes true to
        // ToggleOptions, and CloseOptions below passes false.
        menu.mainButtons = new[] { Make.Button("Play", canvas, menu, "LoadWorldMap").transform, Make.Button("OptionsButton", canvas, menu, "ToggleOptions", true).transform, social };
        Make.Button("ShowSocial", social, menu, "ShowSocial");
        menu.fbConnectButton = Make.Button("FacebookConnect", canvas, menu, "ConnectFacebook");
        // The connect button's label comes from the localization term "connexion", not from fixed
        // text.
        Make.Text("FacebookConnectText", menu.fbConnectButton.transform).gameObject.AddComponent<Localize>().mTerm = "connexion";
        Make.Button("MusicOn", canvas, menu, "ToggleMusic", true);
        Make.Button("MusicOff", canvas, menu, "ToggleMusic", false);
        Make.Button("SFXOn", canvas, menu, "ToggleSFX", true);
        Make.Button("SFXOff", canvas, menu, "ToggleSFX", false);
        Make.Button("Quit", canvas, menu, "Quit");

        GameObject socialPanel = Make.Go("SocialPanel", canvas, false);
        // Each share button takes its name from the MainMenu method it calls, so a new entry here
        // must be a real method name.
        foreach (string m in new[] { "ShareOnFacebook", "ShareOnTwitter", "InviteFB", "FeedShare", "ShowAchievements" })
            Make.Button(m, socialPanel.transform, menu, m);

        Options options = Make.Add<Options>("OptionsPanel", canvas);
        Transform o = options.transform;
        Make.Button("CloseOptions", o, menu, "ToggleOptions", false);
        options.idText = Make.Text("PlayerId", o);
        // Punch returns the same button, so this Image is the one on the button object itself.
        // Options uses it as the music icon; the off overlay is a separate image.
        options.musicIcon = Punch(Make.Button("OptionsMusic", o, options, "ToggleMusic")).GetComponent<Image>();
        options.musicOff = Make.Add<Image>("MusicOffIcon", o);
        options.sfxIcon = Punch(Make.Button("OptionsSFX", o, options, "ToggleSFX")).GetComponent<Image>();
        options.sfxOff = Make.Add<Image>("SFXOffIcon", o);
        options.flag = Punch(Make.Button("Language", o, options, "SwitchLanguage")).GetComponent<Image>();
        // Both quality buttons call ChangeQuality: true raises the quality and false lowers it.
        options.QualityAdd = Punch(Make.Button("QualityAdd", o, options, "ChangeQuality", true));
        options.QualityLower = Punch(Make.Button("QualityLower", o, options, "ChangeQuality", false));
        options.quality0 = Make.Add<Image>("Quality0", o);
        options.quality1 = Make.Add<Image>("Quality1", o);
        options.quality2 = Make.Add<Image>("Quality2", o);
        options.QualityOn = Make.Sprite("QualityOn");
        options.QualityOff = Make.Sprite("QualityOff");
        options.invertAxisIcon = Punch(Make.Button("InvertY", o, options, "ToggleInvertY")).gameObject;
        options.activeInvertAxisY = Make.Go("InvertYOn", o);
        // The three joystick buttons pass the indices 0, 1 and 2 to SetJoy.
        options.analogJoy = Make.Button("JoyAnalog", o, options, "SetJoy", 0);
        options.digitalJoy = Make.Button("JoyDigital", o, options, "SetJoy", 1);
        options.bluetoothJoy = Make.Button("JoyBluetooth", o, options, "SetJoy", 2);

        // The contact panel sits inside the options panel and starts inactive. The Contact button
        // shows it by calling SetActive(true) on its object.
        ContactUs contact = Make.Add<ContactUs>("ContactPanel", o, false);
        Make.Button("Contact", o, contact.gameObject, "SetActive", true);
        // The contact address comes from an environment variable when it is set, and from a fixed
        // local default otherwise.
        contact.contactURL = Environment.GetEnvironmentVariable("PIRATEGAME_CONTACT_URL") ?? "http://127.0.0.1:8008/game_contact.php";
        contact.anim = contact.gameObject.AddComponent<Animator>();
        // The panel's animator starts in Open, and States_EndIntro runs on its Exit_close state.
        contact.anim.Play("Open");
        contact.anim.AddBehaviour("Exit_close", new States_EndIntro());
        contact.subjectDropDown = Make.Add<Dropdown>("Subject", contact.transform);
        // Subject option i is localized by term i, so the two lists must keep the same length and
        // order.
        contact.subjectDropDown.options.AddRange(new[] { new Dropdown.OptionData("Bug"), new Dropdown.OptionData("Idea") });
        contact.subjectDropDownLocalize = contact.subjectDropDown.gameObject.AddComponent<LocalizeDropdown>();
        contact.subjectDropDownLocalize._Terms.AddRange(new[] { "contact_bug", "contact_idea" });
        contact.msg = Make.Add<InputField>("Message", contact.transform);
        // OnMsgChanged runs on every change to the message text, including text set by Program's
        // type command.
        contact.msg.onValueChanged.AddPersistent(contact, "OnMsgChanged");
        contact.email = Make.Add<InputField>("Email", contact.transform);
        contact.contactBtn = Make.Button("Send", contact.transform, contact, "EmailUs");

        // Clouds are flagged for high quality only. Waves are flagged for medium and high and use
        // CutAnimations.
        Make.Add<QualityObject>("Clouds", canvas).HighQuality = true;
        QualityObject waves = Make.Add<QualityObject>("Waves", canvas);
        waves.gameObject.AddComponent<Animator>();
        waves.MediumQuality = waves.HighQuality = true;
        waves.optimisationType = QualityObject.OptimisationType.CutAnimations;
        QualityObjectGroup group = Make.Add<QualityObjectGroup>("Decor", canvas);
        // Each group entry has its own flags: birds for medium and high, the animated flags for
        // high only with CutAnimations.
        group.objects = new[]
        {
            new QualityObjectGroup.QualityObj { obj = Make.Go("Birds", group.transform), MediumQuality = true, HighQuality = true },
            new QualityObjectGroup.QualityObj { obj = Make.Add<Animator>("Flags", group.transform).gameObject, HighQuality = true, optimisationType = QualityObjectGroup.OptimisationType.CutAnimations },
        };

        // Panel order must match AnimatorPanels.bools: the social panel follows ShowSocial and the
        // options panel follows ShowOptions.
        menu.gameObject.AddComponent<AnimatorPanels>().panels = new[] { socialPanel, options.gameObject };
        // AddSocial builds the friend list and the inbox, and the egg hunt when the active scene
        // is the world map.
        AddStore(canvas);
        AddSocial(canvas);
        UnityEngine.Object.Instantiate(Prefabs.LoadingScreen());
    }

    /// <summary>
    /// Adds a punch-scale DOTweenAnimation and returns the same button, so Punch can wrap
    /// Make.Button inline.
    /// </summary>
    static Button Punch(Button b)
    {
        b.gameObject.AddComponent<DOTweenAnimation>().animationType = DOTweenAnimation.AnimationType.PunchScale;
        return b;
    }
}

/// <summary>The main menu's animator controller: its ShowSocial and ShowOptions states bring in the social and options panels.</summary>
public class AnimatorPanels : MonoBehaviour
{
    /// <summary>
    /// Each panel is shown or hidden by the bool at the same index in bools, so this array can hold
    /// at most two entries.
    /// </summary>
    public GameObject[] panels;
    static readonly string[] bools = { "ShowSocial", "ShowOptions" };

    /// <summary>
    /// Runs in LateUpdate, after the frame's Update calls. It sets both panels' active state on
    /// every frame, so a SetActive call made elsewhere lasts only until the next LateUpdate.
    /// </summary>
    void LateUpdate()
    {
        Animator anim = GetComponent<Animator>();
        for (int i = 0; i < panels.Length; i++) panels[i].SetActive(anim.GetBool(bools[i]));
    }
}
