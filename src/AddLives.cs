/*
 * A lives top-up panel that lets the player buy the missing lives with in-game currency through a
 * PlayFab purchase, or earn one or two by watching a Unity ad. Its counts are recomputed on every
 * enable and whenever LivesManager raises OnLivesChanged, and it closes through an animator
 * trigger once lives reach five. The purchase path sets a waiting flag, sends the request, adds
 * lives and consumes the granted item on success, then clears the flag one second later whatever
 * the outcome.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using PlayFab;
using PlayFab.ClientModels;
using UnityEngine.Advertisements;



public class AddLives : MonoBehaviour
{

    [SerializeField]
    private string placementId;
    public bool isWaitingForResponse;
    public GameObject askForLivesPanel;

    Animator anim;
    public Button minusLives;
    public Button plusLives;
    public Text livesFromAdText;
    public Text livesToBuyText;
    public Text priceText;

    int _livesToBuy;
    int _livesFromAd;
    /// <summary>
    /// The setter routes through SetBuyLivesCount, so the plus and minus buttons can never push the
    /// count outside 1 to (5 - current lives); with 2 lives, pressing plus at 3 leaves it at 3.
    /// </summary>
    public int livesToBuy { get { return _livesToBuy; } set { SetBuyLivesCount(value); } }

    /// <summary>
    /// The assigned value is ignored; the setter recomputes the count from the current lives.
    /// </summary>
    public int livesFromAd { get { return _livesFromAd; } set { SetAdLivesCount(); } }
    /// <summary>
    /// Cost is 100 per life, so buying 3 lives costs 300.
    /// </summary>
    public int price { get { return livesToBuy * 100; } }

    /// <summary>
    /// Sent as the purchase request's item id, so buying 3 lives requests "lifePack-3".
    /// </summary>
    public string ItemId { get { return "lifePack-" + livesToBuy; } }
    public float punchScale = 0.3f;
    public float punchtime = 0.5f;


    void Awake()
    {
        anim = GetComponent<Animator>();

        LivesManager.OnLivesChanged += UpdateLives;
    }
    private void UpdateLives()
    {
        // Offers exactly the gap to five; with 2 lives the panel shows x3.
        livesToBuy = 5 - LivesManager.instance.lives.count;
        SetAdLivesCount();
        if (LivesManager.instance.lives.count >= 5)
        {
            CloseWindow();
        }
    }


    void OnDestroy()
    {
        LivesManager.OnLivesChanged -= UpdateLives;
    }

    void OnEnable()
    {
        if (anim)
        {
            // Clears a close trigger left from the previous closing so the reopened panel does not
            // animate shut at once.
            anim.ResetTrigger("CloseAddLives");
        }
        else
        {
            anim = GetComponent<Animator>();
        }

        //Set The number of lives to buy
        UpdateLives();
    }
    public void AddLifeToBuy()
    {
        livesToBuy++;
    }
    public void RemoveLifeToBuy()
    {
        livesToBuy--;
    }
    void SetBuyLivesCount(int val)
    {
        _livesToBuy = Mathf.Clamp(val, 1, 5 - LivesManager.instance.lives.count);
        livesToBuyText.text = "x" + _livesToBuy.ToString();

        minusLives.interactable = _livesToBuy > 1;
        plusLives.interactable = _livesToBuy < 5 - LivesManager.instance.lives.count;

        priceText.text = price + " Cogs";

        priceText.transform.DOPunchScale(Vector3.one * punchScale, punchtime);
        livesToBuyText.transform.DOPunchScale(Vector3.one * punchScale, punchtime );
    }
    void SetAdLivesCount()
    {
        // 4 lives gives 1 life from an ad and fewer than 4 gives 2; at 5 or more the previous
        // value is kept.
        if (LivesManager.instance.lives.count == 4)
            _livesFromAd = 1;
        else if (LivesManager.instance.lives.count < 4)
            _livesFromAd = 2;

        livesFromAdText.text = "x" + _livesFromAd;
    }
    public void BuyLivesWithCogs()
    {
        // The waiting flag blocks repeated taps while a purchase request is pending.
        if (isWaitingForResponse == false && LivesManager.instance != null && LivesManager.instance.lives.count < 5)
        {
            if (PlayFabClientAPI.IsClientLoggedIn())
            {
                isWaitingForResponse = true;
                PurchaseItemRequest request = new PurchaseItemRequest()
                {
                    ItemId = ItemId,
                    VirtualCurrency = "CO",
                    Price = price,
                    CatalogVersion = "Catalog1"
                };

                PlayFabClientAPI.PurchaseItem(request,
                response =>
                {

                    FillLives(livesToBuy);
                    Popup.instance.PopItUp("Great", "LifeAdded", Popup.instance.lifeSprite, Popup.instance.successSound);
                    // Invoke finds the method by its name string, so renaming TurnOFWaiting
                    // silently stops the flag from being cleared.
                    Invoke("TurnOFWaiting", 1);
                    if (LivesManager.instance.lives.count == 5)
                    {
                        CloseWindow();
                    }

                    // Consumes the first item instance that the purchase granted.
                    var consumeRequest = new ConsumeItemRequest
                    {
                        ItemInstanceId = response.Items[0].ItemInstanceId,
                    };
                    PlayFabClientAPI.ConsumeItem(consumeRequest, null, null, null, null);
                }, error =>
                {
                    Invoke("TurnOFWaiting", 1);
                    if (error.Error == PlayFabErrorCode.InsufficientFunds)
                    {
                        WorldMapUI.Instance.notEnoughCogsPanel.SetActive(true);
                    }
                });
            }
            else
            {
                // When the client is not logged in, it only starts a login, and the player must
                // tap buy again afterwards.
                PlayFabManager.instance.Login();
            }
        }
        else if (LivesManager.instance.lives.count > 0)
        {
            CloseWindow();
        }
    }
    void TurnOFWaiting()
    {
        isWaitingForResponse = false;
    }
    public void WatchAd()
    {
        // An ad is shown only when the placement is ready and lives are below five.
        if (Advertisement.IsReady(placementId) && LivesManager.instance.lives.count < 5)
        {
            ShowOptions options = new ShowOptions
            {
                resultCallback = SuccessWatchingAd
            };
            Advertisement.Show(placementId, options);
        }
        else if(LivesManager.instance.lives.count >= 5) {
               
        }
    }
    /// <summary>
    /// Lives are granted only for Finished, but the window closes and the ad timer resets for every
    /// result.
    /// </summary>
    void SuccessWatchingAd(ShowResult result)
    {
        switch (result)
        {
            case ShowResult.Finished:
                FillLives(livesFromAd);
                Popup.instance.PopItUp("Great", "LifeAdded", Popup.instance.lifeSprite, Popup.instance.successSound);
                break;
            case ShowResult.Skipped:
                break;
            case ShowResult.Failed:
                break;
        }
        CloseWindow();
        if (StatsManager.instance != null)
        {
            StatsManager.instance.ResetAdTimer();
        }
    }
    public void ShareForLives()
    {
    }
    void FillLives(int nbLives)
    {
        // Lives are added only below five, and PlayFabManager is then asked to update its info.
        if (LivesManager.instance.lives.count < 5)
        {
            LivesManager.instance.AddLives(nbLives);
            PlayFabManager.instance.UpdateInfo();
        }
    }
    void CloseWindow()
    {
        // Does nothing unless the world map UI, its lives bar, its top container and the animator
        // all exist.
        if (WorldMapUI.Instance != null && WorldMapUI.Instance.livesTopUI != null && WorldMapUI.Instance.TopUiContainer != null && anim != null)
        {
           
            // Moves the lives bar back under the top container as its last child, so it is drawn
            // above its siblings.
            WorldMapUI.Instance.livesTopUI.SetParent(WorldMapUI.Instance.TopUiContainer);
            WorldMapUI.Instance.livesTopUI.SetAsLastSibling();
            anim.SetTrigger("CloseAddLives");
        }
    }

}
