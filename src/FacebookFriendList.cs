/*
 * Builds a selectable list of the player's Facebook friends and sends the chosen ones a request
 * message. The list is rebuilt by ListFriends whenever the object is enabled with a Facebook
 * session, and whenever SocialManager raises OnFacebookFriendsUpdate. Each rebuild returns the
 * previous pooled entries to Pooly and spawns one FacebookFriendElement per friend other than the
 * player, each holding a back reference to this list. SendRequest sends the message set through
 * SetMsg to everyone in recipients by PlayFab mail, a PlayFab cloud script push and a Facebook
 * notification, then hides the panel. While enabled, the object is also registered as a
 * localization parameter source so translated texts can show the world number.
 */
using UnityEngine;
using UnityEngine.UI;
using Facebook.Unity;
using System.Collections.Generic;
using I2.Loc;
using TMPro;
using Ez.Pooly;
using PlayFab;
using PlayFab.ClientModels;
using PlayFab.Json;

public class FacebookFriendList : MonoBehaviour, ILocalizationParamsManager
{
    public GameObject friendPrefab;
    public Transform friendsContainer;
    public Button sendButton;
    public ScrollRect scrollContainer;
    public GameObject addLivesPanel;

    public string msgToSend;
    public LevelSaveData sData;

    /// <summary>
    /// Entries spawned by the last ListFriends call, kept so the next rebuild can despawn them
    /// first.
    /// </summary>
    public List<Transform> Entries = new List<Transform>();
    /// <summary>
    /// Friends selected for sending; SendRequest does nothing while this is empty, and
    /// UpdateSendButton enables the button only when it has entries.
    /// </summary>
    public List<FacebookFriend> recipients = new List<FacebookFriend>();

    public List<string> excludeFriends = new List<string>();

    /// <summary>
    /// Reused buffers, cleared and refilled on each send: Facebook IDs for the notification and
    /// player IDs for mail and push.
    /// </summary>
    private List<string> fbIds = new List<string>();
    private List<string> ids = new List<string>();

    void OnEnable()
    {
        // Without a session the list is left unchanged here; ListFriends still runs on every
        // OnFacebookFriendsUpdate subscribed in Awake.
        if (FB.IsInitialized && FB.IsLoggedIn)
        {
            ListFriends();
        }
        else
        {
            SocialManager.Instance.LoginFB();
        }

        // The Contains guard keeps the manager from being added twice; LocalizeAll then refreshes
        // texts so they pick up WorldNb from GetParameterValue.
        if (!LocalizationManager.ParamManagers.Contains(this)) {
            LocalizationManager.ParamManagers.Add(this);
            LocalizationManager.LocalizeAll(true);
        }
    }

    void Awake()
    {
        // Subscribed in Awake and removed in OnDestroy, not in OnEnable and OnDisable, so rebuilds
        // also happen while the panel is inactive.
        SocialManager.OnFacebookFriendsUpdate += ListFriends;
    }

    public void OnDisable()
    {
        LocalizationManager.ParamManagers.Remove(this);
    }

    /// <summary>
    /// Returns the part of the level name before the first dash, e.g. a levelName of 3-1 gives 3;
    /// any other parameter returns null.
    /// </summary>
    public virtual string GetParameterValue(string ParamName)
    {
        if (ParamName == "WorldNb")
        {
            return sData.levelName.Split('-')[0];
        }
        return null;
    }

    void OnDestroy()
    {
        SocialManager.OnFacebookFriendsUpdate -= ListFriends;
    }

    public void Open()
    {

    }

    public void Close()
    {

    }

    public void ListFriends()
    {
        // Clearing the selection and disabling the button first means no recipient survives a
        // rebuild.
        recipients.Clear();
        sendButton.interactable = false;

        for(int i = 0; i < Entries.Count; i++)
        {
            Pooly.Despawn(Entries[i]);
        }

        Entries.Clear();

        // Scrolling is paused and the content moved back to the origin during the rebuild, so the
        // new list starts at the top.
        scrollContainer.vertical = false;
        friendsContainer.localPosition = Vector3.zero;

        if (FB.IsLoggedIn)
        {
            foreach(FacebookFriend f in SocialManager.Instance.friends)
            {
                if (!f.isMe)
                {
                    // Entries are parented under friendsContainer, reset to identity rotation and
                    // unit scale, and moved last, so they follow the order of SocialManager
                    // friends.
                    Transform instance = Pooly.Spawn(friendPrefab.transform, transform.position, Quaternion.identity, friendsContainer);
                    instance.transform.localRotation = Quaternion.identity;
                    instance.transform.localScale = Vector3.one;
                    instance.transform.SetAsLastSibling();
                    FacebookFriendElement boutonFriend = instance.GetComponent<FacebookFriendElement>();

                    if (boutonFriend != null)
                    {
                        boutonFriend.friend = f;
                        boutonFriend.avatar.sprite = f.avatar;
                        boutonFriend.playerName.text = f.playerName;
                        boutonFriend.list = this;
                        // Resets the toggle so a reused pooled entry starts unselected; only
                        // entries with a FacebookFriendElement are tracked in Entries.
                        instance.GetComponent<Toggle>().isOn = false;

                        Entries.Add(instance);
                    }
                }
            }
        }
        else
        {
            Debug.Log("Appel ami not connected");
        }

        scrollContainer.vertical = true;
        excludeFriends.Clear();
    }

    public void SetMsg(string msg) {
        msgToSend = msg;
    }

    public void SendRequest()
    {
        if (recipients.Count > 0)
        {
            fbIds.Clear();
			ids.Clear();
            for (int i = 0; i < recipients.Count; i++)
            {
                fbIds.Add(recipients[i].facebookID);
                ids.Add(recipients[i].ID);

                // For WorldUnlock messages with level data, each friend not asked before is
                // recorded in askedHelperFriends, and the level is saved once per newly recorded
                // friend.
                if (sData != null && 
                    !sData.askedHelperFriends.Contains(recipients[i].facebookID) &&
                    msgToSend.Contains("WorldUnlock"))
                {
                    sData.askedHelperFriends.Add(recipients[i].facebookID);
                    GameData.instance.SaveLevel(sData, sData.levelName, true);
                }
            }

            string msg;
            // The push and the Facebook notification use only the base term, e.g.
            // WorldUnlockRequest-3 is translated as WorldUnlockRequest, while SendMails still
            // receives the full msgToSend with its suffix.
            if (msgToSend.Contains("WorldUnlockRequest"))
            {
                msg = "WorldUnlockRequest";
            }
            else if (msgToSend.Contains("WorldUnlockResponse"))
            {
                msg = "WorldUnlockResponse";
            }
            else
            {
                msg = msgToSend;
            }

            StartCoroutine(PlayFabManager.instance.SendMails(ids, msgToSend));
            Popup.instance.PopItUp("RequestSent", string.Empty, Popup.instance.lifeSprite, true, Popup.instance.successSound);

            PushInfo pushRequest = new PushInfo();
            pushRequest.ids = ids;
            pushRequest.msg = LocalizationManager.GetTermTranslation(msg);

            // The pushToFriends cloud script gets the player IDs and the translated text as JSON;
            // its success and error callbacks are empty.
            ExecuteCloudScriptRequest cloudScriptRequest = new ExecuteCloudScriptRequest()
            {
                FunctionName = "pushToFriends",
                FunctionParameter = JsonWrapper.SerializeObject(pushRequest),
                GeneratePlayStreamEvent = true
            };
            PlayFabClientAPI.ExecuteCloudScript(cloudScriptRequest, response => { }, error => { });
            SocialManager.Instance.FriendNotification(LocalizationManager.GetTermTranslation(msg), fbIds);

            // Deactivating triggers OnDisable, which unregisters the localization parameter
            // manager.
            gameObject.SetActive(false);
        }
    }

    void OnSendNotif(IGraphResult result)
    {
        Debug.Log("Send Notif Result : " + result.Error);
        gameObject.SetActive(false);
    }

    public void UpdateSendButton()
    {
        sendButton.interactable = (recipients.Count > 0);
    }

    public void InviteFriends() {
        SocialManager.Instance.InviteFriends();
    }
}
