/*
 * Redeems a player-typed coupon code through PlayFab and reports the outcome in a popup.
 * SubmitPromoCode locks the input field and button while the request is in flight and unlocks them
 * in either callback. On success it refreshes player info and lists the localized name of each
 * granted item. On failure it maps known coupon errors to localized messages.
 */
using UnityEngine;
using UnityEngine.UI;

using PlayFab;
using PlayFab.ClientModels;
using I2.Loc;


public class PromoCodes : MonoBehaviour
{
    public InputField inputText;
    public Button submitBtn;
    /// <summary>
    /// Blocks a second submission while a request is pending; both the success and the error
    /// callbacks clear it.
    /// </summary>
    private bool isChecking = false;
    // Use this for initialization
    void Start()
    {
     
    }

    // Update is called once per frame
    void Update()
    {

    }

    public void SubmitPromoCode()
    {
        if (isChecking)
            return;

        isChecking = true;

        inputText.interactable = false;
        submitBtn.interactable = false;

        var request = new RedeemCouponRequest();
        request.CouponCode = inputText.text;
        PlayFabClientAPI.RedeemCoupon(request, result => {
            isChecking = false;
            inputText.interactable = true;
            submitBtn.interactable = true;
            PlayFabManager.instance.UpdateInfo();

            // Item names are appended straight after the success text, with commas from the second
            // item on; for example, items A and B give the success text followed by "A, B".
            var grantItemText = ScriptLocalization.PromoCodeSuccess;
            for (int i = 0; i < result.GrantedItems.Count; i++)
            {
                if (i > 0) grantItemText += ", ";
                grantItemText += ScriptLocalization.Get(result.GrantedItems[i].ItemId);
            }

            Popup.instance.PopItUp(ScriptLocalization.Congratulations, grantItemText, Popup.instance.premiumSprite, false, Popup.instance.successSound);
        }, error =>
        {
            isChecking = false;
            inputText.interactable = true;
            submitBtn.interactable = true;

            var popupMsg = string.Empty;
            // Not-found and already-redeemed codes get their own messages; every other error falls
            // back to the IAP_Error text.
            switch (error.Error)
            {
                case PlayFabErrorCode.CouponCodeNotFound:
                    popupMsg = ScriptLocalization.PromoCodeNotFound;
                    break;
                case PlayFabErrorCode.CouponAlreadyRedeemed:
                    popupMsg = ScriptLocalization.PromoCodeAlreadyRedeemed;
                    break;
                default:
                    popupMsg = ScriptLocalization.IAP_Error;
                    break;
            }

            Popup.instance.PopItUp(ScriptLocalization.Oops, popupMsg, Popup.instance.errorSprite, false, Popup.instance.errorSound);
        });
    }
}
