// Stand-in for the game's PlayFab title (the backend service): one store that PlayFabClientAPI answers from; the host
// and the tests set it up through the public members. Once Load is called, its players are kept in a file under the data folder.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json;
using PlayFab.ClientModels;

namespace PlayFab
{
    public static class PlayFabBackend
    {
        internal class Account
        {
            public string PlayFabId, CustomId, FacebookId, FacebookName, DisplayName;
            public Dictionary<string, string> Data = new Dictionary<string, string>();
            public uint DataVersion;
            public Dictionary<string, int> Balances = new Dictionary<string, int>();
            public List<ItemInstance> Items = new List<ItemInstance>();
            public Dictionary<string, int> Uses = new Dictionary<string, int>();
            public List<CharacterResult> Characters = new List<CharacterResult>();
            public Dictionary<string, (int Value, long Seq)> Stats = new Dictionary<string, (int Value, long Seq)>();
            public HashSet<string> Coupons = new HashSet<string>();
            public List<string> Emails = new List<string>();
        }

        internal class Group
        {
            public List<string> Members = new List<string>();
            public Dictionary<string, (string Value, bool Public)> Data = new Dictionary<string, (string Value, bool Public)>();
        }

        internal class Fault : Exception
        {
            public readonly PlayFabErrorCode Code;
            public Fault(PlayFabErrorCode code, string message) : base(message) { Code = code; }
        }

        internal static readonly Dictionary<string, Account> Accounts = new Dictionary<string, Account>();
        internal static readonly Dictionary<string, Group> Groups = new Dictionary<string, Group>();
        static readonly Dictionary<string, List<CatalogItem>> catalogs = new Dictionary<string, List<CatalogItem>>();
        internal static readonly Dictionary<string, string[]> CouponItems = new Dictionary<string, string[]>();
        internal static readonly Dictionary<string, string> TitleData = new Dictionary<string, string>();
        static readonly Dictionary<string, int> startingBalances = new Dictionary<string, int>();
        static readonly Dictionary<string, (string Id, string Name)> facebookTokens = new Dictionary<string, (string Id, string Name)>();
        static readonly HashSet<string> lowestKept = new HashSet<string>();
        static string primaryCatalog;
        static long nextId, nextSeq;
        static int generation;
        static bool kept;
        internal static Account Session;

        /// <summary>When true, every call fails with ConnectionError, as with no network.</summary>
        public static bool Unreachable { get; set; }

        static PlayFabBackend() { UnityEngine.Host.onReset += Reset; }

        public static void Reset()
        {
            Accounts.Clear(); Groups.Clear(); catalogs.Clear(); CouponItems.Clear(); TitleData.Clear();
            startingBalances.Clear(); facebookTokens.Clear(); lowestKept.Clear();
            primaryCatalog = null; nextId = nextSeq = 0; generation++; kept = false;
            Session = null; Unreachable = false;
        }

        class Saved
        {
            public Dictionary<string, Account> Accounts;
            public Dictionary<string, Group> Groups;
            public long NextId, NextSeq;
        }

        static string SavePath { get { return Path.Combine(UnityEngine.Application.persistentDataPath, "playfab-backend.json"); } }

        /// <summary>From now on the players and shared groups are kept between starts; false when none were kept yet (a new backend).</summary>
        public static bool Load()
        {
            kept = true;
            if (!File.Exists(SavePath)) return false;
            var saved = JsonConvert.DeserializeObject<Saved>(File.ReadAllText(SavePath));
            foreach (var a in saved.Accounts) Accounts[a.Key] = a.Value;
            foreach (var g in saved.Groups) Groups[g.Key] = g.Value;
            nextId = saved.NextId;
            nextSeq = saved.NextSeq;
            return true;
        }

        static void Save()
        {
            if (kept) File.WriteAllText(SavePath, JsonConvert.SerializeObject(new Saved { Accounts = Accounts, Groups = Groups, NextId = nextId, NextSeq = nextSeq }));
        }

        /// <summary>A statistic set up as a best-time board: a player's value changes only to a lower one.</summary>
        public static void KeepLowest(string statisticName)
        {
            lowestKept.Add(statisticName);
        }

        public static void SetCurrency(string code, int startingBalance = 0)
        {
            startingBalances[code] = startingBalance;
        }

        /// <summary>The first catalog given is the title's primary one, used when a request names none.</summary>
        public static void AddCatalogItem(string catalogVersion, string itemId, Dictionary<string, uint> prices = null, string customData = null,
            Dictionary<string, uint> bundledCurrencies = null, int? usageCount = null)
        {
            if (primaryCatalog == null) primaryCatalog = catalogVersion;
            if (!catalogs.TryGetValue(catalogVersion, out var items)) catalogs[catalogVersion] = items = new List<CatalogItem>();
            items.RemoveAll(i => i.ItemId == itemId);
            items.Add(new CatalogItem
            {
                ItemId = itemId, VirtualCurrencyPrices = prices ?? new Dictionary<string, uint>(), CustomData = customData,
                Bundle = bundledCurrencies == null ? null : new CatalogItemBundleInfo { BundledVirtualCurrencies = bundledCurrencies },
                UsageCount = usageCount
            });
            foreach (var code in items.Last().VirtualCurrencyPrices.Keys.Concat(bundledCurrencies?.Keys ?? Enumerable.Empty<string>()))
                if (!startingBalances.ContainsKey(code)) startingBalances[code] = 0;
        }

        /// <summary>A coupon grants its items from the primary catalog; each player may redeem it once.</summary>
        public static void AddCoupon(string code, params string[] itemIds)
        {
            CouponItems[code] = itemIds;
        }

        /// <summary>Another player of the title. Players with a Facebook id are the Facebook friends of any Facebook-linked player.</summary>
        public static void AddPlayer(string playFabId, string displayName, string facebookId = null)
        {
            var a = NewAccount(playFabId);
            a.DisplayName = displayName;
            a.FacebookId = facebookId;
            a.FacebookName = facebookId == null ? null : displayName;
        }

        public static void SetStatistic(string playFabId, string statisticName, int value)
        {
            SetStat(Known(playFabId), statisticName, value);
        }

        public static void AddContactEmail(string playFabId, string email)
        {
            Known(playFabId).Emails.Add(email);
        }

        /// <summary>The Facebook user a Facebook access token stands for; other tokens are refused.</summary>
        public static void SetFacebookUser(string accessToken, string facebookId, string fullName)
        {
            facebookTokens[accessToken] = (facebookId, fullName);
        }

        /// <summary>Writes a private key into a shared group (made, without members, if missing), as another player would.</summary>
        public static void SetSharedGroupData(string sharedGroupId, string key, string value)
        {
            if (!Groups.TryGetValue(sharedGroupId, out var g)) Groups[sharedGroupId] = g = new Group();
            g.Data[key] = (value, false);
        }

        /// <summary>Adds players to a shared group (made if missing), as the title's server (AddSharedGroupMembers) or a member would; only members may update it.</summary>
        public static void AddSharedGroupMembers(string sharedGroupId, params string[] playFabIds)
        {
            if (!Groups.TryGetValue(sharedGroupId, out var g)) Groups[sharedGroupId] = g = new Group();
            foreach (var id in playFabIds) if (!g.Members.Contains(id)) g.Members.Add(id);
        }

        static Account Known(string playFabId)
        {
            return Accounts.TryGetValue(playFabId, out var a) ? a : throw new ArgumentException("No PlayFab account " + playFabId);
        }

        internal static string NewId()
        {
            return (++nextId).ToString("X16");
        }

        internal static Account NewAccount(string playFabId)
        {
            while (playFabId == null || Accounts.ContainsKey(playFabId)) playFabId = NewId();
            var a = new Account { PlayFabId = playFabId };
            Accounts[playFabId] = a;
            return a;
        }

        internal static Account Find(Func<Account, bool> match)
        {
            return Accounts.Values.FirstOrDefault(match);
        }

        internal static (string Id, string Name) FacebookUser(string accessToken)
        {
            return accessToken != null && facebookTokens.TryGetValue(accessToken, out var u) ? u
                : throw Fail(PlayFabErrorCode.FacebookAPIError, "Invalid Facebook access token");
        }

        internal static Dictionary<string, int> BalancesOf(Account a)
        {
            foreach (var c in startingBalances)
                if (!a.Balances.ContainsKey(c.Key)) a.Balances[c.Key] = c.Value;
            return a.Balances;
        }

        internal static List<CatalogItem> CatalogOf(string catalogVersion)
        {
            return catalogs.TryGetValue(catalogVersion ?? primaryCatalog ?? "", out var items) ? items : new List<CatalogItem>();
        }

        internal static CatalogItem CatalogItemOf(string catalogVersion, string itemId)
        {
            return CatalogOf(catalogVersion).FirstOrDefault(i => i.ItemId == itemId);
        }

        internal static ItemInstance Grant(Account a, CatalogItem item)
        {
            var instance = new ItemInstance { ItemId = item.ItemId, ItemInstanceId = NewId() };
            a.Items.Add(instance);
            if (item.UsageCount != null) a.Uses[instance.ItemInstanceId] = item.UsageCount.Value;
            if (item.Bundle?.BundledVirtualCurrencies != null)
                foreach (var c in item.Bundle.BundledVirtualCurrencies) BalancesOf(a)[c.Key] += (int)c.Value;
            return instance;
        }

        internal static void SetStat(Account a, string name, int value)
        {
            if (a.Stats.TryGetValue(name, out var s) && (s.Value == value || lowestKept.Contains(name) && s.Value < value)) return;
            a.Stats[name] = (value, ++nextSeq);
        }

        /// <summary>Lowest value first (the game posts level times), ties in the order the values were reached.</summary>
        internal static List<PlayerLeaderboardEntry> Board(string statisticName, IEnumerable<Account> players)
        {
            if (statisticName == null) throw Fail(PlayFabErrorCode.InvalidParams, "StatisticName is required");
            // The ascending sort is where this differs from the service. PlayFab boards list the
            // highest value first, while here the lowest comes first.
            return players.Where(a => a.Stats.ContainsKey(statisticName))
                .OrderBy(a => a.Stats[statisticName].Value).ThenBy(a => a.Stats[statisticName].Seq)
                .Select((a, i) => new PlayerLeaderboardEntry { PlayFabId = a.PlayFabId, DisplayName = a.DisplayName, StatValue = a.Stats[statisticName].Value, Position = i })
                .ToList();
        }

        internal static IEnumerable<Account> FriendsOf(Account a, bool? includeFacebookFriends)
        {
            return includeFacebookFriends != false && a.FacebookId != null ? Accounts.Values.Where(f => f != a && f.FacebookId != null) : Enumerable.Empty<Account>();
        }

        internal static Group GroupOf(string sharedGroupId)
        {
            return sharedGroupId != null && Groups.TryGetValue(sharedGroupId, out var g) ? g
                : throw Fail(PlayFabErrorCode.InvalidSharedGroupId, "Shared group not found: " + sharedGroupId);
        }

        internal static Fault Fail(PlayFabErrorCode code, string message)
        {
            return new Fault(code, message);
        }

        static T Clone<T>(T value)
        {
            return JsonConvert.DeserializeObject<T>(JsonConvert.SerializeObject(value));
        }

        /// <summary>The request is taken as sent now; the answer comes on the next frame.</summary>
        internal static void Call<TRequest, TResult>(string api, TRequest request, Action<TResult> resultCallback, Action<PlayFabError> errorCallback,
            bool needsLogin, Func<TRequest, Account, TResult> handle) where TRequest : class where TResult : class
        {
            var sent = Clone(request);
            var caller = Session;
            var reachable = !Unreachable;
            var callGeneration = generation;
            UnityEngine.Host.Later(() =>
            {
                if (callGeneration != generation) return;
                TResult result = null;
                PlayFabError error = null;
                try
                {
                    if (!reachable) throw Fail(PlayFabErrorCode.ConnectionError, "Could not reach the PlayFab service");
                    // The public SDK throws a PlayFabException right away when a logged-in call is
                    // made without a session. Here the failure reaches errorCallback on the next
                    // frame instead, as NotAuthenticated.
                    if (needsLogin && caller == null) throw Fail(PlayFabErrorCode.NotAuthenticated, "Must be logged in to call this method");
                    if (sent == null) throw Fail(PlayFabErrorCode.InvalidParams, "The request is missing");
                    result = Clone(handle(sent, caller));
                    Save();
                }
                catch (Fault f)
                {
                    error = new PlayFabError { Error = f.Code, ErrorMessage = f.Message, ApiEndpoint = "/Client/" + api };
                }
                if (error == null) resultCallback?.Invoke(result);
                else errorCallback?.Invoke(error);
            });
        }
    }
}
