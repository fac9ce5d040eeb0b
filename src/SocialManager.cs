/*
 * Persistent singleton that links Facebook to the PlayFab login and keeps the player's friends
 * list. Facebook is initialised in Awake, and once it is initialised and logged in it hands over
 * to PlayFabManager.LoginFacebook. UpdateFacebookFriends asks Facebook for friends and puts the
 * player first. It then matches each friend against PlayFab's friend list to fill in PlayFab IDs,
 * swaps in the new list and raises OnFacebookFriendsUpdate. A picture request is then sent for
 * each friend, and each reply raises OnFacebookFriendsPicUpdate. The static actions let other
 * objects react to connect, logout and these updates.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Facebook.Unity;
using PlayFab;
using PlayFab.ClientModels;

public class SocialManager : MonoBehaviour
{
	public static SocialManager Instance;

	public static Action OnFacebookConnect;
	public static Action OnFacebookLogOut;
	public static Action OnFacebookFriendsUpdate;
	public static Action<FacebookFriend> OnFacebookFriendsPicUpdate;

	public List<FacebookFriend> friends = new List<FacebookFriend>();

	public string inviteMessage = "Come and play with me!";
	public string shareLink = "https://fb.me/APP_LINK_ID";
	public string shareTitle = "Pirate Game";

	void Awake()
	{
		// A second copy, such as one from reloading the scene that holds it, destroys itself
		// before touching FB, so only the first instance initialises Facebook.
		if (Instance == null)
		{
			Instance = this;
		}
		else if (Instance != this)
		{
			Destroy(gameObject);
			return;
		}
		DontDestroyOnLoad(gameObject);

		if (!FB.IsInitialized)
			FB.Init(OnInitComplete);
	}

	void OnInitComplete()
	{
		FB.ActivateApp();
		// An existing Facebook session resumes the PlayFab login without asking the user.
		if (FB.IsLoggedIn)
			PlayFabManager.instance.LoginFacebook();
	}

	public void LoginFB()
	{
		FB.LogInWithReadPermissions(new List<string> { "public_profile", "user_friends" }, OnLogin);
	}

	void OnLogin(ILoginResult result)
	{
		if (FB.IsLoggedIn)
			PlayFabManager.instance.LoginFacebook(result);
		else
			Debug.Log("Facebook login cancelled");
	}

	public void LogoutFB()
	{
		FB.LogOut();
		friends.Clear();
		if (OnFacebookLogOut != null) OnFacebookLogOut();
	}

	public void InviteFriends()
	{
		FB.AppRequest(inviteMessage, null, null, null, null, "", shareTitle, result => Debug.Log("Invite : " + result.RawResult));
	}

	public void FeedShare()
	{
		FB.FeedShare(link: new Uri(shareLink), linkName: shareTitle, callback: result => Debug.Log("Share : " + result.RawResult));
	}

	public void FriendNotification(string text, List<string> facebookIds)
	{
		if (FB.IsLoggedIn && facebookIds != null && facebookIds.Count > 0)
			FB.AppRequest(text, facebookIds, null, null, null, "", shareTitle, result => Debug.Log("Notification : " + result.RawResult));
	}

	public FacebookFriend GetFriend(string playFabId)
	{
		// Returns null when no friend carries that PlayFab ID.
		return friends.Find(f => f.ID == playFabId);
	}

	public void UpdateFacebookFriends()
	{
		if (!FB.IsLoggedIn)
			return;
		FB.API("/me/friends", HttpMethod.GET, result =>
		{
			if (result.Error != null || result.ResultDictionary == null)
				return;
			// Built in a new list and assigned only once PlayFab answers, so friends keeps the old
			// list meanwhile and is never seen half filled.
			List<FacebookFriend> newFriends = new List<FacebookFriend>();
			newFriends.Add(new FacebookFriend {
				facebookID = AccessToken.CurrentAccessToken.UserId,
				ID = GameData.instance.playerID,
				playerName = GameData.instance.userInfo.AccountInfo.TitleInfo.DisplayName,
				isMe = true
			});
			foreach (object o in (List<object>)result.ResultDictionary["data"])
			{
				Dictionary<string, object> node = (Dictionary<string, object>)o;
				newFriends.Add(new FacebookFriend { facebookID = (string)node["id"], playerName = (string)node["name"] });
			}
			PlayFabClientAPI.GetFriendsList(new GetFriendsListRequest { IncludeFacebookFriends = true }, friendsResult =>
			{
				foreach (FriendInfo info in friendsResult.Friends)
				{
					// Friends are matched by Facebook ID, and Facebook friends with no PlayFab
					// match are left without an assigned ID.
					FacebookFriend f = info.FacebookInfo == null ? null : newFriends.Find(x => x.facebookID == info.FacebookInfo.FacebookId);
					if (f != null) f.ID = info.FriendPlayFabId;
				}
				friends = newFriends;
				if (OnFacebookFriendsUpdate != null) OnFacebookFriendsUpdate();
				foreach (FacebookFriend f in friends)
					LoadPicture(f);
			}, error => Debug.Log(error.GenerateErrorReport()));
		});
	}

	void LoadPicture(FacebookFriend friend)
	{
		// redirect=false makes the Graph API answer with JSON describing the picture rather than
		// with the image itself.
		FB.API("/" + friend.facebookID + "/picture?type=square&redirect=false", HttpMethod.GET, result =>
		{
			if (result.Error != null || result.ResultDictionary == null)
				return;
			Dictionary<string, object> data = (Dictionary<string, object>)result.ResultDictionary["data"];
			int width = Convert.ToInt32(data["width"]), height = Convert.ToInt32(data["height"]);
			friend.avatar = Sprite.Create(new Texture2D(width, height), new Rect(0, 0, width, height), new Vector2(0.5f, 0.5f));
			if (OnFacebookFriendsPicUpdate != null) OnFacebookFriendsPicUpdate(friend);
		});
	}
}
