/*
 * Runs in-app purchasing as one persistent object. Awake keeps a single instance across scenes and
 * starts store initialization, and OnInitialized stores the controller. The Buy methods then start
 * a purchase, which the store answers through ProcessPurchase or OnPurchaseFailed. A shared
 * in-progress flag blocks a second purchase until one of those callbacks clears it. On Google Play
 * and Apple platforms, a successful purchase is first checked against its receipt. It is then
 * granted through a PlayFab cloud script when the client is logged in, or otherwise written into
 * the local save as gems, cogs or premium, with a localized popup reporting the result.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.Purchasing.Security;
using UnityEngine.Analytics;
using UnityEngine.SceneManagement;
using PlayFab;
using PlayFab.ClientModels;
using PlayFab.Json;

/// <summary>
/// Allows only one component per object; the singleton logic in Awake additionally destroys
/// duplicate objects that appear in later scenes.
/// </summary>
[DisallowMultipleComponent]
public class Purchaser : MonoBehaviour, IStoreListener
{
    /// <summary>
    /// Set by BuyConsumable, or, when still null at unlock time, taken from a scene object named
    /// after the product id; its quantity, title and icon decide what is granted and shown.
    /// </summary>
    [HideInInspector]
    public StoreProduct storeProduct;
    public static Purchaser instance;
    public static System.Action OnUpdated;
    public static System.Action OnBuyFinished;
    /// <summary>
    /// Static, so it outlives any single Purchaser; IsInitialized tests only this field, so once
    /// any instance has initialized, later calls to InitializePurchasing return at once.
    /// </summary>
    public static IStoreController m_Controller;
    private IAppleExtensions m_AppleExtensions;
    private IMoolahExtension m_MoolahExtensions;
    private ISamsungAppsExtensions m_SamsungExtensions;
    private IMicrosoftExtensions m_MicrosoftExtensions;
    private bool m_IsGooglePlayStoreSelected;
    private bool m_IsSamsungAppsStoreSelected;
    private bool m_IsCloudMoolahStoreSelected;
    private string m_LastTransationID;
    private string m_LastReceipt;
    private string m_CloudMoolahUserName;
    private bool m_IsLoggedIn;
    /// <summary>
    /// True from the moment BuyProductID starts a purchase until ProcessPurchase, OnPurchaseFailed
    /// or a failed product lookup clears it; while true, every buy request is dropped without a
    /// message.
    /// </summary>
    private bool m_PurchaseInProgress;
    private CrossPlatformValidator validator;
    /// <summary>
    /// Counts initialization failures for the retry limit in OnInitializeFailed.
    /// </summary>
    private int initFailWatchdog;
    private int m_SelectedItemIndex = -1; // -1 == no product
    /// <summary>
    /// The store-selection flags are set only inside InitializePurchasing, so for those Android
    /// stores this reads false until initialization has run.
    /// </summary>
    public bool canRestore
    {
        get
        {
            // If we are running on an Apple device ... 
            return Application.platform == RuntimePlatform.IPhonePlayer ||
                Application.platform == RuntimePlatform.OSXPlayer ||
                Application.platform == RuntimePlatform.tvOS ||
                // ... or are targeting Windows 8.1 or Windows 10 Store using a newer version of Unity 5 and above ...
                Application.platform == RuntimePlatform.WSAPlayerARM ||
                Application.platform == RuntimePlatform.WSAPlayerX86 ||
                Application.platform == RuntimePlatform.WSAPlayerX64 ||
                // ... restore purchases is available on Samsung Galaxy Apps or CloudMoolah ...
                m_IsSamsungAppsStoreSelected || m_IsCloudMoolahStoreSelected;
        }
    }
    private void OnDestroy()
    {
        if (instance == this)
        {
            instance = null;
        }
        SceneManager.sceneLoaded -= OnLevelFinishedLoading;
    }
    /// <summary>
    /// Reclaims the static instance after a scene load if it was cleared, so callers reading
    /// Purchaser.instance keep finding this persistent object.
    /// </summary>
    private void OnLevelFinishedLoading(Scene scene, LoadSceneMode mode)
    {
        if (instance == null)
        {
            instance = this;
        }
    }

	void Awake()
	{
        if (instance == null)
        {
            // If this is the first instance of DDOL, let it be and tell Unity Do not Destroy it between scene changes ...
            instance = this;
        }
        else if (instance != this)
        {
            // If this instance is different from the first one (which has been set to instance) then destroy it ...
            Destroy(this.gameObject);
            // The duplicate returns before subscribing to sceneLoaded or initializing, so only the
            // surviving object registers callbacks and starts the store.
            return;
        }
        DontDestroyOnLoad(this.gameObject);
		
        SceneManager.sceneLoaded += OnLevelFinishedLoading;
		InitializePurchasing();
	}
	
    public void InitializePurchasing()
    {
        // If we have already connected to Purchasing ...
        if (IsInitialized())
        {
            return;
        }

        // Create a builder, first passing in a suitable Purchasing module
        var module = StandardPurchasingModule.Instance();

		// In the editor's fake store this shows the standard purchase dialogs, so a tester can
		// accept or cancel each purchase.
		module.useFakeStoreUIMode = FakeStoreUIMode.StandardUser;

        ConfigurationBuilder builder = ConfigurationBuilder.Instance(module);
        
        builder.Configure<IGooglePlayConfiguration>().SetPublicKey("YOUR_GOOGLE_PLAY_PUBLIC_KEY");

        //The type of Android store to be used by UnityIAP. UnityIAP will differentiate between Google and Amazon but not between Amazon and SamsungApps.
        //If you wish to control which specific Android store to be used, this is the way to do so. For example, if you wish to use SamsungApps you need to specify this by setting the value to Samsung Galaxy Apps.
        if (Application.platform == RuntimePlatform.Android && module.androidStore == AndroidStore.GooglePlay)
        {
            // Recorded because ProcessPurchase validates receipts on Android only when this flag
            // is set.
            m_IsGooglePlayStoreSelected = true;
        }


        // CloudMoolah Configuration setings
        // All games must set the configuration. the configuration need to apply on the CloudMoolah Portal.
        // CloudMoolah APP Key - Obtain this value from the CloudMoolah Operation Portal.
        builder.Configure<IMoolahConfiguration>().appKey = "YOUR_CLOUDMOOLAH_APP_KEY";
        // CloudMoolah Hash Key - Obtain this value from the CloudMoolah Operation Portal. It used to check the callback signature send by CloudMoolah and game server.
        builder.Configure<IMoolahConfiguration>().hashKey = "YOUR_CLOUDMOOLAH_HASH_KEY";
        builder.Configure<IMoolahConfiguration>().SetMode(CloudMoolahMode.Production);
        //This records whether we are using Cloud Moolah Store. This could be useful, for example, if we want to give the user the option to log out.
        if (Application.platform == RuntimePlatform.Android && module.androidStore == AndroidStore.CloudMoolah)
        {
            m_IsCloudMoolahStoreSelected = true;
        }
         

        // Define our products.
        // In this case the ID that is usd is the same on all platforms
        // In the case of consumable products, each time you make a purchase they are granted, so each purchase
        // adds another unit of that item
        builder.AddProduct("gem_p1", ProductType.Consumable);
        builder.AddProduct("gem_p2", ProductType.Consumable);
        builder.AddProduct("gem_p3", ProductType.Consumable);
        builder.AddProduct("gem_p4", ProductType.Consumable);
        builder.AddProduct("gem_p5", ProductType.Consumable);
        builder.AddProduct("gem_p6", ProductType.Consumable);
        builder.AddProduct("gem_p7", ProductType.Consumable);
        
		// How many gems or cogs one purchase grants is not part of these definitions; the offline
		// grant takes it from storeProduct.quantity.
		builder.AddProduct("cog_p1", ProductType.Consumable);
        builder.AddProduct("cog_p2", ProductType.Consumable);
        builder.AddProduct("cog_p3", ProductType.Consumable);
        builder.AddProduct("cog_p4", ProductType.Consumable);
        builder.AddProduct("cog_p5", ProductType.Consumable);

        // In this case, there are different product identifiers depending on the Store
        // We add the products to the builder, using IDs to store specific identifiers.
        builder.AddProduct("maxim_premium", ProductType.NonConsumable, new IDs
        {
            {"maxim_premium_new", AppleAppStore.Name}
        });
		
		// These non-consumables use one identifier on every store; the unlock code treats all of
		// them as premium because each id contains premium.
		builder.AddProduct("maxim_premium_all_levels", ProductType.NonConsumable);
        builder.AddProduct("maxim_premium_konx_arthix", ProductType.NonConsumable);
        builder.AddProduct("maxim_premium_solvex_timox", ProductType.NonConsumable);
        builder.AddProduct("maxim_premium_xilo_mixam", ProductType.NonConsumable);


        // Samsung Galaxy Apps configruation
        //Set store to production mode.
        builder.Configure<ISamsungAppsConfiguration>().SetMode(SamsungAppsMode.Production);
        if (Application.platform == RuntimePlatform.Android && module.androidStore == AndroidStore.SamsungApps)
        {
            m_IsSamsungAppsStoreSelected = true;
        }
        //Configure the Samsung Galaxy Apps Tizen specific Group ID, this is required to talk to the store.
        builder.Configure<ITizenStoreConfiguration>().SetGroupId("YOUR_TIZEN_GROUP_ID");

        // Rebuilt on every initialization attempt and used by ProcessPurchase; the application
        // identifier passed here must match the one inside each receipt, or validation throws.
        validator = new CrossPlatformValidator(GooglePlayTangle.Data(), AppleTangle.Data(), UnityEngine.Application.identifier);

        // Kick off the remainder of the set-up with an asynchrounous call, passing the configuration 
        // and this class's instance. Expect a response either in OnInitialized or OnInitializeFailed.
        UnityPurchasing.Initialize(this, builder);
    }

    private bool IsInitialized()
    {
        // Only say we are initialized if the store controller is set.
        return m_Controller != null;
    }
	
    /// <summary>
    /// Called by the purchasing system after a successful Initialize; from this point IsInitialized
    /// is true and purchases can be started.
    /// </summary>
    public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
    {
        // Overall Purchasing system, configured with products for this application.
        m_Controller = controller;
        // Store specific subsystem, for accessing device-specific store features.
        m_AppleExtensions = extensions.GetExtension<IAppleExtensions>();
        m_SamsungExtensions = extensions.GetExtension<ISamsungAppsExtensions>();
        m_MoolahExtensions = extensions.GetExtension<IMoolahExtension>();

        m_MicrosoftExtensions = extensions.GetExtension<IMicrosoftExtensions>();

        // Register Purchase Deferral
        m_AppleExtensions.RegisterPurchaseDeferredListener(OnDeferred);

        // Marks the first product as selected whenever the catalogue is non-empty; otherwise the
        // index stays -1.
        if (m_Controller.products.all.Length > 0)
        {
            m_SelectedItemIndex = 0;
        }

        LogProductDefinitions();
    }
	
    public void OnInitializeFailed(InitializationFailureReason error)
    {

        // The post-increment compares the old count, so failures 1 through 100 each retry
        // initialization and the 101st and later only log; the reason switch below still runs for
        // every failure.
        if (initFailWatchdog++ < 100)
        {
            InitializePurchasing();
        }
        else
        {
            Debug.Log("Tried " + 100 + " times to initialize IAP store without success.");
        }
        // Purchasing initialization has failed. Inspect the InitializationFailureReason for more information.
        switch (error)
        {
            case InitializationFailureReason.AppNotKnown:
                Debug.LogError("Is your App correctly uploaded on the relevant publisher console?");
                break;
            case InitializationFailureReason.PurchasingUnavailable:
                // Ask the user if billing is disabled in device settings.
                Debug.Log("Billing disabled!");
                break;
            case InitializationFailureReason.NoProductsAvailable:
                // Developer configuration error; check product metadata.
                Debug.Log("No products available for purchase!");
                break;
        }
    }
    void OnTransactionsRestored(bool success)
    {
        Debug.Log("Transactions restored.");
    }

    /// <summary>
    /// Registered with the Apple extension in OnInitialized; a deferred purchase is only logged
    /// here and leaves the in-progress flag set until the store reports a final result.
    /// </summary>
    void OnDeferred(Product item)
    {
        Debug.Log("Purchase deferred: " + item.definition.id);
    }

    /// <summary>
    /// Login callback for the store behind m_IsCloudMoolahStoreSelected; the flag it sets gates the
    /// restore path for that store in RestorePurchases.
    /// </summary>
    public void LoginResult(LoginResultState state, string errorMsg)
    {
        if (state == LoginResultState.LoginSucceed)
        {
            m_IsLoggedIn = true;
        }
        else
        {
            m_IsLoggedIn = false;
        }
        Debug.Log("LoginResult: state: " + state.ToString() + " errorMsg: " + errorMsg);
    }

    public void RegisterSucceeded(string cmUserName)
    {
        Debug.Log("RegisterSucceeded: cmUserName = " + cmUserName);
        m_CloudMoolahUserName = cmUserName;
    }

    public void RegisterFailed(FastRegisterError error, string errorMessage)
    {
        Debug.Log("RegisterFailed: error = " + error.ToString() + ", errorMessage = " + errorMessage);
    }

    void LogProductDefinitions()
    {
        // Uses the product roster exposed as a public property in IStoreController
        var products = m_Controller.products.all;
        foreach (var product in products)
        {
        }
    }

    // this function buys a product by a certain label
    public void BuyConsumable(string identifier, StoreProduct p)
    {
        // Remembered before buying so that the grant quantity and the success popup can use it
        // when the purchase completes asynchronously.
        storeProduct = p;
        BuyProductID(identifier);
    }

    /// <summary>
    /// Non-consumables and subscriptions leave storeProduct as it was; UnlockContent looks it up by
    /// product id only when it is null.
    /// </summary>
    public void BuyNonConsumable(string identifier)
    {
        BuyProductID(identifier);
    }

    public void BuySubscription(string identifier)
    {
        BuyProductID(identifier);
    }

    void BuyProductID(string productId)
    {
        // If Purchasing has been initialized ...
        if (m_PurchaseInProgress == true || m_Controller == null || m_Controller.products == null)
        {
            return;
        }

        // Any product with this id that still carries a receipt is confirmed first, closing its
        // pending transaction before a new one is requested; only the first match is confirmed.
        for (int i = 0; i < m_Controller.products.all.Length; i++)
        {
            if (m_Controller.products.all[i].definition.id == productId && m_Controller.products.all[i].hasReceipt)
            {
                m_Controller.ConfirmPendingPurchase(m_Controller.products.all[i]);
                break;
            }
        }

        // Set before the lookup, so the failure branch below must clear it again.
        m_PurchaseInProgress = true;

        // WithID returns null when the id is not among the defined products, which falls into the
        // failure branch.
        Product product = m_Controller.products.WithID(productId);

        // If the look up found a product for this device's store and that product is ready to be sold ... 
        if (product != null && product.availableToPurchase)
        {
            Debug.Log(string.Format("Purchasing product asychronously: '{0}'", product.definition.id));
            // ... buy the product. Expect a response either through ProcessPurchase or OnPurchaseFailed asynchronously.
            m_Controller.InitiatePurchase(product);
        }
        // Otherwise ...
        else
        {
            // ... report the product look-up failure situation  
            Debug.Log("BuyProductID: FAIL. Not purchasing product, either is not found or is not available for purchase");
            m_PurchaseInProgress = false;
        }
    }

    // Used when restoring purchases
    public void RestorePurchases()
    {
        // Checks stores in priority order: m_IsCloudMoolahStoreSelected (which also needs a
        // successful login), then m_IsSamsungAppsStoreSelected, then the Windows store players,
        // and otherwise the Apple extension, which every remaining platform reaches.
        if (m_IsCloudMoolahStoreSelected)
        {
            if (!m_IsLoggedIn)
            {
                Debug.LogError("CloudMoolah purchase restoration aborted. Login incomplete.");
            }
            else
            {
                m_MoolahExtensions.RestoreTransactionID((restoreTransactionIDState) =>
                {
                    Debug.Log("restoreTransactionIDState = " + restoreTransactionIDState.ToString());

                    bool success = restoreTransactionIDState != RestoreTransactionIDState.RestoreFailed && restoreTransactionIDState != RestoreTransactionIDState.NotKnown;
                    OnTransactionsRestored(success);
                });
            }
        }
        else if (m_IsSamsungAppsStoreSelected)
        {
            m_SamsungExtensions.RestoreTransactions(OnTransactionsRestored);
        }
        else if (Application.platform == RuntimePlatform.WSAPlayerARM ||
            Application.platform == RuntimePlatform.WSAPlayerX86 ||
            Application.platform == RuntimePlatform.WSAPlayerX64)
        {
            m_MicrosoftExtensions.RestoreTransactions();
        }
        else
        {
            m_AppleExtensions.RestoreTransactions(OnTransactionsRestored);
        }
    }

    //  
    // --- IStoreListener
    //

    
    public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e)
    {
        Debug.Log("Purchase OK: " + e.purchasedProduct.definition.id);
        Debug.Log("Receipt: " + e.purchasedProduct.receipt);

        m_LastTransationID = e.purchasedProduct.transactionID;
        m_LastReceipt = e.purchasedProduct.receipt;
        // Cleared before validation, so both the invalid-receipt return and the normal unlock
        // leave the store ready for another purchase; stores other than Google Play and Apple
        // platforms skip validation and go straight to UnlockContent.
        m_PurchaseInProgress = false;

        // Validate the purchase using the receipt verification 
        if (m_IsGooglePlayStoreSelected || Application.platform == RuntimePlatform.IPhonePlayer ||
                Application.platform == RuntimePlatform.OSXPlayer ||
                Application.platform == RuntimePlatform.tvOS)
        {
            try
            {

                // Validate throws an IAPSecurityException subtype when the receipt cannot be
                // verified; on success it returns one entry per purchase inside the receipt, each
                // of which is logged below.
                var result = validator.Validate(e.purchasedProduct.receipt);
                Debug.Log("Receipt is valid. Contents:");
                foreach (IPurchaseReceipt productReceipt in result)
                {
                    Debug.Log(productReceipt.productID);
                    Debug.Log(productReceipt.purchaseDate);
                    Debug.Log(productReceipt.transactionID);

                    GooglePlayReceipt google = productReceipt as GooglePlayReceipt;
                    if (null != google)
                    {
                        Debug.Log(google.purchaseState);
                        Debug.Log(google.purchaseToken);
                    }

                    AppleInAppPurchaseReceipt apple = productReceipt as AppleInAppPurchaseReceipt;
                    if (null != apple)
                    {
                        Debug.Log(apple.originalTransactionIdentifier);
                        Debug.Log(apple.subscriptionExpirationDate);
                        Debug.Log(apple.cancellationDate);
                        Debug.Log(apple.quantity);
                    }
                }
            }
            catch (IAPSecurityException)
            {
                Debug.Log("Invalid receipt, not unlocking content");
                ShowErrorMessage();
                // Returning Complete tells the store the transaction is finished, so an unverified
                // purchase is acknowledged without any content being granted.
                return PurchaseProcessingResult.Complete;
            }
        }

        // Unlock the appropriate content here.
        UnlockContent(e);

        // We return Complete, informing IAP that the processing on our side is done.
        // If we had wanted to refresh our UI on IAP, we would have returned "Pending" until doing so.
        return PurchaseProcessingResult.Complete;
    }

    
    /// <summary>
    /// Clearing the flag lets the player try again; nothing is shown to the player on this path.
    /// </summary>
    public void OnPurchaseFailed(Product item, PurchaseFailureReason r)
    {
        Debug.Log("Purchase failed: " + item.definition.id);
        Debug.Log(r);
        m_PurchaseInProgress = false;
    }

    void UnlockContent(PurchaseEventArgs args)
    {
		// When no store button set storeProduct, it is taken from a scene object whose name equals
		// the product id; if there is none it stays null, and the grant and popup fall back to
		// store metadata.
		if(storeProduct == null && args.purchasedProduct != null)
		{
			GameObject product;
			product = GameObject.Find(args.purchasedProduct.definition.id);
			if(product != null)
			{
				storeProduct = product.GetComponent<StoreProduct>();
			}
		}

        // The unified receipt is read as a JSON object; the dictionary indexer throws if the Store
        // or Payload key is missing, which stops the unlock before anything is granted.
        var json = JsonWrapper.DeserializeObject<Dictionary<string, object>>(args.purchasedProduct.receipt);
        string store = (string)json["Store"];
        string receipt = (string)json["Payload"];
        
        // With a PlayFab session, the AddProducts cloud script does the grant on the server and
        // receives a JSON array holding the single product id; if the cloud call fails, the error
        // callback falls back to BuyOffline.
        if (PlayFabClientAPI.IsClientLoggedIn())
        {
            ExecuteCloudScriptRequest request;
            PlayFabClientAPI.ExecuteCloudScript(request = new ExecuteCloudScriptRequest()
            {
                FunctionName = "AddProducts",
                GeneratePlayStreamEvent = true, // <- easily generate a PlayStream event from a CloudScript call
                RevisionSelection = CloudScriptRevisionOption.Latest,
                FunctionParameter =  JsonWrapper.SerializeObject(new List<string>() { args.purchasedProduct.definition.id }),
            }, (ExecuteCloudScriptResult resp) =>
            {
                // Refreshes player data so the server-side grant shows up; gem and cog ids are
                // tested before premium, so an id containing both takes the first branch.
                PlayFabManager.instance.UpdateInfo();

                if (args.purchasedProduct.definition.id.Contains("gem") || args.purchasedProduct.definition.id.Contains("cog"))
                {
                    ShowSuccessMessage(args);
                }
                else if (args.purchasedProduct.definition.id.Contains("premium") && Popup.instance != null)
                {
                    string title = I2.Loc.ScriptLocalization.Congratulations;
                    string message = I2.Loc.ScriptLocalization.IAP_Success + " : Premium Mode !";
                    ShowSuccessMessage(args);
                    AnalyticsEvent.ItemAcquired(AcquisitionType.Premium, "store", 1, args.purchasedProduct.definition.id, null, null, null, null);
                }
            }, (PlayFabError error) => { BuyOffline(args); }, null, null);
            
        }
        else
        {
            BuyOffline(args);

            // Give the user an opportunity to log in again
            PlayFabManager.instance.Login();
        }

        // Logged right after the request is sent, before its callback runs, on both the online and
        // the offline paths, using the store's localized price.
        AnalyticsEvent.IAPTransaction("store", (float)args.purchasedProduct.metadata.localizedPrice, "maxim_premium", null, null, null, null);
    }

    /// <summary>
    /// Grant path used without a server: consumables are queued in the local save as pending
    /// additions, while premium is set directly.
    /// </summary>
    private void BuyOffline(PurchaseEventArgs args)
    {
        if (args.purchasedProduct.definition.id.Contains("gem") || args.purchasedProduct.definition.id.Contains("cog"))
        {
            ShowSuccessMessage(args);

            // With no storeProduct the popup still shows but nothing is added; for example, a
            // gem_p2 bought through BuyConsumable with a quantity of 100 raises gemsToAdd by 100.
            if (storeProduct != null)
            {
                if (args.purchasedProduct.definition.id.Contains("gem"))
                {
                    GameData.instance.gameSave.gemsToAdd += storeProduct.quantity;
                }
                else if (args.purchasedProduct.definition.id.Contains("cog"))
                {
                    GameData.instance.gameSave.cogsToAdd += storeProduct.quantity;
                }
            }
            GameData.instance.SaveLocal();
        }
        else if (args.purchasedProduct.definition.id.Contains("premium"))
        {
            // Every premium id, whatever its suffix, is recorded as the single maxim_premium item
            // in the save flag, the pending product list and the local inventory before saving.
            GameData.instance.gameSave.GamePremium = true;
            GameData.instance.gameSave.prodsToAdd.Add("maxim_premium");
            GameData.instance.userInfo.UserInventory.Add(new ItemInstance() { ItemId = "maxim_premium" });
            GameData.instance.SaveLocal();

            if (Popup.instance != null)
            {
                string title = I2.Loc.ScriptLocalization.Congratulations;
                string message = I2.Loc.ScriptLocalization.IAP_Success + " : Premium Mode !";
                Popup.instance.PopItUp(title, message, Popup.instance.premiumSprite, false, Popup.instance.successSound);
                AnalyticsEvent.ItemAcquired(AcquisitionType.Premium, "store", 1, "maxim_premium", null, null, null, null);

            }

        }
    }


    /// <summary>
    /// The optional msg is appended directly after the localized error text, so callers must
    /// include any separator; when no popup exists in the scene, nothing is shown.
    /// </summary>
    private void ShowErrorMessage(string msg = "")
    {
        if (Popup.instance != null)
        {
            string title = I2.Loc.ScriptLocalization.Oops;
            string message = I2.Loc.ScriptLocalization.IAP_Error + msg;
            Popup.instance.PopItUp(title, message, Popup.instance.errorSprite, false, Popup.instance.errorSound);
        }
    }
    private void ShowSuccessMessage(PurchaseEventArgs args)
    {
        string title = I2.Loc.ScriptLocalization.Congratulations;
        // The shown title comes from the UI product's title text when known, and otherwise from
        // the store's localized title; the icon is null unless storeProduct has an icon with a
        // sprite.
        string message = storeProduct != null ? I2.Loc.ScriptLocalization.IAP_Success + " : " + storeProduct.title.text : I2.Loc.ScriptLocalization.IAP_Success + " : " + args.purchasedProduct.metadata.localizedTitle;

        Sprite icon = (storeProduct != null && storeProduct.icon != null && storeProduct.icon.sprite != null) ? storeProduct.icon.sprite : null;
        
        // The message is built even when no popup exists, in which case the success goes
        // unreported.
        if (Popup.instance != null)
        {
            Popup.instance.PopItUp(title, message, icon, false, Popup.instance.successSound);
        }
    }
}
