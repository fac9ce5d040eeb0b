/*
 * One toggleable row for a single Facebook friend. It listens for SocialManager picture updates
 * from Awake until destruction and shows the avatar when one arrives for its own friend, or at
 * Start if already logged in. Toggling adds the friend to, or removes it from, the owning list's
 * recipients and refreshes that list's send button.
 */
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine;

public class FacebookFriendElement : MonoBehaviour {

    public Text         playerName;
    public Image        avatar;
    public GameObject   checkBg;
    public GameObject   avatarContainer;
    public GameObject   loading;

    public FacebookFriend   friend;
    [HideInInspector]
    public FacebookFriendList list;

    public Sprite offBG;
    public Sprite onBG;
    public Image  backGround;

    private void Awake()
    {
        SocialManager.OnFacebookFriendsPicUpdate += OnPicUpdate;
    }

    private void OnDestroy()
    {
        SocialManager.OnFacebookFriendsPicUpdate -= OnPicUpdate;
    }

    // Use this for initialization
    void Start ()
    {
        GetComponent<Toggle>().onValueChanged.AddListener(ToggleFriend);

        if (Facebook.Unity.FB.IsLoggedIn)
            GetFriend();

    }

    void GetFriend()
    {
        avatar.sprite       = friend.avatar;
        
        // The fitter takes width over height, so a 200x100 sprite gives a ratio of 2.
        if(avatar.GetComponent<AspectRatioFitter>() != null && friend.avatar != null)
            avatar.GetComponent<AspectRatioFitter>().aspectRatio = friend.avatar.rect.width / friend.avatar.rect.height;
        avatarContainer.SetActive(true);
        loading.SetActive(false);
    }

    private void OnPicUpdate(FacebookFriend f)
    {
        // Every row receives every update, and only the row whose friend matches refreshes.
        if (f == friend)
            GetFriend();
    }

    public void ToggleFriend(bool isOn)
    {
        if(list != null)
        {
            // The Contains checks keep recipients free of duplicates and make removal a no-op when
            // the friend is absent.
            if (isOn && !list.recipients.Contains(friend))
                list.recipients.Add(friend);
            if (!isOn && list.recipients.Contains(friend))
                list.recipients.Remove(friend);

            list.UpdateSendButton();
        }

        // The background follows the toggle even when no list is set.
        backGround.sprite = isOn ? onBG : offBG;
    }
}
