// Stand-in for the PlayFab client SDK's request and result models: only the fields the game reads or writes
// (public fields, as in the SDK), plus what the stand-in backend fills in lists.
using System.Collections.Generic;

namespace PlayFab.ClientModels
{
    /// <summary>
    /// Only Latest exists here; the SDK's enum also has Live and Specific.
    /// </summary>
    public enum CloudScriptRevisionOption { Latest }

    public enum UserDataPermission { Private, Public }

    public class LoginWithCustomIDRequest { public string TitleId; public bool? CreateAccount; public string CustomId; }
    public class LoginWithFacebookRequest { public string TitleId; public string AccessToken; }
    public class LoginResult { public string PlayFabId; public bool NewlyCreated; }

    public class LinkCustomIDRequest { public string CustomId; public bool? ForceLink; }
    public class LinkCustomIDResult { }
    public class LinkFacebookAccountRequest { public string AccessToken; public bool? ForceLink; }
    public class LinkFacebookAccountResult { }

    public class GetPlayerCombinedInfoRequest { public GetPlayerCombinedInfoRequestParams InfoRequestParameters; }

    public class GetPlayerCombinedInfoRequestParams
    {
        public bool GetCharacterInventories;
        public bool GetCharacterList;
        public bool GetPlayerStatistics;
        public bool GetTitleData;
        public bool GetUserAccountInfo;
        public bool GetUserData;
        public bool GetUserInventory;
        public bool GetUserVirtualCurrency;
    }

    public class GetPlayerCombinedInfoResult { public GetPlayerCombinedInfoResultPayload InfoResultPayload; }

    public class GetPlayerCombinedInfoResultPayload
    {
        public UserAccountInfo AccountInfo;
        public List<CharacterInventory> CharacterInventories;
        public List<CharacterResult> CharacterList;
        public List<StatisticValue> PlayerStatistics;
        public Dictionary<string, string> TitleData;
        public Dictionary<string, UserDataRecord> UserData;
        public uint UserDataVersion;
        public List<ItemInstance> UserInventory;
        public Dictionary<string, UserDataRecord> UserReadOnlyData;
        public uint UserReadOnlyDataVersion;
        public Dictionary<string, int> UserVirtualCurrency;
        public Dictionary<string, VirtualCurrencyRechargeTime> UserVirtualCurrencyRechargeTimes;
    }

    public class UserAccountInfo { public string PlayFabId; public string Username; public UserFacebookInfo FacebookInfo; public UserTitleInfo TitleInfo; }
    public class UserFacebookInfo { public string FacebookId; public string FullName; }
    public class UserTitleInfo { public string DisplayName; }
    public class UserDataRecord { public string Value; }
    public class ItemInstance { public string ItemId; public string ItemInstanceId; }
    public class CharacterResult { public string CharacterId; public string CharacterName; public string CharacterType; }
    public class CharacterInventory { public string CharacterId; public List<ItemInstance> Inventory; }
    public class StatisticValue { public string StatisticName; public int Value; }
    public class VirtualCurrencyRechargeTime { }

    public class UpdateUserTitleDisplayNameRequest { public string DisplayName; }
    public class UpdateUserTitleDisplayNameResult { }

    public class GetUserInventoryRequest { }
    public class GetUserInventoryResult { public List<ItemInstance> Inventory; public Dictionary<string, int> VirtualCurrency; }

    public class GetCatalogItemsRequest { public string CatalogVersion; }
    public class GetCatalogItemsResult { public List<CatalogItem> Catalog; }

    public class CatalogItem
    {
        public string ItemId;
        public Dictionary<string, uint> VirtualCurrencyPrices;
        public string CustomData;
        public CatalogItemBundleInfo Bundle;
        /// <summary>
        /// The public SDK has no UsageCount on CatalogItem; it keeps the count under a Consumable
        /// field. Here the count sits on the item itself and is internal, so game code never sees
        /// it, and only PlayFabBackend.AddCatalogItem sets it.
        /// </summary>
        internal int? UsageCount;
    }

    public class CatalogItemBundleInfo { public Dictionary<string, uint> BundledVirtualCurrencies; }

    public class ExecuteCloudScriptRequest
    {
        public string FunctionName;
        public object FunctionParameter;
        public bool? GeneratePlayStreamEvent;
        public CloudScriptRevisionOption? RevisionSelection;
    }

    public class ExecuteCloudScriptResult { }

    public class GetSharedGroupDataRequest { public string SharedGroupId; public bool? GetMembers; }
    public class GetSharedGroupDataResult { public Dictionary<string, SharedGroupDataRecord> Data; public List<string> Members; }
    public class SharedGroupDataRecord { public string Value; }
    public class CreateSharedGroupRequest { public string SharedGroupId; }
    public class CreateSharedGroupResult { }

    public class UpdateSharedGroupDataRequest
    {
        public string SharedGroupId;
        public Dictionary<string, string> Data;
        public List<string> KeysToRemove;
        public UserDataPermission? Permission;
    }

    public class UpdateSharedGroupDataResult { }

    public class AddUserVirtualCurrencyRequest { public int Amount; public string VirtualCurrency; }
    public class SubtractUserVirtualCurrencyRequest { public int Amount; public string VirtualCurrency; }
    public class ModifyUserVirtualCurrencyResult { public int Balance; }

    public class UpdateUserDataRequest { public Dictionary<string, string> Data; }
    public class UpdateUserDataResult { public uint DataVersion; }

    public class GrantCharacterToUserRequest { public string CatalogVersion; public string CharacterName; public string ItemId; }
    public class GrantCharacterToUserResult { }

    public class PurchaseItemRequest { public string CatalogVersion; public string ItemId; public string VirtualCurrency; public int Price; }
    public class PurchaseItemResult { public List<ItemInstance> Items; }

    public class ConsumeItemRequest { public string ItemInstanceId; }
    public class ConsumeItemResult { }

    public class RedeemCouponRequest { public string CouponCode; }
    public class RedeemCouponResult { public List<ItemInstance> GrantedItems; }

    public class GetPlayerProfileRequest { public string PlayFabId; public PlayerProfileViewConstraints ProfileConstraints; }
    public class PlayerProfileViewConstraints { public bool ShowContactEmailAddresses; }
    public class GetPlayerProfileResult { public PlayerProfileModel PlayerProfile; }
    public class PlayerProfileModel { public List<ContactEmailInfoModel> ContactEmailAddresses; }
    public class ContactEmailInfoModel { public string EmailAddress; }

    public class UpdatePlayerStatisticsRequest { public List<StatisticUpdate> Statistics; }
    public class StatisticUpdate { public string StatisticName; public int Value; }
    public class UpdatePlayerStatisticsResult { }

    public class GetLeaderboardRequest { public string StatisticName; public int StartPosition; public int? MaxResultsCount; }
    public class GetLeaderboardAroundPlayerRequest { public string StatisticName; public int? MaxResultsCount; }
    public class GetFriendLeaderboardRequest { public string StatisticName; public int StartPosition; public int? MaxResultsCount; public bool? IncludeFacebookFriends; }
    public class GetLeaderboardResult { public List<PlayerLeaderboardEntry> Leaderboard; }
    public class GetLeaderboardAroundPlayerResult { public List<PlayerLeaderboardEntry> Leaderboard; }
    public class PlayerLeaderboardEntry { public string PlayFabId; public string DisplayName; public int StatValue; public int Position; }

    public class GetFriendsListRequest { public bool? IncludeFacebookFriends; }
    public class GetFriendsListResult { public List<FriendInfo> Friends; }
    public class FriendInfo { public string FriendPlayFabId; public string TitleDisplayName; public UserFacebookInfo FacebookInfo; }
}
