/*
 * Runs a contact form that gathers a subject, message and, when the player's profile has one, a
 * contact email, then posts them to a web endpoint. On enable it clears the form, disables sending
 * and, if the player is logged in to PlayFab, asks for their profile asynchronously to fill in the
 * email. The message field's change handler turns the send button on, and the send path runs as a
 * coroutine that closes the panel and shows a success or error popup.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using System;
using I2.Loc;

using PlayFab;
using PlayFab.ClientModels;
using PlayFab.Json;

public class ContactUs : MonoBehaviour {

    public Dropdown subjectDropDown;
    public LocalizeDropdown subjectDropDownLocalize;
    public InputField msg;
    public InputField email;
    public Button contactBtn;
    public string contactURL = "www.contact-host.example/game_contact.php";
    private string mailAdress;
    public Animator anim;
    /// <summary>
    /// Set before the request starts and cleared once it finishes, so repeated taps cannot start a
    /// second upload.
    /// </summary>
    private bool isSending = false;

    void OnEnable(){

        // set fields default
        msg.text = string.Empty;
        email.text = string.Empty;

        // reset
        mailAdress = string.Empty;

        // deactivate send button
        contactBtn.interactable=false;

        // deactivate email field
        email.gameObject.SetActive(false);

        // check if is logged in to playfab

        if( !PlayFabClientAPI.IsClientLoggedIn() ){

            // Without a login the email field stays hidden and empty.
            return;
        }

        GetPlayerProfileRequest request = new GetPlayerProfileRequest(){
            PlayFabId = GameData.instance.playerID,
            ProfileConstraints = new PlayerProfileViewConstraints(){
                ShowContactEmailAddresses = true
            }
        };

        // The callback can run after the panel is already shown, so the email field may appear a
        // moment later.
        PlayFabClientAPI.GetPlayerProfile(request, profileResult=>{

            // try to find email
            if( profileResult.PlayerProfile.ContactEmailAddresses != null ){

                // Takes the first entry with a non-empty address and skips any blank ones.
                for(int i=0; i<profileResult.PlayerProfile.ContactEmailAddresses.Count; i++){

                    if( !string.IsNullOrEmpty(profileResult.PlayerProfile.ContactEmailAddresses[i].EmailAddress) ){

                        mailAdress= profileResult.PlayerProfile.ContactEmailAddresses[i].EmailAddress;
                        break;
                    }
                }
            }

            // automatic fill
            email.text= mailAdress;
            // Shown only when an address was found, because mailAdress was reset to empty above.
            email.gameObject.SetActive( mailAdress!=string.Empty ); 

        }, error=>{
            UnityEngine.Debug.Log(error.ErrorMessage);
        } );
    }

    public void EmailUs(){

        // This exact message calls RemovePremium and returns, so nothing is posted.
        if(msg.text == "cheatnopremium"){
            CheatManager.instance.RemovePremium();
            return;
        }

        if(!isSending){
            StartCoroutine (SendMsg ());
        }
    }


    IEnumerator SendMsg () {
        
        isSending = true;

        // Sends the term entry at the selected index, not the option's visible localized text, so
        // _Terms must line up with the dropdown options.
        string subject = subjectDropDownLocalize._Terms[subjectDropDown.value];
        string body = msg.text;
        string emailstr = email.text;
        string deviceModel = SystemInfo.deviceModel;
        string OS = SystemInfo.operatingSystem;
        string version = Application.version;



        WWWForm form = new WWWForm();
        form.AddField("sujet",subject);
        form.AddField("msg",body);
        form.AddField("email", emailstr);
        form.AddField("deviceModel", deviceModel);
        form.AddField("oS", OS);
        form.AddField("version",version);
        form.AddField("playfab_id",PlayFabManager.instance.userInfo.AccountInfo.PlayFabId);

        WWW w = new WWW(contactURL, form);

        // Suspends until the form upload finishes or fails.
        yield return w;  
        
        // Cleared before the result is checked, so a send can be retried after an error.
        isSending = false;

        // Both outcomes close the panel, and only the popup text, icon and sound differ.
        if (!string.IsNullOrEmpty(w.error)){
            anim.Play("Exit_close");
            if(Popup.instance)Popup.instance.PopItUp(ScriptLocalization.Oops, ScriptLocalization.message_not_sent,Popup.instance.errorSprite,false, Popup.instance.errorSound);
        }
        else{
            anim.Play("Exit_close");
            if(Popup.instance)Popup.instance.PopItUp(ScriptLocalization.thankyou, ScriptLocalization.message_sent,Popup.instance.mailSprite,false, Popup.instance.successSound);
            UnityEngine.Debug.Log ("Message was sent !");
        }
    }

    public void OnMsgChanged(string s){

        // A null or empty message keeps sending disabled, which matches OnEnable clearing the
        // message.
        contactBtn.interactable = s!=null && s!=string.Empty;
    }

	private string MyEscapeURL(string url)
	{
		// Makes spaces appear as %20 instead of the + that EscapeURL produces.
		return WWW.EscapeURL(url).Replace("+","%20");
	}

}
