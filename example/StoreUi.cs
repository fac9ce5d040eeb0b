// The store in a scene: the Boutique window with its tabs and product cards, the premium panels, the promo-code
// panel and StoreManager with its characters and hats; the persistent Purchaser. Art is blank placeholders.
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
    /// <summary>
    /// Holds the store art built by StoreArt. It is passed by ref to Make.Prefab with the code that
    /// builds it.
    /// </summary>
    static GameObject storeArt;
    /// <summary>
    /// Names come from the prefix plus the name. A character's display name drops the first five
    /// characters, so "char_konx" shows as "konx". Each character's index here becomes its
    /// characterNumber.
    /// </summary>
    static readonly string[] characterNames = { "char_maxim", "char_konx", "char_arthix" }, hatNames = { "hat_crown", "hat_pirate", "hat_viking" };

    /// <summary>A scene holding only the store (for tests): the GameData hub if none yet, the UI root and the store.</summary>
    public static Transform StoreScene()
    {
        // The GameData hub is instantiated only when no instance exists yet, so loading this scene
        // after another one does not make a second one.
        if (GameData.instance == null) Object.Instantiate(Prefabs.GameData());
        Transform canvas = Canvas();
        AddStore(canvas);
        return canvas;
    }

    static partial void AddStore(Transform canvas)
    {
        // The StoreManager with its characters and hats is created before any product card is
        // made.
        Store();

        // The store is created hidden (false). Its tabs are made in this order, which gives them
        // indices 0 to 4 in the Boutique's three parallel lists.
        Boutique store = Make.Add<Boutique>("Boutique", canvas, false);
        store.charactersPanel = Tab(store, "Characters");
        store.hatsPanel = Tab(store, "Hats");
        store.gemsPanel = Tab(store, "Gems");
        store.cogsPanel = Tab(store, "Cogs");
        store.premiumPanel = Tab(store, "Premium");
        FactoryStudio studio = Make.Add<FactoryStudio>("FactoryStudio", store.charactersPanel.transform);
        studio.container = Make.Go("StudioContainer", studio.transform).transform;
        foreach (var g in Backend.Goods)
        {
            // A good goes to the Hats tab and Category.Hats when its id starts with "hat", and
            // otherwise to Characters as Category.Basic. Its currency is Gems only for "GE".
            // Example: "hat_pirate" sold in "GE" becomes a Gems card on the hats shelf.
            bool hat = g.Id.StartsWith("hat");
            StoreProduct card = Card(Content(hat ? store.hatsPanel : store.charactersPanel), g.Id, hat ? Category.Hats : Category.Basic, g.Currency == "GE" ? Currency.Gems : Currency.Cogs);
            card.price = g.Price;
            // Only char_maxim is marked as owned by default, and only hat_crown as a premium item.
            card.defaultBought = g.Id == "char_maxim";
            card.premiumBought = g.Id == "hat_crown";
        }
        Transform shelf = Content(store.gemsPanel);
        // Seven gem packs, gem_p1 to gem_p7, and five cog packs, cog_p1 to cog_p5, are all sold
        // for real money. Their amounts come from Backend.PackAmount.
        for (int i = 1; i <= 7; i++) Card(shelf, "gem_p" + i, Category.Gems, Currency.RealMoney);
        shelf = Content(store.cogsPanel);
        for (int i = 1; i <= 5; i++) Card(shelf, "cog_p" + i, Category.Cogs, Currency.RealMoney);
        Premium("Store", Content(store.premiumPanel), false);
        // The close button calls CloseStore and also hides the store object itself.
        Make.Button("CloseStore", store.transform, store, "CloseStore").onClick.AddPersistent(store.gameObject, "SetActive", false);
        // The open button passes the Characters panel to OpenPanel, so the store opens on that
        // tab.
        Make.Button("OpenStore", canvas, store, "OpenPanel", store.charactersPanel);

        // There are two premium panels: one shown inside the Premium tab, and a hidden popup on
        // the canvas that has its own audio and a close button.
        PremiumPanel premium = Premium("Popup", canvas, true);
        premium.gameObject.AddComponent<AudioSource>();
        Make.Button("OpenPremium", canvas, premium.gameObject, "SetActive", true).gameObject.AddComponent<PremiumButton>();

        PromoCodes promo = Make.Add<PromoCodes>("PromoCodePanel", canvas, false);
        promo.inputText = Make.Add<InputField>("PromoCodeInput", promo.transform);
        promo.submitBtn = Make.Button("SubmitPromoCode", promo.transform, promo, "SubmitPromoCode");
        Make.Button("ClosePromoCode", promo.transform, promo.gameObject, "SetActive", false);
        Make.Button("OpenPromoCode", canvas, promo.gameObject, "SetActive", true);

        // The search includes inactive children, because the Popup and its panels must already be
        // under the canvas and may be hidden.
        Popup popup = canvas.GetComponentInChildren<Popup>(true);
        StoreLink(popup.notEnoughCogsPanel, popup, "OpenStoreCogsPanel");
        StoreLink(popup.notEnoughGemsPanel, popup, "OpenStoreGemsPanel");
        Make.Button("CloseNoConnection", popup.noConnectionPanel.transform, popup.noConnectionPanel, "SetActive", false);
    }

    /// <summary>The scene's StoreManager with the characters and hats.</summary>
    static void Store()
    {
        GameObject art = StoreArt();
        StoreManager manager = Make.Add<StoreManager>("StoreManager");
        for (int i = 0; i < characterNames.Length; i++)
        {
            // Each character's prefab is looked up by name under the store art, so these names
            // must match the ones StoreArt builds.
            GameObject prefab = art.transform.Find(characterNames[i]).gameObject;
            manager.characters.Add(new Character { charName = characterNames[i], displayName = characterNames[i].Substring(5), characterNumber = i, prefab = prefab,
                icon = Make.Sprite(characterNames[i]), worldmapPrefab = prefab.GetComponent<PlayerInfo>().worldMapPrefab });
        }
        foreach (string hat in hatNames) manager.hats.Add(new Hat { hatName = hat, hatPrefab = art.transform.Find(hat).gameObject });
    }

    /// <summary>The characters' and hats' placeholder prefabs. A character's prefab is its level player with its powers: Maxim's gun
    /// and double jump, Konx's sword and glide (Mecaptain), Arthix's dash (Janox) and lightning; its map model wears the current hat.</summary>
    static GameObject StoreArt()
    {
        return Make.Prefab(ref storeArt, () =>
        {
            GameObject art = Make.Go("StoreArt");
            foreach (string name in characterNames)
            {
                PlayerManager player = Player(name, art.transform);
                PlayerInfo info = player.gameObject.AddComponent<PlayerInfo>();
                info.headIcon = Make.Sprite(name);
                info.powerIcon = Make.Sprite(name + "_power");
                // Only Maxim gets power loading, and only Arthix, the last branch, gets a second
                // power and its icon.
                info.hasPowerLoading = name == "char_maxim";
                if (name == "char_maxim")
                {
                    LevelProps.MaximGun(player);
                    LevelProps.MultiJumps(player, 2);
                }
                else if (name == "char_konx") LevelProps.Mecaptain(player);
                else
                {
                    LevelProps.Janox(player);
                    LevelProps.Lightning(player);
                    info.hasPower2 = true;
                    info.powerIcon2 = Make.Sprite(name + "_power2");
                }
                // The map model is created hidden. It has separate containers for the current hat
                // and for the default hat, and an Animator on its Model child.
                PlayerHat hat = Make.Add<PlayerHat>(name + "_map", art.transform, false);
                hat.hatContainer = Make.Go("HatContainer", hat.transform).transform;
                hat.defaultHatContainer = Make.Go("DefaultHat", hat.transform).transform;
                Make.Add<Animator>("Model", hat.transform);
                info.worldMapPrefab = hat.gameObject;
            }
            // Hats are sprite objects named after hatNames, which Store finds by name.
            foreach (string name in hatNames) Make.Add<SpriteRenderer>(name, art.transform).sprite = Make.Sprite(name);
            return art;
        });
    }

    /// <summary>A store panel with a horizontal scroll view, and its tab button with the "Front" shown while it is open.</summary>
    static GameObject Tab(Boutique store, string name)
    {
        var panel = new GameObject(name + "Panel", typeof(RectTransform));
        panel.transform.SetParent(store.transform, false);
        ((RectTransform)panel.transform).sizeDelta = new Vector2(800f, 400f);
        panel.SetActive(false);
        var content = new GameObject("Content", typeof(RectTransform));
        content.transform.SetParent(panel.transform, false);
        panel.AddComponent<ScrollRect>().content = (RectTransform)content.transform;
        // The tab button, the panel and the tab's hidden "Front" marker are added to three lists
        // at the same index. Boutique relates them by that position, so these three Adds must stay
        // together.
        Button tab = Make.Button("Tab" + name, store.transform, store, "OpenPanel", panel);
        store.storePanels.Add(panel);
        store.storePanelButtons.Add(tab);
        store.storePanelButtonsActive.Add(Make.Go("Front", tab.transform, false));
        return panel;
    }

    static Transform Content(GameObject panel)
    {
        return panel.GetComponent<ScrollRect>().content;
    }

    /// <summary>A product card named after its product id; the content grows by one card width.</summary>
    static StoreProduct Card(Transform shelf, string id, Category category, Currency currency)
    {
        ((RectTransform)shelf).sizeDelta += new Vector2(200f, 0f);
        StoreProduct p = Make.Add<StoreProduct>(id, shelf);
        p.category = category;
        p.currency = currency;
        p.title = Make.Text("Title", p.transform, id);
        p.priceText = Make.Text("Price", p.transform);
        p.icon = Make.Add<Image>("Icon", p.transform);
        p.icon.sprite = Make.Sprite(id);
        p.background = Make.Add<Image>("Background", p.transform);
        p.defaultColor = Color.white;
        p.SelectedColor = new Color(1f, 0.9f, 0.3f, 1f);
        // The card always gets a hidden Offline_Buy object.
        Make.Go("Offline_Buy", p.transform, false);
        // Real-money cards get quantity and amount from the pack size and a Buy button wired to
        // PurchaseIAP. They return before the sold, selected, select and promo parts, which only
        // in-game currency cards get.
        if (currency == Currency.RealMoney)
        {
            p.quantity = p.amount = Backend.PackAmount(id);
            p.buyButton = Make.Button("Buy_" + id, p.transform, p, "PurchaseIAP");
            return p;
        }
        // These buttons are created with no target or method.
        p.buyButton = Make.Button("Buy_" + id, p.transform, null, null);
        p.soldObject = Make.Go("Sold", p.transform, false);
        p.selectedObject = Make.Go("Selected", p.transform, false);
        p.selectButton = Make.Button("Select_" + id, p.transform, null, null);
        // Only hat cards get an unselect button.
        if (category == Category.Hats) p.unselectButton = Make.Button("Unselect_" + id, p.transform, null, null);
        p.promoImg = Make.Go("Promo", p.transform, false);
        p.promoTxt = Make.Text("PromoText", p.promoImg.transform);
        return p;
    }

    static PremiumPanel Premium(string prefix, Transform parent, bool popup)
    {
        // The prefix keeps the two panels' object names apart. The panel starts shown in the store
        // tab (popup false) and hidden as a popup.
        PremiumPanel p = Make.Add<PremiumPanel>(prefix + "PremiumPanel", parent, !popup);
        p.isPopup = popup;
        p.Panel = Make.Go(prefix + "PremiumWindow", p.transform).transform;
        p.bg = Make.Add<Image>(prefix + "PremiumBackground", p.transform);
        // The background is black at 60% opacity.
        p.bg.color = new Color(0f, 0f, 0f, 0.6f);
        p.priceText = Make.Text(prefix + "PremiumPrice", p.Panel);
        p.premiumBuyButton = Make.Button(prefix + "BuyPremium", p.Panel, p, "BuyPremium").gameObject;
        p.premiumRestoreButton = Make.Button(prefix + "RestorePurchases", p.Panel, p, "RestorePurchases").gameObject;
        p.premiumOwnedText = Make.Text(prefix + "PremiumOwned", p.Panel, "Premium").gameObject;
        if (popup) Make.Button("ClosePremium", p.Panel, p, "ClosePanel");
        return p;
    }

    /// <summary>A not-enough-money panel's button to the store's tab; it also hides the panel.</summary>
    static void StoreLink(GameObject panel, Popup popup, string method)
    {
        // The button is named after its panel, for example the panel's name followed by "Store".
        // One click calls the Popup method that opens the store tab and also hides the panel.
        Make.Button(panel.name + "Store", panel.transform, popup, method).onClick.AddPersistent(panel, "SetActive", false);
    }
}

public static partial class Prefabs
{
    static partial void SetUpStore(GameObject gameData)
    {
        // Purchaser is added to the GameData hub, so it lives on the same object as GameData.
        gameData.AddComponent<Purchaser>();
    }
}
