// Stand-in for the PlayFab client SDK: an in-process backend, not the real service. Each call answers on the
// next frame from the store in PlayFabBackend.
using System;
using System.Collections.Generic;
using System.Linq;
using PlayFab.ClientModels;
using static PlayFab.PlayFabBackend;

namespace PlayFab
{
    public static class PlayFabClientAPI
    {
        public static bool IsClientLoggedIn()
        {
            return Session != null;
        }

        static LoginResult LogIn(Account a, bool created)
        {
            Session = a;
            return new LoginResult { PlayFabId = a.PlayFabId, NewlyCreated = created };
        }

        public static void LoginWithCustomID(LoginWithCustomIDRequest request, Action<LoginResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null, Dictionary<string, string> extraHeaders = null)
        {
            Call("LoginWithCustomID", request, resultCallback, errorCallback, false, (r, me) =>
            {
                if (string.IsNullOrEmpty(r.CustomId)) throw Fail(PlayFabErrorCode.InvalidParams, "CustomId is required");
                var a = Find(x => x.CustomId == r.CustomId);
                if (a != null) return LogIn(a, false);
                if (r.CreateAccount != true) throw Fail(PlayFabErrorCode.AccountNotFound, "User not found");
                a = NewAccount(null);
                a.CustomId = r.CustomId;
                return LogIn(a, true);
            });
        }

        public static void LoginWithFacebook(LoginWithFacebookRequest request, Action<LoginResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null, Dictionary<string, string> extraHeaders = null)
        {
            Call("LoginWithFacebook", request, resultCallback, errorCallback, false, (r, me) =>
            {
                var fb = FacebookUser(r.AccessToken);
                // This request model has no CreateAccount, so a Facebook user with no linked
                // account always gets AccountNotFound. The service can create the account when
                // asked.
                var a = Find(x => x.FacebookId == fb.Id) ?? throw Fail(PlayFabErrorCode.AccountNotFound, "User not found");
                a.FacebookName = fb.Name;
                return LogIn(a, false);
            });
        }

        public static void LinkCustomID(LinkCustomIDRequest request, Action<LinkCustomIDResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null, Dictionary<string, string> extraHeaders = null)
        {
            Call("LinkCustomID", request, resultCallback, errorCallback, true, (r, me) =>
            {
                if (string.IsNullOrEmpty(r.CustomId)) throw Fail(PlayFabErrorCode.InvalidParams, "CustomId is required");
                if (me.CustomId == r.CustomId) return new LinkCustomIDResult();
                if (me.CustomId != null) throw Fail(PlayFabErrorCode.AccountAlreadyLinked, "This account is already linked to a custom ID");
                var other = Find(x => x.CustomId == r.CustomId);
                if (other != null && r.ForceLink != true) throw Fail(PlayFabErrorCode.LinkedAccountAlreadyClaimed, "This custom ID is linked to another account");
                if (other != null) other.CustomId = null;
                me.CustomId = r.CustomId;
                return new LinkCustomIDResult();
            });
        }

        public static void LinkFacebookAccount(LinkFacebookAccountRequest request, Action<LinkFacebookAccountResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null, Dictionary<string, string> extraHeaders = null)
        {
            Call("LinkFacebookAccount", request, resultCallback, errorCallback, true, (r, me) =>
            {
                var fb = FacebookUser(r.AccessToken);
                if (me.FacebookId == fb.Id) return new LinkFacebookAccountResult();
                if (me.FacebookId != null) throw Fail(PlayFabErrorCode.AccountAlreadyLinked, "This account is already linked to a Facebook account");
                var other = Find(x => x.FacebookId == fb.Id);
                if (other != null && r.ForceLink != true) throw Fail(PlayFabErrorCode.LinkedAccountAlreadyClaimed, "This Facebook account is linked to another account");
                if (other != null) other.FacebookId = other.FacebookName = null;
                me.FacebookId = fb.Id;
                me.FacebookName = fb.Name;
                return new LinkFacebookAccountResult();
            });
        }

        public static void GetPlayerCombinedInfo(GetPlayerCombinedInfoRequest request, Action<GetPlayerCombinedInfoResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null, Dictionary<string, string> extraHeaders = null)
        {
            Call("GetPlayerCombinedInfo", request, resultCallback, errorCallback, true, (r, me) =>
            {
                var p = r.InfoRequestParameters ?? throw Fail(PlayFabErrorCode.InvalidParams, "InfoRequestParameters is required");
                var info = new GetPlayerCombinedInfoResultPayload();
                if (p.GetUserAccountInfo)
                    info.AccountInfo = new UserAccountInfo
                    {
                        PlayFabId = me.PlayFabId,
                        FacebookInfo = me.FacebookId == null ? null : new UserFacebookInfo { FacebookId = me.FacebookId, FullName = me.FacebookName },
                        TitleInfo = new UserTitleInfo { DisplayName = me.DisplayName }
                    };
                if (p.GetUserData)
                {
                    info.UserData = me.Data.ToDictionary(d => d.Key, d => new UserDataRecord { Value = d.Value });
                    info.UserDataVersion = me.DataVersion;
                }
                if (p.GetUserInventory) info.UserInventory = me.Items;
                if (p.GetUserVirtualCurrency)
                {
                    info.UserVirtualCurrency = BalancesOf(me);
                    info.UserVirtualCurrencyRechargeTimes = new Dictionary<string, VirtualCurrencyRechargeTime>();
                }
                if (p.GetCharacterList) info.CharacterList = me.Characters;
                // Every character's Inventory list is always empty here, whereas the service
                // returns the items each character holds.
                if (p.GetCharacterInventories)
                    info.CharacterInventories = me.Characters.Select(c => new CharacterInventory { CharacterId = c.CharacterId, Inventory = new List<ItemInstance>() }).ToList();
                if (p.GetPlayerStatistics) info.PlayerStatistics = me.Stats.Select(s => new StatisticValue { StatisticName = s.Key, Value = s.Value.Value }).ToList();
                if (p.GetTitleData) info.TitleData = TitleData;
                return new GetPlayerCombinedInfoResult { InfoResultPayload = info };
            });
        }

        public static void UpdateUserTitleDisplayName(UpdateUserTitleDisplayNameRequest request, Action<UpdateUserTitleDisplayNameResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null, Dictionary<string, string> extraHeaders = null)
        {
            Call("UpdateUserTitleDisplayName", request, resultCallback, errorCallback, true, (r, me) =>
            {
                if (r.DisplayName == null || r.DisplayName.Length < 3 || r.DisplayName.Length > 25)
                    throw Fail(PlayFabErrorCode.InvalidParams, "DisplayName must be between 3 and 25 characters");
                if (Find(x => x != me && x.DisplayName == r.DisplayName) != null) throw Fail(PlayFabErrorCode.NameNotAvailable, "Name not available");
                me.DisplayName = r.DisplayName;
                return new UpdateUserTitleDisplayNameResult();
            });
        }

        public static void UpdateUserData(UpdateUserDataRequest request, Action<UpdateUserDataResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null, Dictionary<string, string> extraHeaders = null)
        {
            Call("UpdateUserData", request, resultCallback, errorCallback, true, (r, me) =>
            {
                if (r.Data == null || r.Data.Count > 10) throw Fail(PlayFabErrorCode.InvalidParams, "Data must hold 1 to 10 keys");
                foreach (var d in r.Data)
                    if (d.Value == null) me.Data.Remove(d.Key);
                    else me.Data[d.Key] = d.Value;
                return new UpdateUserDataResult { DataVersion = ++me.DataVersion };
            });
        }

        public static void AddUserVirtualCurrency(AddUserVirtualCurrencyRequest request, Action<ModifyUserVirtualCurrencyResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null, Dictionary<string, string> extraHeaders = null)
        {
            // The service accepts this client call only when the title setting allowing clients to
            // add virtual currency is on. Here it is always accepted, for any Amount.
            Call("AddUserVirtualCurrency", request, resultCallback, errorCallback, true, (r, me) => ChangeBalance(me, r.VirtualCurrency, r.Amount));
        }

        public static void SubtractUserVirtualCurrency(SubtractUserVirtualCurrencyRequest request, Action<ModifyUserVirtualCurrencyResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null, Dictionary<string, string> extraHeaders = null)
        {
            Call("SubtractUserVirtualCurrency", request, resultCallback, errorCallback, true, (r, me) => ChangeBalance(me, r.VirtualCurrency, -r.Amount));
        }

        static ModifyUserVirtualCurrencyResult ChangeBalance(Account me, string currency, int change)
        {
            var balances = BalancesOf(me);
            if (currency == null || !balances.ContainsKey(currency)) throw Fail(PlayFabErrorCode.InvalidParams, "Unknown virtual currency " + currency);
            return new ModifyUserVirtualCurrencyResult { Balance = balances[currency] += change };
        }

        public static void GetUserInventory(GetUserInventoryRequest request, Action<GetUserInventoryResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null, Dictionary<string, string> extraHeaders = null)
        {
            Call("GetUserInventory", request, resultCallback, errorCallback, true, (r, me) => new GetUserInventoryResult { Inventory = me.Items, VirtualCurrency = BalancesOf(me) });
        }

        public static void GetCatalogItems(GetCatalogItemsRequest request, Action<GetCatalogItemsResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null, Dictionary<string, string> extraHeaders = null)
        {
            Call("GetCatalogItems", request, resultCallback, errorCallback, true, (r, me) => new GetCatalogItemsResult { Catalog = CatalogOf(r.CatalogVersion) });
        }

        public static void PurchaseItem(PurchaseItemRequest request, Action<PurchaseItemResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null, Dictionary<string, string> extraHeaders = null)
        {
            Call("PurchaseItem", request, resultCallback, errorCallback, true, (r, me) =>
            {
                var item = CatalogItemOf(r.CatalogVersion, r.ItemId) ?? throw Fail(PlayFabErrorCode.ItemNotFound, "Item not found in the catalog: " + r.ItemId);
                if (r.VirtualCurrency == null || !item.VirtualCurrencyPrices.TryGetValue(r.VirtualCurrency, out var price))
                    throw Fail(PlayFabErrorCode.WrongVirtualCurrency, "The item is not sold for " + r.VirtualCurrency);
                if (price != r.Price) throw Fail(PlayFabErrorCode.WrongPrice, "The item costs " + price + " " + r.VirtualCurrency);
                var balances = BalancesOf(me);
                if (balances[r.VirtualCurrency] < price) throw Fail(PlayFabErrorCode.InsufficientFunds, "Insufficient funds");
                balances[r.VirtualCurrency] -= (int)price;
                return new PurchaseItemResult { Items = new List<ItemInstance> { Grant(me, item) } };
            });
        }

        public static void ConsumeItem(ConsumeItemRequest request, Action<ConsumeItemResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null, Dictionary<string, string> extraHeaders = null)
        {
            Call("ConsumeItem", request, resultCallback, errorCallback, true, (r, me) =>
            {
                var item = me.Items.Find(i => i.ItemInstanceId == r.ItemInstanceId) ?? throw Fail(PlayFabErrorCode.ItemNotFound, "Item instance not found");
                if (!me.Uses.TryGetValue(item.ItemInstanceId, out var left)) throw Fail(PlayFabErrorCode.NoRemainingUses, "The item is not consumable");
                // Each call uses up exactly one use, since this request model has no ConsumeCount.
                // When the last use goes, the instance leaves the inventory.
                if (--left > 0) me.Uses[item.ItemInstanceId] = left;
                else { me.Uses.Remove(item.ItemInstanceId); me.Items.Remove(item); }
                return new ConsumeItemResult();
            });
        }

        public static void RedeemCoupon(RedeemCouponRequest request, Action<RedeemCouponResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null, Dictionary<string, string> extraHeaders = null)
        {
            Call("RedeemCoupon", request, resultCallback, errorCallback, true, (r, me) =>
            {
                if (r.CouponCode == null || !CouponItems.TryGetValue(r.CouponCode, out var itemIds)) throw Fail(PlayFabErrorCode.CouponCodeNotFound, "Coupon code not found");
                // Coupons are tracked per player here, so the same code works once for each
                // player. On the service, a code is used up by its first redemption.
                if (!me.Coupons.Add(r.CouponCode)) throw Fail(PlayFabErrorCode.CouponAlreadyRedeemed, "Coupon already redeemed");
                return new RedeemCouponResult { GrantedItems = itemIds.Select(id => Grant(me, CatalogItemOf(null, id) ?? new CatalogItem { ItemId = id })).ToList() };
            });
        }

        public static void GrantCharacterToUser(GrantCharacterToUserRequest request, Action<GrantCharacterToUserResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null, Dictionary<string, string> extraHeaders = null)
        {
            Call("GrantCharacterToUser", request, resultCallback, errorCallback, true, (r, me) =>
            {
                if (string.IsNullOrEmpty(r.CharacterName)) throw Fail(PlayFabErrorCode.InvalidParams, "CharacterName is required");
                var token = me.Items.Find(i => i.ItemId == r.ItemId) ?? throw Fail(PlayFabErrorCode.ItemNotFound, "The player holds no " + r.ItemId);
                me.Items.Remove(token);
                me.Characters.Add(new CharacterResult { CharacterId = NewId(), CharacterName = r.CharacterName, CharacterType = r.ItemId });
                return new GrantCharacterToUserResult();
            });
        }

        public static void UpdatePlayerStatistics(UpdatePlayerStatisticsRequest request, Action<UpdatePlayerStatisticsResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null, Dictionary<string, string> extraHeaders = null)
        {
            Call("UpdatePlayerStatistics", request, resultCallback, errorCallback, true, (r, me) =>
            {
                // The service takes statistic updates from the client only when the title allows
                // clients to post player statistics. Here they are always accepted.
                if (r.Statistics == null || r.Statistics.Any(s => string.IsNullOrEmpty(s.StatisticName))) throw Fail(PlayFabErrorCode.InvalidParams, "Each statistic needs a name");
                foreach (var s in r.Statistics) SetStat(me, s.StatisticName, s.Value);
                return new UpdatePlayerStatisticsResult();
            });
        }

        public static void GetLeaderboard(GetLeaderboardRequest request, Action<GetLeaderboardResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null, Dictionary<string, string> extraHeaders = null)
        {
            Call("GetLeaderboard", request, resultCallback, errorCallback, true, (r, me) =>
                new GetLeaderboardResult { Leaderboard = Board(r.StatisticName, Accounts.Values).Skip(r.StartPosition).Take(r.MaxResultsCount ?? 10).ToList() });
        }

        public static void GetLeaderboardAroundPlayer(GetLeaderboardAroundPlayerRequest request, Action<GetLeaderboardAroundPlayerResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null, Dictionary<string, string> extraHeaders = null)
        {
            Call("GetLeaderboardAroundPlayer", request, resultCallback, errorCallback, true, (r, me) =>
            {
                var board = Board(r.StatisticName, Accounts.Values);
                int at = board.FindIndex(e => e.PlayFabId == me.PlayFabId), count = r.MaxResultsCount ?? 10;
                if (at < 0) board.Add(new PlayerLeaderboardEntry { PlayFabId = me.PlayFabId, DisplayName = me.DisplayName, Position = at = board.Count });
                int start = Math.Max(0, Math.Min(at - (count - 1) / 2, board.Count - count));
                return new GetLeaderboardAroundPlayerResult { Leaderboard = board.Skip(start).Take(count).ToList() };
            });
        }

        public static void GetFriendLeaderboard(GetFriendLeaderboardRequest request, Action<GetLeaderboardResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null, Dictionary<string, string> extraHeaders = null)
        {
            Call("GetFriendLeaderboard", request, resultCallback, errorCallback, true, (r, me) =>
                new GetLeaderboardResult { Leaderboard = Board(r.StatisticName, FriendsOf(me, r.IncludeFacebookFriends).Append(me)).Skip(r.StartPosition).Take(r.MaxResultsCount ?? 10).ToList() });
        }

        public static void GetFriendsList(GetFriendsListRequest request, Action<GetFriendsListResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null, Dictionary<string, string> extraHeaders = null)
        {
            Call("GetFriendsList", request, resultCallback, errorCallback, true, (r, me) => new GetFriendsListResult
            {
                Friends = FriendsOf(me, r.IncludeFacebookFriends).Select(f => new FriendInfo
                {
                    FriendPlayFabId = f.PlayFabId, TitleDisplayName = f.DisplayName,
                    FacebookInfo = new UserFacebookInfo { FacebookId = f.FacebookId, FullName = f.FacebookName }
                }).ToList()
            });
        }

        public static void GetPlayerProfile(GetPlayerProfileRequest request, Action<GetPlayerProfileResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null, Dictionary<string, string> extraHeaders = null)
        {
            Call("GetPlayerProfile", request, resultCallback, errorCallback, true, (r, me) =>
            {
                var a = r.PlayFabId == null ? me : Find(x => x.PlayFabId == r.PlayFabId) ?? throw Fail(PlayFabErrorCode.AccountNotFound, "User not found");
                // The service honours ShowContactEmailAddresses only when the title's client
                // profile options allow that field. Here the emails are always returned when asked
                // for.
                var emails = r.ProfileConstraints != null && r.ProfileConstraints.ShowContactEmailAddresses
                    ? a.Emails.Select(e => new ContactEmailInfoModel { EmailAddress = e }).ToList() : null;
                return new GetPlayerProfileResult { PlayerProfile = new PlayerProfileModel { ContactEmailAddresses = emails } };
            });
        }

        public static void CreateSharedGroup(CreateSharedGroupRequest request, Action<CreateSharedGroupResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null, Dictionary<string, string> extraHeaders = null)
        {
            Call("CreateSharedGroup", request, resultCallback, errorCallback, true, (r, me) =>
            {
                // On the service, an empty SharedGroupId makes it generate an id and return it in
                // the result. Here it fails with InvalidParams, and the result carries no id.
                if (string.IsNullOrEmpty(r.SharedGroupId) || Groups.ContainsKey(r.SharedGroupId)) throw Fail(PlayFabErrorCode.InvalidParams, "Shared group id missing or already in use");
                Groups[r.SharedGroupId] = new Group { Members = { me.PlayFabId } };
                return new CreateSharedGroupResult();
            });
        }

        public static void GetSharedGroupData(GetSharedGroupDataRequest request, Action<GetSharedGroupDataResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null, Dictionary<string, string> extraHeaders = null)
        {
            Call("GetSharedGroupData", request, resultCallback, errorCallback, true, (r, me) =>
            {
                var g = GroupOf(r.SharedGroupId);
                bool member = g.Members.Contains(me.PlayFabId);
                return new GetSharedGroupDataResult
                {
                    Data = g.Data.Where(d => member || d.Value.Public).ToDictionary(d => d.Key, d => new SharedGroupDataRecord { Value = d.Value.Value }),
                    Members = r.GetMembers == true ? g.Members : null
                };
            });
        }

        public static void UpdateSharedGroupData(UpdateSharedGroupDataRequest request, Action<UpdateSharedGroupDataResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null, Dictionary<string, string> extraHeaders = null)
        {
            Call("UpdateSharedGroupData", request, resultCallback, errorCallback, true, (r, me) =>
            {
                var g = GroupOf(r.SharedGroupId);
                if (!g.Members.Contains(me.PlayFabId)) throw Fail(PlayFabErrorCode.NotAuthorized, "Only members of the group can update its data");
                foreach (var d in r.Data ?? new Dictionary<string, string>())
                    if (d.Value == null) g.Data.Remove(d.Key);
                    else g.Data[d.Key] = (d.Value, r.Permission == UserDataPermission.Public);
                foreach (var k in r.KeysToRemove ?? new List<string>()) g.Data.Remove(k);
                return new UpdateSharedGroupDataResult();
            });
        }

        /// <summary>CloudScript is not run: the call succeeds and changes nothing.</summary>
        public static void ExecuteCloudScript(ExecuteCloudScriptRequest request, Action<ExecuteCloudScriptResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null, Dictionary<string, string> extraHeaders = null)
        {
            Call("ExecuteCloudScript", request, resultCallback, errorCallback, true, (r, me) =>
                string.IsNullOrEmpty(r.FunctionName) ? throw Fail(PlayFabErrorCode.InvalidParams, "FunctionName is required") : new ExecuteCloudScriptResult());
        }
    }
}
