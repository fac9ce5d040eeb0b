/*
 * Shows one inbox message and carries out the reply to it. Start fills the title and description
 * from content, looks up the sender among SocialManager friends, and picks icons and background
 * from keywords in content.msg. The avatar pops in with a DOTween bounce once a picture is known,
 * either at Start or when SocialManager reports a picture update. ProcessMsg answers through
 * PlayFab shared group data: a LifeRequest or WorldUnlockRequest gets a matching response written
 * to the sender's Messages_ group, and a WorldUnlockResponse records the sender as a helper for
 * that world. In these cases the key is then removed from the player's own Messages_ group, and
 * DisableMsg drops the message from Messagerie and dims the item.
 */
using System.Collections.Generic;
using PlayFab;
using PlayFab.ClientModels;
using PlayFab.Json;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using I2.Loc;

public class Message : MonoBehaviour {

	public Text msgTitle;
	public Text msgDesc;
	public Image msgBackground; 
	public Image avatar;
	public GameObject avatarContainer;
	public Image avatarBg;
	public GameObject loading;
	public GameObject heartIcon;
	public GameObject mapIcon;

	public Sprite requestBG;
	public Sprite offeringBG;
	public Sprite validBG;

	public Image check;

	/// <summary>
	/// Sender resolved from content.fromId; it stays null while SocialManager does not know that
	/// player, and ProcessMsg then only deletes the message.
	/// </summary>
	private FacebookFriend friend;

	/// <summary>
	/// foundFriend stops further lookups once the sender is known; foundPic tells InitVisual to
	/// show the avatar already at Start.
	/// </summary>
	public bool foundPic;
	public bool foundFriend;

	public MessageContent content;

	void Awake() {
		SocialManager.OnFacebookFriendsPicUpdate += OnPicUpdate;
		SocialManager.OnFacebookFriendsUpdate += OnFriendsUpdate;
	}

	void OnDestroy() {
		SocialManager.OnFacebookFriendsPicUpdate -= OnPicUpdate;
		SocialManager.OnFacebookFriendsUpdate -= OnFriendsUpdate;
	}

	void Start() {
		// Spawn and Despawn animation
		avatarContainer.transform.DOKill();
		// The container starts at zero scale so ShowPic can grow it to full size.
		avatarContainer.transform.localScale = Vector3.zero;

		msgTitle.text = content.displayName;
		// World unlock messages carry a suffix, e.g. WorldUnlockRequest-3, so they are matched
		// with Contains and shown with a fixed translated term; any other msg is used directly as
		// the term key.
		if (content.msg != string.Empty)
		{
			if (content.msg.Contains("WorldUnlockRequest"))
			{
				msgDesc.text = ScriptLocalization.WorldUnlockRequest;
			}
			else if (content.msg.Contains("WorldUnlockResponse"))
			{
				msgDesc.text = ScriptLocalization.WorldUnlockResponse;
			}
			else
			{
				msgDesc.text = LocalizationManager.GetTermTranslation(content.msg);
			}
		}
		// Called directly so that a sender already loaded before this message spawned is found
		// without waiting for the event.
		OnFriendsUpdate();

		InitVisual();
	}

	private void OnFriendsUpdate() {
		if (!foundFriend) {
			friend = SocialManager.Instance.GetFriend(content.fromId);

			if (friend != null) {
				foundFriend = true;
			}

			if (friend != null && friend.avatar != null) {
				foundPic = true;
				avatar.sprite = friend.avatar;
				loading.SetActive (false);
			}
		}
	}

	void InitVisual() {
		// The checks are independent, e.g. WorldUnlockRequest-3 gets the map icon and request
		// background, while LifeResponse gets the heart icon and offering background; if msg
		// contains both Request and Response, the later check wins.
		if (content.msg.Contains("Life")) {
			heartIcon.SetActive (true);
		}

		if (content.msg.Contains("World")) {
			mapIcon.SetActive (true);
		}

		if (content.msg.Contains("Request")) {
			msgBackground.sprite = requestBG;
		}

		if (content.msg.Contains("Response")) {
			msgBackground.sprite = offeringBG;
		}

		if (foundPic) {
			// loading stays visible while the scale tween runs, and ShowPic hides it when the
			// tween completes.
			loading.SetActive (true);
			ShowPic ();
		}
	}

	void ShowPic() {
		avatarContainer.transform.DOScale(Vector3.one, 1f).SetEase(Ease.OutBounce).OnComplete(() => {
			loading.SetActive(false);
		});
	}

	void OnPicUpdate(FacebookFriend f) {
		// Compared by reference with the friend found in OnFriendsUpdate, so pictures for other
		// friends, or ones arriving before the sender is found, are ignored.
		if (f == friend) {
			foundPic = true;
			avatar.sprite = f.avatar;
			ShowPic();
		}
	}

	public void ProcessMsg() {
		// Without a PlayFab session nothing is sent and the message stays active.
		if (!PlayFabClientAPI.IsClientLoggedIn()) {
			return;
		}

		// Removes this message's key from the player's own Messages_ group; it runs after each
		// reply, or alone when there is no sender to answer.
		UpdateSharedGroupDataRequest suppRequest = new UpdateSharedGroupDataRequest
		{
			KeysToRemove = new List<string>
			{
				content.key
			},
			SharedGroupId = "Messages_" + GameData.instance.playerID,
		};

		if (friend == null || friend.facebookID == null) {
			PlayFabClientAPI.UpdateSharedGroupData (suppRequest, 
				response => 
				{
					DisableMsg();
				}, 
				null,
				null);
			return;
		}
			
		List<string> fbId = new List<string>();
		fbId.Add(friend.facebookID);

		MessageContent msgContent = new MessageContent ();
		msgContent.fromId = GameData.instance.playerID;
		msgContent.toId = friend.ID;
		if (GameData.instance.userInfo.AccountInfo.FacebookInfo != null) {
			msgContent.displayName = GameData.instance.userInfo.AccountInfo.FacebookInfo.FullName;
		}

		// The reply goes into the sender's group under a key built from this player's ID, so a
		// later reply of the same type from this player writes to the same key.
		UpdateSharedGroupDataRequest request = new UpdateSharedGroupDataRequest
		{
			SharedGroupId = "Messages_" + friend.ID,
			Permission = UserDataPermission.Private
		};

		// Exact match: the response is written first, and the notification and the removal of the
		// request happen only after that write succeeds.
		if (content.msg == "LifeRequest") {
			msgContent.msg = "LifeResponse";
			msgContent.key = "LifeResponse-" + GameData.instance.playerID;

			request.Data = new Dictionary<string, string> {
				{ msgContent.key, JsonWrapper.SerializeObject(msgContent) }
			};

			PlayFabClientAPI.UpdateSharedGroupData (request, success => {
				SocialManager.Instance.FriendNotification(ScriptLocalization.LifeResponse, fbId);

				PlayFabClientAPI.UpdateSharedGroupData (suppRequest, 
					response => 
					{
						DisableMsg();
					}, 
					null,
					null);

				DisableMsg();
			},
				null,
				null);
		}

		else if (content.msg.Contains ("WorldUnlockRequest")) {
			// The world number is the second dash-separated part, e.g. WorldUnlockRequest-3 gives
			// 3, and it is carried into the response text.
			string worldNb = content.msg.Split ('-') [1];

			msgContent.msg = "WorldUnlockResponse-" + worldNb;
			msgContent.key = "WorldUnlockResponse-" + GameData.instance.playerID;

			request.Data = new Dictionary<string, string> {
				{ msgContent.key, JsonWrapper.SerializeObject(msgContent) }
			};

			PlayFabClientAPI.UpdateSharedGroupData (request, success => {

				PlayFabClientAPI.UpdateSharedGroupData (suppRequest, 
					response => 
					{
						SocialManager.Instance.FriendNotification(ScriptLocalization.WorldUnlockResponse, fbId);
						DisableMsg();
					}, 
					null,
					null);
			}, 
				null, 
				null);
		}

		else if (content.msg.Contains("WorldUnlockResponse")) {
			string worldNb = content.msg.Split('-')[1];
			// Loads the world's first level, e.g. 3-1, whose helperFriends list counts who helped
			// unlock that world.
			LevelSaveData lev = GameData.instance.LoadLevel(GameData.instance.gameSave, worldNb + "-1");

			PlayFabClientAPI.UpdateSharedGroupData (suppRequest, 
				response => 
				{
					// Each sender counts once, and from the third distinct helper on the level is
					// marked bought; for every new helper the messagerie panel closes, the level
					// UI is shown and the level is saved.
					if (!lev.helperFriends.Contains(friend.facebookID)) {
						lev.helperFriends.Add(friend.facebookID);
						if (lev.helperFriends.Count >= 3) {
							lev.bought = true;
						}
						
						Messagerie.instance.messageriePanel.GetComponent<Animator>().Play("Required_close");
						WorldMapUI.Instance.ShowLevelUI(lev, GameData.instance.GetLevelByName(worldNb + "-1"));
						GameData.instance.SaveLevel(lev, worldNb + "-1", true);
					}

					DisableMsg();
				}, 
				null,
				null);
		}
		else
		{
			// Unrecognised messages are only hidden locally; their key stays in the shared group.
			DisableMsg();
		}
	}

	void DisableMsg()
	{
		// Removes the message from Messagerie by its key, then leaves the item visible but dimmed
		// and no longer clickable, where those components exist.
		Messagerie.instance.DeleteMsg(content.key);

		if(GetComponent<Button>() != null)
		{
			GetComponent<Button>().interactable = false;
		}

		if(GetComponent<CanvasGroup>() != null)
		{
			GetComponent<CanvasGroup>().alpha = 0.7f;
		}
	}
}
