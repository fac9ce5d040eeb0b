// The social side of the title: another player, Bob, whose life request waits in this player's inbox.
using PlayFab;
using UnityEngine;

public static partial class Backend
{
    /// <summary>This device's player: the first account a new backend makes.</summary>
    const string Player = "0000000000000001";

    static partial void ConfigureSocial()
    {
        PlayFabBackend.AddPlayer("BOB", "Bob", "fb-bob");
        PlayFabBackend.AddSharedGroupMembers("Messages_" + Player, Player, "BOB");
        var request = new MessageContent { fromId = "BOB", toId = Player, msg = "LifeRequest", displayName = "Bob", key = "LifeRequest-BOB" };
        PlayFabBackend.SetSharedGroupData("Messages_" + Player, request.key, JsonUtility.ToJson(request));
    }
}
