/*
 * Drives the store, premium popup and promo-code screens through simulated clicks against the
 * faked PlayFab backend and test store, then reads back panels, popup text, the local save and the
 * backend session. Open must run first in every test: it routes Host messages into log, seeds the
 * GE and CO balances, builds the "Store" scene with looping level music, and advances one second
 * so login and catalog loading settle. Click is the only way tests press buttons; it also advances
 * simulated time so coroutines and backend callbacks finish before the next assertion. Card, Find
 * and PopupText are read-only lookups over the built scene.
 */
using System.Collections.Generic;
using System.Linq;
using PlayFab;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;
using Xunit;

public class StoreTests : GameTest
{
    /// <summary>
    /// Filled through Host.log = log.Add in Open; tests assert on purchase-failure, receipt and
    /// restore messages written here.
    /// </summary>
    readonly List<string> log = new List<string>();
    /// <summary>
    /// Created inside the scene builder, so it stays null until Open has loaded the scene.
    /// </summary>
    AudioSource music;
    /// <summary>
    /// Root returned by Scenes.StoreScene; Find searches only beneath it.
    /// </summary>
    Transform canvas;

    /// <summary>A scene with the store and the level music; the player logs in once the net is verified, unless the backend is out of reach.</summary>
    void Open(bool login = true, RuntimePlatform platform = RuntimePlatform.Android)
    {
        // Hooked before any scene loads so messages written during setup and login are also
        // captured.
        Host.log = log.Add;
        // Chosen before loading; tests pass IPhonePlayer to get the restore button and
        // WindowsPlayer to set the store up without receipt checks.
        Host.Platform = platform;
        Scenes.Register();
        // Worked numbers used later: buying char_arthix takes GE from 100 to 50, and buying
        // hat_pirate takes CO from 400 to 100.
        PlayFabBackend.SetCurrency("GE", 100);
        PlayFabBackend.SetCurrency("CO", 400);
        Host.RegisterScene("Store", () =>
        {
            canvas = Scenes.StoreScene();
            music = Make.Add<AudioSource>("Music");
            music.gameObject.tag = "LevelMusic";
            music.clip = Make.Clip("music");
            music.loop = true;
        });
        // Set before LoadScene so the login attempted when the scene starts already sees the
        // backend as reachable or not.
        PlayFabBackend.Unreachable = !login;
        Host.LoadScene("Store");
        // Started after loading so tests can see the store pause it and closing resume it.
        music.Play();
        Host.Seconds(1f);
    }

    /// <summary>
    /// Single throws unless exactly one Button in the scene has this name, so button names must be
    /// unique; a button that is not interactable fails the test instead of being silently invoked.
    /// </summary>
    static void Click(string name, float seconds = 0.5f)
    {
        Button button = Object.FindObjectsOfType<Button>().Single(b => b.name == name);
        Assert.True(button.IsInteractable());
        button.onClick.Invoke();
        // Half a second by default; the promo-code test passes 0 to observe the input while its
        // request is still pending.
        Host.Seconds(seconds);
    }

    /// <summary>
    /// Product cards are found by GameObject name, which equals the item id such as "hat_viking".
    /// </summary>
    static StoreProduct Card(string id) => Object.FindObjectsOfType<StoreProduct>().Single(p => p.name == id);
    /// <summary>
    /// The true argument includes inactive children, so hidden buttons and panels can be checked;
    /// First throws if the name is absent.
    /// </summary>
    GameObject Find(string name) => canvas.GetComponentsInChildren<Transform>(true).First(t => t.name == name).gameObject;
    /// <summary>
    /// Null while the popup window is hidden, which tells "no popup" apart from an empty one;
    /// otherwise title and description joined by a space, e.g. "Congratulations!" and "Purchase
    /// successful : char_arthix".
    /// </summary>
    static string PopupText => Popup.instance.popupWindow.activeSelf ? Popup.instance.title.text + " " + Popup.instance.desc.text : null;

    [Fact]
    public void StoreOpensATabWithItsScrollResetAndFrontShownAndPausesTheMusicUntilClosed()
    {
        Open();
        Click("OpenStore");
        Boutique store = Boutique.instance;
        Assert.True(store.charactersPanel.activeSelf);
        Assert.True(store.storePanelButtons[0].transform.Find("Front").gameObject.activeSelf);
        Assert.False(store.storePanelButtons[0].interactable);
        Assert.False(music.isPlaying);

        ScrollRect scroll = store.gemsPanel.GetComponent<ScrollRect>();
        // Scrolled to the far end so the next assertion proves that switching tabs resets the
        // scroll to 0.
        scroll.horizontalNormalizedPosition = 1f;
        Click("TabGems");
        Assert.Equal(0f, scroll.horizontalNormalizedPosition, 3);
        Assert.False(store.charactersPanel.activeSelf);
        Assert.True(store.gemsPanel.activeSelf);
        Assert.False(store.storePanelButtons[0].transform.Find("Front").gameObject.activeSelf);

        Click("CloseStore");
        Assert.False(store.gameObject.activeSelf);
        Assert.True(music.isPlaying);
        // After closing, every panel and every active-tab highlight must be off, not only the
        // visible one.
        Assert.All(store.storePanels.Concat(store.storePanelButtonsActive), g => Assert.False(g.activeSelf));

        // The not-enough-cogs popup's store button must open straight onto the cogs tab, hide the
        // popup and pause the music again.
        Popup.instance.notEnoughCogsPanel.SetActive(true);
        Click("NotEnoughCogsPanelStore");
        Assert.True(store.cogsPanel.activeSelf);
        Assert.False(Popup.instance.notEnoughCogsPanel.activeSelf);
        Assert.False(music.isPlaying);
    }

    [Fact]
    public void VirtualGoodsShowCatalogPricesAndBuyThroughTheBackend()
    {
        Open();
        Click("OpenStore");
        // char_maxim is the default character: free, already owned and selected.
        Assert.Equal("Free", Card("char_maxim").priceText.text);
        // The message lists the first two logged errors so a failure shows its cause.
        Assert.True(Host.Errors.Count == 0, string.Join("\n", Host.Errors.Take(2)));
        Assert.True(Card("char_maxim").soldObject.activeSelf);
        Assert.True(Card("char_maxim").selectedObject.activeSelf);
        Assert.Equal("500", Card("char_konx").priceText.text);
        Assert.True(Card("char_konx").buyButton.gameObject.activeSelf);

        // char_konx costs 500 cogs against the 400 seeded, so only the dedicated shortage panel
        // opens.
        Click("Buy_char_konx");
        Assert.True(Popup.instance.notEnoughCogsPanel.activeSelf);
        // Null here means the generic popup stayed hidden next to the shortage panel.
        Assert.Null(PopupText);

        Click("Buy_char_arthix");
        Assert.Equal("Congratulations! Purchase successful : char_arthix", PopupText);
        Assert.True(Card("char_arthix").soldObject.activeSelf);
        Assert.False(Card("char_arthix").buyButton.gameObject.activeSelf);
        Assert.True(Card("char_arthix").selectButton.gameObject.activeSelf);
        Assert.Equal(50, GameData.instance.gameSave.gems);
        // The backend session must now hold the character, with CharacterName being the type
        // without its "char_" prefix.
        Assert.Contains(PlayFabBackend.Session.Characters, c => c.CharacterType == "char_arthix" && c.CharacterName == "arthix");

        Click("TabHats");
        Assert.True(Card("hat_pirate").promoImg.activeSelf);
        Assert.Equal("-40%", Card("hat_pirate").promoTxt.text);
        Assert.False(Card("hat_viking").promoImg.activeSelf);
        Assert.False(Card("hat_crown").soldObject.activeSelf);
        // Buying a discounted item also hides its promo badge; CO goes 400 to 100.
        Click("Buy_hat_pirate");
        Assert.True(Card("hat_pirate").soldObject.activeSelf);
        Assert.False(Card("hat_pirate").promoImg.activeSelf);
        Assert.Equal(100, GameData.instance.gameSave.cogs);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void OfflineVirtualGoodsAreTakenFromTheLocalCurrencyQueue()
    {
        // No login, so virtual goods are paid from the locally queued gemsToAdd instead of the
        // backend.
        Open(login: false);
        GameData.instance.gameSave.gemsToAdd = 30;
        Click("OpenStore");
        Click("Buy_char_arthix");
        // char_arthix costs 50 gems, more than the 30 queued, so it is refused and the queue is
        // left untouched.
        Assert.True(Popup.instance.notEnoughGemsPanel.activeSelf);
        Assert.Equal(30, GameData.instance.gameSave.gemsToAdd);

        Click("TabHats");
        Click("Buy_hat_viking");
        // The viking hat takes 30 down to 10 queued gems, and its id is queued in prodsToAdd for
        // later granting.
        Assert.Equal(10, GameData.instance.gameSave.gemsToAdd);
        Assert.Equal(new[] { "hat_viking" }, GameData.instance.gameSave.prodsToAdd);
        Assert.True(Card("hat_viking").soldObject.activeSelf);
        Assert.Equal("Congratulations! Purchase successful : hat_viking", PopupText);

        // Once reachability reports Offline, buying is refused outright and the card switches to
        // its Offline_Buy state.
        InternetReachabilityVerifier.SetStatus(InternetReachabilityVerifier.Status.Offline);
        Click("Buy_hat_pirate");
        Assert.True(Popup.instance.noConnectionPanel.activeSelf);
        Assert.True(Card("hat_pirate").transform.Find("Offline_Buy").gameObject.activeSelf);
    }

    [Fact]
    public void RealMoneyPurchasesAreAnsweredUnpaidAndGrantNothing()
    {
        Open();
        Click("OpenStore");
        Click("TabGems");
        // Real-money price and title come from the test store's catalog, not the backend.
        Assert.Equal("$0.99", Card("gem_p2").priceText.text);
        Assert.Equal("25 Gems", Card("gem_p2").title.text);
        // Without ApproveNextPurchase the test store fails both purchases, each logged as
        // "Purchase failed: <id>" with no popup and nothing granted.
        Click("Buy_gem_p2");
        Click("CloseStore");
        Click("OpenPremium");
        Click("PopupBuyPremium");
        Assert.Contains("Purchase failed: gem_p2", log);
        Assert.Contains("Purchase failed: maxim_premium", log);
        Assert.Null(PopupText);
        Assert.Equal(100, GameData.instance.gameSave.gems);
        Assert.False(GameData.instance.isPremium);

        // A paid purchase on Android goes through the receipt validator, which refuses it.
        TestStore.ApproveNextPurchase();
        // The approval covers only the next purchase; the error popup text includes the localized
        // IAP_Error string.
        Click("PopupBuyPremium");
        Assert.Contains("Invalid receipt, not unlocking content", log);
        Assert.Equal("Oops! " + I2.Loc.ScriptLocalization.IAP_Error, PopupText);
        Assert.False(GameData.instance.isPremium);
        Assert.Empty(GameData.instance.gameSave.prodsToAdd);
    }

    [Fact]
    public void RealMoneyPricesShowOnceTheNetReturns()
    {
        // Offline before loading, so the real-money catalog cannot show prices yet.
        InternetReachabilityVerifier.SetStatus(InternetReachabilityVerifier.Status.Offline);
        Open();
        Click("OpenStore");
        Click("TabGems");
        Assert.Equal("...", Card("gem_p2").priceText.text);
        Assert.False(Card("gem_p2").buyButton.IsInteractable());
        // No time is advanced here: the price and button must update as soon as the status
        // changes.
        InternetReachabilityVerifier.SetStatus(InternetReachabilityVerifier.Status.NetVerified);
        Assert.Equal("$0.99", Card("gem_p2").priceText.text);
        Assert.True(Card("gem_p2").buyButton.IsInteractable());
    }

    [Fact]
    public void RestoreIsOfferedOnIPhoneAndFindsNothing()
    {
        // No login is needed; restoring goes through the store only and grants nothing.
        Open(false, RuntimePlatform.IPhonePlayer);
        Click("OpenPremium");
        Click("PopupRestorePurchases");
        Assert.Contains("Transactions restored.", log);
        Assert.False(GameData.instance.isPremium);
    }

    [Theory]
    [InlineData(true)]
    [InlineData(false)]
    public void APaidPurchaseWhereNoReceiptIsCheckedIsUnlockedOnlineOrOffline(bool online)
    {
        // Where no store receipt is checked (the store was set up off Google Play and Apple); the device id for the login is Android's.
        InternetReachabilityVerifier.SetStatus(InternetReachabilityVerifier.Status.Offline);
        Open(false, RuntimePlatform.WindowsPlayer);
        Host.Platform = RuntimePlatform.Android;
        // Offline the login at the net's return fails, and the purchase comes before it is tried again.
        PlayFabBackend.Unreachable = !online;
        InternetReachabilityVerifier.SetStatus(InternetReachabilityVerifier.Status.NetVerified);
        Click("OpenStore");
        // Made reachable again so the retried login after the purchase can succeed.
        PlayFabBackend.Unreachable = false;
        Click("TabGems");
        TestStore.ApproveNextPurchase();
        Click("Buy_gem_p2");
        // Online the popup names the granted item by display title; offline only its id is known.
        Assert.Equal("Congratulations! Purchase successful : " + (online ? "25 Gems" : "gem_p2"), PopupText);
        // Online the CloudScript grants it on the server; offline it is queued, then sent once logged in again.
        Host.Seconds(2f);
        Assert.Equal(0, GameData.instance.gameSave.gemsToAdd);
        Assert.True(PlayFabClientAPI.IsClientLoggedIn());
        // Offline the 25 queued gems are added to the 100 seeded, giving 125, and gemsToAdd is
        // emptied; online the save keeps 100.
        Assert.Equal(online ? 100 : 125, GameData.instance.gameSave.gems);
    }

    [Fact]
    public void PremiumPanelShowsOwnedStateAndClosingASuggestedPanelResumesThePendingAction()
    {
        Open();
        Click("OpenPremium");
        Assert.True(Find("PopupBuyPremium").activeSelf);
        Assert.False(Find("PopupRestorePurchases").activeSelf);
        Assert.False(Find("PopupPremiumOwned").activeSelf);
        Assert.Equal("$0.99", Find("PopupPremiumPrice").GetComponent<Text>().text);

        Click("ClosePremium");
        PremiumPanel panel = Find("PopupPremiumPanel").GetComponent<PremiumPanel>();
        Assert.False(panel.gameObject.activeSelf);
        // Closing the panel from the store resumes nothing, so no launch screen starts.
        Assert.False(LoadingAsync.LaunchScreen);

        GuiManager gui = null;
        // A GuiManager with a pending "GoodToMap" action, wired to the same panel, is driven only
        // through SendMessage.
        Host.Build(() =>
        {
            gui = Make.Add<GuiManager>("GuiManager");
            gui.enabled = false;
            gui.casqueUI = Make.Go("Casque");
            gui.premiumPanel = panel.gameObject;
            gui.actionAfterAd = "GoodToMap";
        });
        GameData.instance.gameSave.GamePremium = true;
        gui.SendMessage("ShowPremium");
        Host.Frame();
        Assert.True(Find("PopupPremiumOwned").activeSelf);
        Assert.False(Find("PopupBuyPremium").activeSelf);
        Click("ClosePremium");
        Assert.False(panel.gameObject.activeSelf);
        Assert.False(panel.suggested);
        // Closing the suggested panel resumes the pending action, which starts the launch screen
        // towards "Maximonde".
        Assert.True(LoadingAsync.LaunchScreen);
        Assert.Equal("Maximonde", LoadingAsync.sceneString);
    }

    [Fact]
    public void ChosenCharacterAndHatAreSavedAndShown()
    {
        Open();
        WorldMapCharacterManager map = null;
        Host.Build(() =>
        {
            // The map character manager must react to store selections too; its camera is kept
            // disabled.
            Make.Add<WorldMapCam>("WorldMapCam").enabled = false;
            map = Make.Add<WorldMapCharacterManager>("WorldMapCharacters");
        });
        Click("OpenStore");
        Host.Seconds(0.5f);
        FactoryStudio studio = Object.FindObjectOfType<FactoryStudio>();
        // Exactly one model in a set is active; Single fails on zero or several.
        GameObject Shown(IEnumerable<GameObject> models) => models.Single(m => m.activeSelf);
        Assert.Equal("char_maxim_map(Clone)", Shown(studio.characters.Values).name);
        Assert.Equal("char_maxim", map.currentPlayer);

        Click("Buy_char_arthix");
        Click("Select_char_arthix");
        Assert.Equal("char_arthix", GameData.instance.gameSave.currentCharacter);
        Assert.True(Card("char_arthix").selectedObject.activeSelf);
        Assert.False(Card("char_maxim").selectedObject.activeSelf);
        Assert.True(Card("char_maxim").selectButton.gameObject.activeSelf);
        Assert.Equal("char_arthix_map(Clone)", Shown(studio.characters.Values).name);
        Assert.Same(map.players["char_arthix"], Shown(map.players.Values));

        Click("TabHats");
        Click("Buy_hat_viking");
        Click("Select_hat_viking");
        Assert.Equal("hat_viking", GameData.instance.gameSave.currentHat);
        // The selections must be written to GameSave.dat, checked as raw JSON fields.
        string save = System.IO.File.ReadAllText(Application.persistentDataPath + "/GameSave.dat");
        Assert.Contains("\"currentCharacter\":\"char_arthix\"", save);
        Assert.Contains("\"currentHat\":\"hat_viking\"", save);
        // The hat must appear on both the store studio model and the map model of the chosen
        // character.
        PlayerHat[] wearers = { studio.characters["char_arthix"].GetComponent<PlayerHat>(), map.players["char_arthix"].GetComponent<PlayerHat>() };
        Assert.All(wearers, w => Assert.Equal("hat_viking(Clone)", w.hatContainer.GetChild(0).name));
        Assert.All(wearers, w => Assert.False(w.defaultHatContainer.gameObject.activeSelf));
        Assert.True(Find("Unselect_hat_viking").activeSelf);

        Click("Unselect_hat_viking");
        // Unselecting stores an empty hat id, removes the hat instances and shows the default hat
        // again.
        Assert.Equal("", GameData.instance.gameSave.currentHat);
        Assert.All(wearers, w => Assert.Equal(0, w.hatContainer.childCount));
        Assert.All(wearers, w => Assert.True(w.defaultHatContainer.gameObject.activeSelf));
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void PromoCodesAreRedeemedOnceAndUnknownOnesRefused()
    {
        Open();
        Click("OpenPromoCode");
        InputField input = Object.FindObjectOfType<PromoCodes>().inputText;
        string Submit(string code)
        {
            input.text = code;
            // Zero seconds so the input can be seen locked while the request is pending, then
            // unlocked half a second later.
            Click("SubmitPromoCode", 0f);
            Assert.False(input.interactable);
            Host.Seconds(0.5f);
            Assert.True(input.interactable);
            return PopupText;
        }
        Assert.Equal("Oops! This promo code does not exist.", Submit("NOPE"));
        Assert.Equal("Congratulations! You received: 10 gems, Viking helmet", Submit("TREASURE"));
        // A code is redeemable once; the second submission is refused.
        Assert.Equal("Oops! This promo code has already been used.", Submit("TREASURE"));
        Assert.Contains(PlayFabBackend.Session.Items, i => i.ItemId == "hat_viking");
        Click("OpenStore");
        Click("TabHats");
        // The hat granted by the code counts as owned in the store, so it has no buy button.
        Assert.False(Card("hat_viking").buyButton.gameObject.activeSelf);
    }
}
