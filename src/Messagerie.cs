/*
 * Keeps an in-game mailbox in step with a PlayFab shared group named "Messages_" plus the player
 * ID. CheckMails fetches that group, stores its data in PlayFabManager.instance.messages and calls
 * UpdateMessages. UpdateMessages destroys entries queued for deletion, spawns a Message object for
 * each new key, refreshes the online, offline and empty panels and the notification badge, then
 * raises OnMessageUpdated. A coroutine started in Start repeats the check while an instance
 * exists, and DeleteMsg forces an immediate check. The static instance is set in Awake and cleared
 * in OnDestroy.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using System;
using System.Collections;
using System.Collections.Generic;
using PlayFab.ClientModels;
using Facebook.Unity;
using PlayFab.Json;

public class Messagerie : MonoBehaviour {

	public static Messagerie instance;

	public GameObject messageriePanel;
	public GameObject msgPrefab;
	public Transform container;
	public GameObject offLinePanel;
	public GameObject onLinePanel;
	public GameObject noMsgPanel;
	public static Action OnMessageUpdated;

	/// <summary>
	/// Displayed Message components, keyed by their shared-group key, so a key already present is
	/// never spawned twice.
	/// </summary>
	public Dictionary<string, Message> messages = new Dictionary<string, Message>();

	/// <summary>
	/// Keys queued by DeleteMsg. Each one is destroyed on the next UpdateMessages and leaves the
	/// queue once a fetched response no longer contains it.
	/// </summary>
	public List<string> messagesToDelete = new List<string>();
	private int _mailCount;


	public int mailsCount
	{
		get { return _mailCount; }

		set
		{
			// The setter acts only on a change: it updates the badge text, and on an increase it
			// punches the bubble's scale and plays its sound if the bubble is active. For example,
			// 2 to 3 animates, while 3 to 2 only changes the text.
			if (value != mailsCount)
			{
				if (notifText != null)
				{
					notifText.text = value.ToString();
				}

				// Animation
				if (value > mailsCount)
				{
					notifBubble.transform.DOPunchScale(Vector3.one*0.5f, 0.5f, 10, 1).SetEase(Ease.OutQuad);
					if (notifBubble.GetComponent<AudioSource>() != null && notifBubble.activeInHierarchy)
					{
						notifBubble.GetComponent<AudioSource>().Play();
					}
				}
				_mailCount = value;
			}
		}
	}

	public bool newMails;

	public bool isVisible;

	public GameObject notifIcon;
	public GameObject notifBubble;
	public Text notifText;

	/// <summary>
	/// Time.time when a request last went out; a CheckRoutine tick skips its check if one ran
	/// within the last 15 seconds.
	/// </summary>
	private float lastTimeCheck;

	void Awake()
	{
		instance = this;
		if (messagesToDelete == null)
		{
			messagesToDelete = new List<string>();
		}
	}

	void OnDestroy()
	{
		if (instance == this)
		{
			instance = null;
		}
		StopAllCoroutines();
	}

	public void OpenMessages()
	{
		CheckMails();
		messageriePanel.SetActive(true);
	}

	void Start()
	{
		StartCoroutine(CheckRoutine());
		CheckMails();
	}

	void Show()
	{
		// Runs only while the icon is hidden. Icon and bubble both start at zero scale, the icon
		// grows first, and the bubble grows and plays its sound when the icon tween completes.
		if (notifIcon != null && !notifIcon.activeInHierarchy)
		{
			notifIcon.transform.DOKill();
			notifIcon.transform.localScale = Vector3.zero;
			if (notifBubble != null)
			{
				notifBubble.transform.localScale = Vector3.zero;
			}
			notifIcon.SetActive(true);
			notifIcon.transform.DOScale(Vector3.one, 0.5f).SetEase(Ease.OutElastic).OnComplete(()=>
			{
				if (notifBubble != null)
				{
					notifBubble.transform.DOScale(Vector3.one, 0.5f).SetEase(Ease.OutElastic);
					if (notifBubble.GetComponent<AudioSource>() != null)
					{
						notifBubble.GetComponent<AudioSource>().Play();
					}
				}
			});
		}
	}
	void Hide()
	{
		if (notifIcon != null && notifIcon.activeInHierarchy)
		{
			// DOKill stops any running Show tween so the shrink does not fight it; the icon is
			// deactivated only in the completion callback.
			notifIcon.transform.DOKill();
			notifIcon.transform.DOScale(Vector3.zero, 0.5f).SetEase(Ease.OutElastic).OnComplete(()=>
			{
				notifIcon.transform.localScale = Vector3.zero;
				notifIcon.SetActive(false);
				if (notifBubble != null)
				{
					notifBubble.transform.localScale = Vector3.zero;
				}
			});
		}
	}
	public void UpdateMessages()
	{
		if (instance == null)
		{
			StopAllCoroutines();
			return;
		}
		if (messages == null)
		{
			messages = new Dictionary<string, Message>();
		}
		if (messagesToDelete == null)
		{
			messagesToDelete = new List<string>();
		}
		//CleanUp
		if (messagesToDelete != null && messages != null)
		{
			// A queued key is destroyed and dropped from messages only while its object still
			// exists; the key itself stays queued until CheckMails prunes it.
			for (int i = 0; i < messagesToDelete.Count; i++)
			{
				if (messages.ContainsKey(messagesToDelete[i]) && messages[messagesToDelete[i]].gameObject != null)
				{
					Destroy(messages[messagesToDelete[i]].gameObject);
					messages.Remove(messagesToDelete[i]);
				}
			}
		}
		if (PlayFabManager.instance != null && PlayFabManager.instance.messages != null && messages != null)
		{
			foreach (string k in PlayFabManager.instance.messages.Keys)
			{
				// Only keys not yet displayed and with a non-null JSON value are added. A value
				// that deserializes to null is skipped and retried on the next update.
				if (k != null && !messages.ContainsKey(k) && PlayFabManager.instance.messages[k].Value != null)
				{
					MessageContent content = JsonWrapper.DeserializeObject<MessageContent>(PlayFabManager.instance.messages[k].Value);
					if (content != null)
					{
						Message newMsg = CreateMsgObject(content);
						messages.Add(k, newMsg);
					}
				}
			}
		}
		PopulateMails();

		//Updating mails count
		if (messages != null)
		{
			mailsCount = messages.Count;
		}

		if (notifText != null)
		{
			notifText.text = mailsCount.ToString();
		}

		// The activeInHierarchy checks stop Show and Hide from restarting their tweens on every
		// update; the icon appears above zero mails and hides at zero.
		if (mailsCount > 0 && notifIcon != null && !notifIcon.activeInHierarchy)
		{
			Show();
		}
		if (notifIcon != null && notifIcon.activeInHierarchy && mailsCount==0)
		{
			Hide();
		}

		//ACTION CALLBACK
		if(OnMessageUpdated != null)
		{
			OnMessageUpdated();
		}
	}

	void PopulateMails()
	{
		if(instance == null)
		{
			return;
		}
		if(onLinePanel != null)
		{
			// The online panel needs a Facebook login and at least one fetched entry. The empty
			// panel uses the displayed count, and the offline panel shows whenever Facebook is
			// logged out.
			onLinePanel.SetActive(FB.IsLoggedIn && PlayFabManager.instance != null && PlayFabManager.instance.messages != null && PlayFabManager.instance.messages.Count >0);
		}

		if(noMsgPanel != null)
		{
			noMsgPanel.SetActive(FB.IsLoggedIn && messages.Count == 0);
		}

		if(offLinePanel != null)
		{
			offLinePanel.SetActive(!FB.IsLoggedIn);
		}
	}

	Message CreateMsgObject(MessageContent content)
	{
		// The prefab is spawned at this object's position, then reparented into container as the
		// last child with its local rotation and scale reset.
		var go = Instantiate(msgPrefab,this.transform.position,Quaternion.identity);
		go.transform.SetParent(container);
		go.transform.SetAsLastSibling();
		go.transform.localEulerAngles = Vector3.zero;
		go.transform.localScale = Vector3.one;
		Message msg = go.GetComponent<Message>();
		msg.content = content;
		return msg;
	}

	public void FbConnect()
	{
		SocialManager.Instance.LoginFB();
	}

	public void DeleteMsg(string key)
	{
		// Duplicate keys are ignored, so repeated taps on one message queue it once and trigger a
		// single check.
		if (!messagesToDelete.Contains(key))
		{
			messagesToDelete.Add(key);
			CheckMails();
		}
	}

	//Check Mails
	IEnumerator CheckRoutine()
	{
		// The first check comes after 5 seconds, then one every 15 seconds; the loop ends when
		// instance is cleared.
		yield return new WaitForSeconds(5f);
		CheckMails();
		while (instance != null)
		{
			if(Time.time - lastTimeCheck >= 15f)
			{
				CheckMails();
			}
			yield return new WaitForSeconds(15f);
		}
	}
	void CheckMails()
	{
		// No request is made and lastTimeCheck is not stamped unless the PlayFab client is logged
		// in.
		if (PlayFab.PlayFabClientAPI.IsClientLoggedIn())
		{
			lastTimeCheck = Time.time;
			GetSharedGroupDataRequest sgd = new GetSharedGroupDataRequest();
			sgd.GetMembers = true;
			sgd.SharedGroupId = "Messages_" + GameData.instance.playerID;

			PlayFab.PlayFabClientAPI.GetSharedGroupData(sgd, messResponse =>
			{

				PlayFabManager.instance.messages = messResponse.Data;
				// Set from the currently displayed count before UpdateMessages rebuilds it.
				mailsCount = messages.Count;
				if (instance != null)
				{
					UpdateMessages();
				}
				// This runs after UpdateMessages, so queued objects are destroyed first. A key
				// stays queued only while the server still returns it, and null Data empties the
				// whole queue.
				messagesToDelete.RemoveAll(k => messResponse.Data == null || !messResponse.Data.ContainsKey(k));
			},
			messError => {
				// On error the display is still refreshed from the last stored data.
				if (instance != null)
				{
					UpdateMessages();
				}
			});
		}
	}
}
