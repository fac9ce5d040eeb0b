using BestHTTP.JSON;
using UnityEngine;
using UnityEngine.UI;
#if UNITY_ADS
using UnityEngine.Advertisements;
#endif
using DG.Tweening;
using I2.Loc;
using Facebook.Unity;
using UnityEngine.Purchasing;

public class Rank : MonoBehaviour
{

	public Color goldColor;
	public Color silverColor;
	public Color bronzeColor;
	public Color playerColor;
	public Color otherColor;
	public Text playerName;
	public Text time;
	public Text rankNb;
	public Image background;
	public Image border;
	public GameObject avatarContainer;
	public Image avatar;
	public Image characterImg;
	public int characterNumber;
	public FacebookFriend friend;

	public string facebookID = "";
	public string ID = "";

	void Awake ()
	{
	}

	void OnEnable ()
	{
		Init ();
	}
	
	public void Init()
	{
		SocialManager.OnFacebookFriendsPicUpdate += OnPicUpdate;
		SocialManager.OnFacebookFriendsUpdate += OnFriendsUpdate;

		if (FB.IsLoggedIn)
		{
			OnFriendsUpdate();
		}

		if (StoreManager.instance != null)
		{
			characterImg.sprite = StoreManager.instance.GetCharacter(characterNumber).icon;
			characterImg.gameObject.SetActive(true);
		}
		
	}

	void OnDisable ()
	{
		SocialManager.OnFacebookFriendsPicUpdate -= OnPicUpdate;
		SocialManager.OnFacebookFriendsUpdate -= OnFriendsUpdate;
		characterImg.gameObject.SetActive(false);
	}

	void OnFriendsUpdate()
	{
		friend = SocialManager.Instance.GetFriend(ID);
		if (friend != null && playerName != null)
		{
			playerName.text = friend.playerName;
		}
		GetFriend();
	}

	private void OnPicUpdate(FacebookFriend f)
	{
		if (f == friend)
		{
			GetFriend();
		}
	}

	private void GetFriend()
	{
		if (friend != null && friend.avatar != null && avatar != null)
		{
			avatar.sprite = friend.avatar;
			if (avatar.GetComponent<AspectRatioFitter>() != null)
			{
				avatar.GetComponent<AspectRatioFitter>().aspectRatio = friend.avatar.rect.width / friend.avatar.rect.height;
			}
			avatarContainer.SetActive(true);
		}
	}
}
