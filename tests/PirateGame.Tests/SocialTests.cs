using System.Collections.Generic;
using System.Linq;
using Facebook.Unity;
using PlayFab;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class SocialTests : GameTest
{
    readonly List<string> log = new List<string>();
    Transform canvas;

    public SocialTests() { Host.log = log.Add; }

    /// <summary>The social panels in a scene with the GameData hub; the player logs in to the backend as the splash does.</summary>
    void Start()
    {
        PlayFabBackend.SetCurrency("CO");
        PlayFabBackend.SetCurrency("GE");
        PlayFabBackend.AddPlayer("BOB", "Bob Friend", "fb-bob");
        PlayFabBackend.AddPlayer("CID", "Cid Friend", "fb-cid");
        Host.RegisterScene("Social", () => { Object.Instantiate(Prefabs.GameData()); canvas = Scenes.SocialScene(); });
        Host.LoadScene("Social");
        Host.Frame();
        PlayFabManager.instance.Login();
        Host.Frames(5);
    }

    /// <summary>The test's own Facebook user logs in through the inbox's connect button.</summary>
    void ConnectFacebook()
    {
        FacebookTestUser.LogIn("fb-ann", "Ann Player", new[] { ("fb-bob", "Bob Friend"), ("fb-cid", "Cid Friend") });
        Click("OpenMessages");
        Host.Frames(2);
        Click("FbConnect");
        PlayFabBackend.SetFacebookUser(AccessToken.CurrentAccessToken.TokenString, "fb-ann", "Ann Player");
        Host.Frames(10);
    }

    T Ui<T>(string path) where T : Component { return canvas.Find(path).GetComponent<T>(); }

    static void Click(string name) { Assert.Equal("ok", Program.Run("click " + name)); }

    [Fact]
    public void FacebookLoginLinksTheAccountAndListsFriendsWithTheirBackendIds()
    {
        Start();
        int connects = 0, pictures = 0;
        SocialManager.OnFacebookConnect += () => connects++;
        SocialManager.OnFacebookFriendsPicUpdate += f => pictures++;
        ConnectFacebook();
        Assert.Equal(1, connects);
        var friends = SocialManager.Instance.friends;
        Assert.Equal(new[] { "fb-ann", "fb-bob", "fb-cid" }, friends.Select(f => f.facebookID));
        Assert.True(friends[0].isMe);
        Assert.Equal(GameData.instance.playerID, friends[0].ID);
        Assert.Equal("CID", SocialManager.Instance.GetFriend("CID").ID);
        Assert.Equal("Cid Friend", SocialManager.Instance.GetFriend("CID").playerName);
        Assert.Equal(3, pictures);
        Assert.All(friends, f => Assert.NotNull(f.avatar));
        Assert.Empty(Host.Errors);
    }

    static string Me { get { return GameData.instance.playerID; } }

    static Dictionary<string, string> Group(string playFabId)
    {
        return PlayFabBackend.Groups["Messages_" + playFabId].Data.ToDictionary(d => d.Key, d => d.Value.Value);
    }

    void PickBobAndSend()
    {
        Click("AskLives");
        var bob = Object.FindObjectsOfType<FacebookFriendElement>().Single(e => e.playerName.text == "Bob Friend");
        Assert.Equal(2, Object.FindObjectsOfType<FacebookFriendElement>().Length);
        Assert.False(Ui<Button>("FriendListPanel/SendRequest").IsInteractable());
        bob.GetComponent<Toggle>().isOn = true;
        Click("SendRequest");
        Host.Frames(3);
    }

    [Fact]
    public void ALifeRequestGoesIntoTheCheckedFriendsInboxWithAPopupAndANotification()
    {
        Start();
        ConnectFacebook();
        PlayFabBackend.AddSharedGroupMembers("Messages_BOB", "BOB", Me);
        PickBobAndSend();
        var sent = JsonUtility.FromJson<MessageContent>(Group("BOB")["LifeRequest-" + Me]);
        Assert.Equal(("LifeRequest", Me, "BOB", "Ann Player"), (sent.msg, sent.fromId, sent.toId, sent.displayName));
        Assert.Equal("Request sent!", Popup.instance.title.text);
        Assert.True(Popup.instance.popupWindow.activeSelf);
        Assert.Contains("FB.AppRequest \"Can you send me a life?\" to fb-bob", log);
        Assert.False(Ui<FacebookFriendList>("FriendListPanel").gameObject.activeSelf);
    }

    [Fact]
    public void OnlyMembersOfAFriendsGroupMayWriteIntoIt()
    {
        Start();
        ConnectFacebook();
        PlayFabBackend.AddSharedGroupMembers("Messages_BOB", "BOB");
        PickBobAndSend();
        Assert.Empty(Group("BOB"));
        Assert.Contains(log, l => l == "Error sending msg : /Client/UpdateSharedGroupData: Only members of the group can update its data");
    }
}
