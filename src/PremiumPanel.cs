/*
 * Premium purchase panel. CheckPremium swaps the buy, restore and owned widgets based on
 * GameData.instance.isPremium, and UpdateProduct fills in the price from the Purchaser's product
 * list. Both run at Start, on every enable and on the events subscribed in Awake. In popup mode
 * the panel scales and fades in on enable, and ClosePanel reverses this before deactivating the
 * object.
 */
using DG.Tweening;
using I2.Loc;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;
using UnityEngine.Analytics;

public class PremiumPanel : MonoBehaviour
{

	public bool suggested;

	public Transform Panel;
	public Image bg;

	public bool isPopup = true;
	public GameObject premiumBuyButton;
	public GameObject premiumRestoreButton;
	public GameObject premiumOwnedText;
	Vector3 startScale;
	float startAlpha;
	private bool isPremium;

	private string identifier = "maxim_premium";
	private bool initialized = false;
	private float price = 0;
	public Text priceText;

	void Awake ()
	{
		// Awake runs before the first OnEnable, so the designed scale and alpha are captured
		// before OnEnable sets them to zero.
		if (isPopup)
		{
			startScale = Panel.localScale;
			if (bg)
				startAlpha = bg.color.a;
		}
		PlayFabManager.OnUpdateInfo += CheckPremium;
		GameData.OnBecamePremium += CheckPremium;
		Purchaser.OnUpdated += UpdateProduct;
		
		PlayFabManager.OnUpdateStoreGoods += CheckPremium;
	}

	void Start ()
	{
		UpdateProduct ();
		CheckPremium ();
    }

    void OnDestroy()
    {
        GameData.OnBecamePremium -= CheckPremium;
		Purchaser.OnUpdated -= UpdateProduct;
		PlayFabManager.OnUpdateInfo -= CheckPremium;
		PlayFabManager.OnUpdateStoreGoods -= CheckPremium;
	}

	/// <summary>
	/// The buy button becomes clickable only when a product with this identifier is listed;
	/// otherwise it is disabled and the price text is left as it was.
	/// </summary>
	public void UpdateProduct ()
	{
		if (Purchaser.m_Controller != null && Purchaser.m_Controller.products != null &&
		    Purchaser.m_Controller.products.WithID (identifier) != null)
		{	
			price = (float) Purchaser.m_Controller.products.WithID (identifier).metadata.localizedPrice;
			if (priceText != null)
				priceText.text = Purchaser.m_Controller.products.WithID (identifier).metadata.localizedPriceString;
			
			if (premiumBuyButton != null)
				premiumBuyButton.GetComponent<Button> ().interactable = true;
		}
		else if (premiumBuyButton != null)
			premiumBuyButton.GetComponent<Button> ().interactable = false;
	}

	void CheckPremium()
	{
		if(GameData.instance == null)
			return;
		
		isPremium = GameData.instance.isPremium;
		
		if(premiumBuyButton)
			premiumBuyButton.SetActive (!isPremium);
		
		// Restore is shown only to non-premium players on iPhone.
		if(premiumRestoreButton)
			premiumRestoreButton.SetActive (!isPremium && Application.platform == RuntimePlatform.IPhonePlayer);
		
		if(premiumOwnedText)
			premiumOwnedText.SetActive (isPremium);
	}

	void OnEnable ()
	{
		if (isPopup)
		{
			if (Panel)
			{
				Panel.localScale = Vector3.zero;
				// SetUpdate(true) runs the tween on unscaled time, so it still plays if
				// Time.timeScale is zero.
				Panel.DOScale (startScale, .5f).SetEase (Ease.OutBack).SetUpdate (true);
			}

			if (bg)
			{
				var color = bg.color;
				color.a = 0;
				bg.color = color;
				bg.DOFade (startAlpha, .3f);

			}

		}

		CheckPremium ();

		if (GetComponent<AudioSource> () != null)
			GetComponent<AudioSource> ().Play ();

		UpdateProduct ();
	}

	void OnDisable ()
	{
		if (GetComponent<AudioSource> () != null)
		{
			GetComponent<AudioSource> ().Stop ();
			// suggested is cleared only when the object has an AudioSource.
			suggested = false;
		}
	}
    
	public void RestorePurchases ()
	{
        Purchaser.instance.RestorePurchases();
	}

	public void ClosePanel ()
	{
		// Non-popup panels ignore ClosePanel.
		if (isPopup)
		{
			if (bg)
				bg.DOFade (0, .3f);

			if (Panel)
			{
				Panel.DOScale (Vector3.zero, .3f).SetEase (Ease.InBack).SetUpdate (true).OnComplete (() =>
				{
					// When the panel was suggested, GuiManager.DoactionAfterAd runs before the
					// panel deactivates.
					if (GuiManager.instance != null && suggested) 
						GuiManager.instance.DoactionAfterAd();
						
					gameObject.SetActive (false);
				});
			}
		}
	}

	public void BuyPremium ()
	{
		Debug.Log("Start Buy Premium");
		// The purchase starts only on Android and iPhone, but the store click is logged on every
		// platform.
		if(Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer )
	        Purchaser.instance.BuyNonConsumable(identifier);
        AnalyticsEvent.StoreItemClick(StoreType.Premium, identifier);
	}
}
