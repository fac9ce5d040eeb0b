/*
 * Drives one shop entry in the store UI: it prices the item, works out whether the player already
 * owns or has equipped it, and toggles its buy, select, sold and promo widgets to match.
 * Real-money items take their price from the Unity IAP controller in Purchaser, and virtual items
 * take theirs from the PlayFab store list in PlayFabManager. Awake subscribes to PlayFab,
 * StoreManager, Purchaser and connectivity events, and each event re-runs SetProduct,
 * UpdateProduct or SetPrice, so the entry redraws whenever data or the connection changes.
 * Purchases go through the IAP Purchaser for real money, through PlayFab's PurchaseItem when
 * logged in, or otherwise through a local ledger in GameData that is synced later.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using I2.Loc;
using DG.Tweening;
using UnityEngine.Purchasing;
using PlayFab;
using System;
using PlayFab.ClientModels;
using PlayFab.Json;
using UnityEngine.Analytics;

public class StoreProduct : MonoBehaviour
{
	/// <summary>
	/// Parent Boutique component, looked up once in Awake.
	/// </summary>
	private Boutique boutique;
	public string identifier ;
	public float price;
	public int quantity;
	public Category category;
	public Currency currency;
	/// <summary>
	/// Becomes true only after a real-money price has been read while the network is verified.
	/// Until then, UpdateProduct keeps retrying on every event.
	/// </summary>
	private bool initialized;
	public Text title;
	public Text description;
	public bool uppercase;
	public Image icon;
	public Text priceText;
	public Button buyButton;
	public GameObject soldObject;
	public GameObject selectedObject;
	public Button selectButton;
	public Button unselectButton;
	public GameObject illustrationInfo;
	public bool defaultBought;
	public bool premiumBought;
	public Color defaultColor;
	public Color SelectedColor;
	public bool activeProduct = true;
	public Image background;
	public int amount;
	private GameObject offlineBuy;
	public GameObject promoImg;
	public Text promoTxt;

	/// <summary>
	/// Computed on every read from the save data, so it always reflects the current character or
	/// hat.
	/// </summary>
	bool selected { get { return isSelected(); } }

	//init
	void Awake()
	{
		// Inactive products neither subscribe nor, in OnDestroy, unsubscribe, so the two blocks
		// must keep the same condition. A real-money buy button starts disabled until
		// UpdateProduct confirms a price online.
		if (activeProduct)
		{
			if (currency == Currency.RealMoney)
				if (buyButton != null) buyButton.interactable = false;
			PlayFabManager.OnUpdateInfo += OnUpdateInfo;
			StoreManager.OnCharacterChange += OnChange;
			StoreManager.OnHatChange += OnChange;
			PlayFabManager.OnUpdateStoreGoods += SetPrice;
			Purchaser.OnUpdated += UpdateProduct;
            InternetReachabilityVerifier.Instance.statusChangedDelegate += netStatusChanged;
        }
		// Runs for inactive products too, and requires a child named Offline_Buy. If it is
		// missing, Find returns null and reading .gameObject throws.
		offlineBuy = transform.Find("Offline_Buy").gameObject;
		boutique = this.GetComponentInParent<Boutique>();
	}

	void OnDestroy()
	{
		// Mirrors Awake's subscriptions exactly, so that static events do not keep calling a
		// destroyed object.
		if (activeProduct)
		{
			PlayFabManager.OnUpdateInfo -= OnUpdateInfo;
			PlayFabManager.OnUpdateStoreGoods -= SetPrice;
			Purchaser.OnUpdated -= UpdateProduct;
			StoreManager.OnHatChange -= OnChange;
			StoreManager.OnCharacterChange -= OnChange;
            InternetReachabilityVerifier.Instance.statusChangedDelegate -= netStatusChanged;

        }
	}

	void Start()
	{
		if (activeProduct)
		{
			// An empty identifier falls back to the GameObject name, so store ids can be set just
			// by naming the object.
			if (identifier == string.Empty) identifier = this.gameObject.name;
			SetProduct();
			UpdateProduct();
		}
	}

	void OnEnable()
	{
		if (activeProduct)
		{
			if (identifier == string.Empty) identifier = this.gameObject.name;
			// Runs again on each enable, so reopening the store picks up prices that arrived while
			// the object was hidden.
			UpdateProduct();
			SetPrice();
		}
	}

    /// <summary>
    /// A connectivity change re-evaluates both the ownership UI and the real-money price, which
    /// needs a verified connection to display.
    /// </summary>
    void netStatusChanged(InternetReachabilityVerifier.Status s)
    {
        SetProduct();
        UpdateProduct();
    }

    //Update product info with product store
    public void UpdateProduct()
	{
		// Only real-money products read their price here. Virtual-currency prices come from
		// SetPrice.
		if (currency == Currency.RealMoney)
		{
			if (activeProduct)
			{
				// Once initialized, later calls do nothing, so the localized price is fetched
				// successfully only once per object.
				if (!initialized)
				{
					if (identifier == string.Empty) identifier = this.gameObject.name;
					// Each level of the IAP controller may still be null while store
					// initialization is pending. In that case nothing changes and the next
					// OnUpdated event retries.
					if (Purchaser.m_Controller != null)
						if (Purchaser.m_Controller.products != null)
							if (Purchaser.m_Controller.products.WithID(identifier) != null)
							{
								price = (float)Purchaser.m_Controller.products.WithID(identifier).metadata.localizedPrice;
                                if (InternetReachabilityVerifier.Instance.status == InternetReachabilityVerifier.Status.NetVerified)
                                {
                                    // The price string is shown only while the network is
                                    // verified. Otherwise "..." appears and buying is blocked.
                                    if (priceText) priceText.text = Purchaser.m_Controller.products.WithID(identifier).metadata.localizedPriceString;
                                    if (buyButton != null) buyButton.interactable = true;
                                }
                                else
                                {
                                    if (priceText) priceText.text = "...";
                                    if (buyButton != null) buyButton.interactable = false;
                                }
								// Currency packs read their bundled amount from the matching
								// PlayFab store item. The bundle dictionary must contain "CO" or
								// "GE", or the indexer throws.
								if (category == Category.Cogs || category == Category.Gems)
								{
									for (var i = 0; i < PlayFabManager.instance.Store.Count; i++)
									{
                                        var currencyStr = category == Category.Cogs ? "CO" : "GE";
                                        var currencyName = category == Category.Cogs ? "Cogs" : "Gems";
                                        if (PlayFabManager.instance.Store[i].ItemId == identifier) 
										{ 
											// For example, a gem pack whose bundle holds GE = 500
											// gets amount and quantity of 500 and the title "500
											// Gems".
											amount = (int)PlayFabManager.instance.Store[i].Bundle.BundledVirtualCurrencies[currencyStr];
											quantity = (int)PlayFabManager.instance.Store[i].Bundle.BundledVirtualCurrencies[currencyStr];
											title.text = PlayFabManager.instance.Store[i].Bundle.BundledVirtualCurrencies[currencyStr] + " " + currencyName;
                                            break;
										}
									}
								}
								(initialized) = InternetReachabilityVerifier.Instance.status == InternetReachabilityVerifier.Status.NetVerified;
								if (buyButton != null) buyButton.interactable = initialized;
							}
							else
							{
								// No matching IAP product: the button stays disabled.
								if (buyButton != null) buyButton.interactable = false;
							}
				}
			}
		}
	}

	void SetPrice()
	{
		if (activeProduct)
		{
			// Scans the PlayFab store list for this identifier and stops at the first match.
			if (PlayFabManager.instance.Store != null)
			{
				for (var i = 0; i < PlayFabManager.instance.Store.Count; i++)
				{
					if (PlayFabManager.instance.Store[i].ItemId == identifier)
					{
						if (currency == Currency.Gems)
						{
							// The price dictionary must hold the key for the product's currency,
							// or the indexer throws.
							price = (float)PlayFabManager.instance.Store[i].VirtualCurrencyPrices["GE"];
						}
						if (currency == Currency.Cogs)
						{
							price = (float)PlayFabManager.instance.Store[i].VirtualCurrencyPrices["CO"];
						}
                        if (currency != Currency.RealMoney)
						    priceText.text = price != 0 ? price.ToString() : ScriptLocalization.free;
                        if (promoImg != null && promoTxt != null) {
                            // The catalog CustomData is parsed as a flat string map. A "promo"
                            // entry turns the badge on, and the value "free" is replaced by its
                            // localized text.
                            Dictionary<string, string> dicData = JsonWrapper.DeserializeObject<Dictionary<string, string>>(PlayFabManager.instance.Store[i].CustomData);
                            if (dicData != null && dicData.ContainsKey("promo")) {
                                promoImg.SetActive(true);
                                promoTxt.text = dicData["promo"] == "free" ? ScriptLocalization.free : dicData["promo"];
                            }
                            else {
                                promoImg.SetActive(false);
                            }
                        }
                        // Bundle amounts are chosen by substring of the identifier here, not by
                        // category as in UpdateProduct.
                        if (identifier.Contains("cog"))
                        {
                            amount = (int)PlayFabManager.instance.Store[i].Bundle.BundledVirtualCurrencies["CO"];
                        }
                        if (identifier.Contains("gem"))
                        {
                            amount = (int)PlayFabManager.instance.Store[i].Bundle.BundledVirtualCurrencies["GE"];
                        }
						break;
					}
				}
			}
		}
	}

	//init product
	public void SetProduct()
	{
		if (activeProduct)
		{
			// Only characters, hats and premium items have an owned or selected state. Currency
			// packs skip this.
			if (category == Category.Basic || category == Category.Hats || category == Category.Premium)
			{
				SetPrice();
				if (GameData.instance.userInfo != null)
				{
					if (GameData.instance.userInfo.UserInventory != null)
					{
						// Ownership precedence: defaultBought always counts as owned.
						// premiumBought counts only when the player is premium. Otherwise
						// ownership comes from an inventory item, a character of that type, or an
						// IAP receipt.
						bool showValidated = false;
						if (defaultBought)
						{
							showValidated = true;
						}
						else if (premiumBought)
						{
							if (GameData.instance.isPremium == true)
							{
								showValidated = true;
							}
						}
						else
						{
							if (GameData.instance.userInfo != null)
							{
								for (var i = 0; i < GameData.instance.userInfo.UserInventory.Count; i++)
								{
									if (GameData.instance.userInfo.UserInventory[i].ItemId == identifier)
									{
										showValidated = true;
										break;
									}
								}
								if (GameData.instance.userInfo.CharacterList != null)
								{
									for (var i = 0; i < GameData.instance.userInfo.CharacterList.Count; i++)
									{
										if (GameData.instance.userInfo.CharacterList[i].CharacterType == identifier)
										{
											showValidated = true;
											break;
										}
									}
								}
							}
							if (Purchaser.m_Controller != null)
								if (Purchaser.m_Controller.products != null)
									if (Purchaser.m_Controller.products.WithID(identifier) != null)
										if (Purchaser.m_Controller.products.WithID(identifier).hasReceipt)
											showValidated = true;
						}
						if (soldObject != null)
						{
							soldObject.SetActive(showValidated);
						}
						if (promoImg != null)
						{
							// Once the item is owned, the promo badge is hidden. A badge that was
							// already hidden stays hidden.
							promoImg.SetActive(!showValidated && promoImg.activeSelf);
						}
						if (buyButton != null)
						{			
							// SetProduct runs on many events, so listeners are cleared before
							// being added. Without this, one click would fire the handler once per
							// refresh.
							buyButton.onClick.RemoveAllListeners();
							buyButton.onClick.AddListener(() => { BuyVirtualProduct(); });
							buyButton.gameObject.SetActive(!showValidated);
						}
						if (offlineBuy)
						{
							// The offline marker shows only for unowned items while the network is
							// not verified.
							offlineBuy.SetActive(!showValidated && InternetReachabilityVerifier.Instance.status != InternetReachabilityVerifier.Status.NetVerified);
						}
						if (selectedObject)
						{
							selectedObject.SetActive(selected);
						}
						if (selectButton != null)
						{
							selectButton.onClick.RemoveAllListeners();
							selectButton.onClick.AddListener(() => { SelectObject(); });
							// Select appears only for owned items that are not current. Unselect
							// exists only for hats, since a character cannot be unequipped.
							selectButton.gameObject.SetActive(showValidated && !selected);
						}
						if (unselectButton != null)
						{
							unselectButton.onClick.RemoveAllListeners();
							unselectButton.onClick.AddListener(() => { UnselectObject(); });
							unselectButton.gameObject.SetActive(showValidated && selected && category == Category.Hats);
						}
						if (background != null)
						{
							if (selected)
							{
								// The background colour tween takes 0.3 s toward the selected or
								// default colour.
								background.DOColor(SelectedColor, 0.3f);
							}
							else
							{
								background.DOColor(defaultColor, 0.3f);
							}
						}
					}
				}
			}
		}
	}

	bool isSelected()
	{
		bool isCurrent = false;
		switch (category)
		{
			case Category.Basic:
				// && binds tighter than ||. A character is current if the saved character equals
				// the identifier, or if no character is saved and this object carries the fixed
				// default name.
				if (GameData.instance.gameSave.currentCharacter != string.Empty && GameData.instance.gameSave.currentCharacter == identifier || GameData.instance.gameSave.currentCharacter == string.Empty && this.gameObject.name == "char_maxim")
				{
					isCurrent = true;
				}
				break;
			case Category.Hats:
				if (GameData.instance.gameSave.currentHat != string.Empty && GameData.instance.gameSave.currentHat == identifier)
				{
					isCurrent = true;
				}
				break;
		}
		return isCurrent;
	}

	void OnUpdateInfo()
	{
		SetProduct();
	}

	/// <summary>
	/// The default argument lets this method match the string-carrying StoreManager events while
	/// ignoring their value.
	/// </summary>
	void OnChange(string s = "")
	{
		SetProduct();
	}

	void Buy()
	{
	}

	void SelectObject()
	{
		// The punch-scale tween gives click feedback. The actual equip is done by StoreManager,
		// whose change events then call back into SetProduct.
		transform.DOPunchScale(Vector3.one * 0.1f, 0.3f, 10, 1);
		if (category == Category.Basic)
		{
			StoreManager.instance.SelectCharacter(identifier);
		}
		if (category == Category.Hats)
		{
            StoreManager.instance.EquipHat(identifier);
        }
	}

	public void UnselectObject(){
		if (category == Category.Hats)
		{
			// Equipping an empty hat id removes the hat. Other categories ignore unselect.
			StoreManager.instance.EquipHat("");
		}
	}

	public void PurchaseIAP(){

        if(InternetReachabilityVerifier.Instance.status != InternetReachabilityVerifier.Status.NetVerified){
            Popup.instance.noConnectionPanel.SetActive(true);
        }
        else{
            // Passes this object so that Purchaser can report back, for example through
            // SuccessBuyIAP.
            Purchaser.instance.BuyConsumable(identifier, this);
        }
        
	}


    public void SuccessBuyIAP()
    {
        // Submits the bought amount to the gem or coin leaderboard. A zero amount, meaning no
        // bundle was read, submits nothing.
        if (amount != 0 && AchievementsAndLeaderboards.Instance != null)
        {
            if (identifier.Contains("gem"))
            {
                AchievementsAndLeaderboards.Instance.SubmitGems(amount);
            }
            if (identifier.Contains("cog"))
            {
                AchievementsAndLeaderboards.Instance.SubmitCoins(amount);
            }
        }
    }

	public void BuyVirtualProduct()
	{
        if (InternetReachabilityVerifier.Instance.status != InternetReachabilityVerifier.Status.NetVerified)
        {
            Popup.instance.noConnectionPanel.SetActive(true);
        }
        else
        {
            //Buy product with points 
            bool offline = !PlayFab.PlayFabClientAPI.IsClientLoggedIn();
            if (!offline)
            {
                BuyVP();
            }
            else
            {
                BuyVpOffline();
            }
        }
	}

	private void BuyVP()
	{
		AnalyticsEvent.StoreItemClick(StoreType.Soft, identifier, null, null);
		string currencyStr;
		if (currency == Currency.Gems)
		{ currencyStr = "GE"; }
		else
		{ currencyStr = "CO"; }
		// The request sends the locally cached price truncated to int. It must match the catalog
		// price for PlayFab to accept it.
		PurchaseItemRequest myRequest = new PurchaseItemRequest
		{
			CatalogVersion = "Catalog1",
			ItemId = identifier, 
			VirtualCurrency = currencyStr,
			Price = (int)price
		};
		PlayFabClientAPI.PurchaseItem(myRequest, response =>
		{
			//Success callback
			string popupTitle = ScriptLocalization.Congratulations;
            string msg = ScriptLocalization.IAP_Success + " : " + this.title.text;
            Popup.instance.PopItUp(popupTitle, msg, icon.sprite, false, Popup.instance.successSound);
			if (identifier.Contains("char"))
			{
				GrantCharacterToUserRequest req = new GrantCharacterToUserRequest
				{
					CatalogVersion = "Catalog1",
					CharacterName = identifier.Substring(5),
					ItemId = identifier
				};
				PlayFabClientAPI.GrantCharacterToUser(req, grantResult =>
				{
					// The character is added locally before UpdateInfo, so the UI shows ownership
					// without waiting for a refetch. On a grant error, only a refresh happens.
					GameData.instance.userInfo.CharacterList.Add(new CharacterResult { CharacterType = identifier });
					PlayFabManager.instance.UpdateInfo();
				}, grantError =>
				{
					PlayFabManager.instance.UpdateInfo();
				});
			}
			else
			{
				PlayFabManager.instance.UpdateInfo();
			}
			if (category == Category.Hats)
			{
				if (AchievementsAndLeaderboards.Instance != null)
				{
					string id = string.Empty;
					// The achievement id is chosen per platform. On any other platform the id
					// stays empty.
					if (Application.platform == RuntimePlatform.Android)
						id = "CgkIyOWFkJ0OEAIQWQ";
                    if (Application.platform == RuntimePlatform.IPhonePlayer)
                        id = "achievement_nice_hat_";
					AchievementsAndLeaderboards.Instance.CompleteAchievement(id);
				}
			}
			AnalyticsEvent.ItemAcquired(AcquisitionType.Soft, "store", 1, identifier, null, null, null);
		},
		error =>
		{
			if (error.Error == PlayFabErrorCode.InsufficientFunds)
			{
				GameObject notEnoughPanel = currency == Currency.Cogs ? Popup.instance.notEnoughCogsPanel : Popup.instance.notEnoughGemsPanel;
				notEnoughPanel.SetActive(true);			
			}
			else if (error.Error == PlayFabErrorCode.ConnectionError || error.Error == PlayFabErrorCode.ServiceUnavailable)
			{
				BuyVpOffline();
			}
			else
			{
				Debug.LogWarning(error.GenerateErrorReport());
			}
		});
	}

	private void BuyVpOffline()
	{
		if (currency == Currency.Cogs)
		{
			// The affordable balance is the synced balance plus pending local changes. For
			// example, cogs 100, cogsToAdd 0 and price 30 passes, and cogsToAdd becomes -30,
			// leaving an effective 70.
			if (GameData.instance.gameSave.cogs + GameData.instance.gameSave.cogsToAdd < price)
			{
				// Inside each currency branch the ternary always picks that branch's own panel.
				GameObject notEnoughPanel = currency == Currency.Cogs ? Popup.instance.notEnoughCogsPanel : Popup.instance.notEnoughGemsPanel;
				notEnoughPanel.SetActive(true);
				return;
			}
			else
			{
				GameData.instance.gameSave.cogsToAdd -= (int)price;
			}
		}
		else if (currency == Currency.Gems)
		{
			if (GameData.instance.gameSave.gems + GameData.instance.gameSave.gemsToAdd < price)
			{
				GameObject notEnoughPanel = currency == Currency.Cogs ? Popup.instance.notEnoughCogsPanel : Popup.instance.notEnoughGemsPanel;
				notEnoughPanel.SetActive(true);
				return;
			}
			else
			{
				GameData.instance.gameSave.gemsToAdd -= (int)price;
			}
		}
		// The product is queued in prodsToAdd for a later sync, and also added to the in-memory
		// inventory, so SetProduct marks it sold at once.
		GameData.instance.gameSave.prodsToAdd.Add(identifier);
		GameData.instance.userInfo.UserInventory.Add(new ItemInstance() { ItemId = identifier});
		// Saves before the UI refresh, so a pending deduction is not lost if the app closes.
		GameData.instance.SaveLocal();
        string popupTitle = ScriptLocalization.Congratulations;
        string msg = ScriptLocalization.IAP_Success + " : " + this.title.text;
        Popup.instance.PopItUp(popupTitle, msg, icon.sprite, false, Popup.instance.successSound);
		PlayFabManager.instance.UpdateInfo();
	}

	public void OnPremiumBuy(Product product)
	{
		// Only logs the IAP product id. It grants nothing and updates no UI.
		Debug.Log("Product bought : " + product.definition.id);
	}
}
