/*
 * Plain data for one friend entry: ids, display name, avatar sprite and an isMe flag.
 */
using UnityEngine;

public class FacebookFriend
{
	public string facebookID;
	public string ID;
	public string playerName;
	public Sprite avatar;
	public bool isMe;
}
