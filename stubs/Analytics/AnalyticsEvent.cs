// Stand-in for Unity Analytics' standard events (UnityEngine.Analytics.AnalyticsEvent): each event is logged and kept for the host; nothing is sent.
using System.Collections.Generic;
using Newtonsoft.Json;

namespace UnityEngine.Analytics
{
    /// <summary>
    /// Only Ok exists in this stub; Unity's AnalyticsResult also has failure values such as
    /// AnalyticsDisabled and TooManyItems.
    /// </summary>
    public enum AnalyticsResult { Ok }
    public enum AcquisitionType { Soft, Premium }
    public enum StoreType { Soft, Premium }
    /// <summary>
    /// Unity's AuthorizationNetwork and AdvertisingNetwork have more members than these.
    /// </summary>
    public enum AuthorizationNetwork { Google, GameCenter }
    public enum AdvertisingNetwork { UnityAds }

    public static class AnalyticsEvent
    {
        /// <summary>Host-facing: the events sent since the last reset, in order (name, parameters).</summary>
        internal static readonly List<KeyValuePair<string, IDictionary<string, object>>> sent = new List<KeyValuePair<string, IDictionary<string, object>>>();

        static AnalyticsEvent() { Host.onReset += () => sent.Clear(); }

        public static AnalyticsResult Custom(string eventName, IDictionary<string, object> eventData = null) { return Send(eventName, eventData); }

        public static AnalyticsResult ScreenVisit(string screenName, IDictionary<string, object> eventData = null)
        {
            return Send("screen_visit", eventData, "screen_name", screenName);
        }

        public static AnalyticsResult FirstInteraction(string actionId = null, IDictionary<string, object> eventData = null)
        {
            return Send("first_interaction", eventData, "action_id", actionId);
        }

        public static AnalyticsResult LevelQuit(string levelName, IDictionary<string, object> eventData = null)
        {
            return Send("level_quit", eventData, "level_name", levelName);
        }

        public static AnalyticsResult CutsceneStart(string name, IDictionary<string, object> eventData = null)
        {
            return Send("cutscene_start", eventData, "scene_name", name);
        }

        public static AnalyticsResult CutsceneSkip(string name, IDictionary<string, object> eventData = null)
        {
            return Send("cutscene_skip", eventData, "scene_name", name);
        }

        public static AnalyticsResult AdOffer(bool rewarded, AdvertisingNetwork network, string placementId = null, IDictionary<string, object> eventData = null)
        {
            return Send("ad_offer", eventData, "rewarded", rewarded, "network", network.ToString(), "placement_id", placementId);
        }

        public static AnalyticsResult AdStart(bool rewarded, AdvertisingNetwork network, string placementId = null, IDictionary<string, object> eventData = null)
        {
            return Send("ad_start", eventData, "rewarded", rewarded, "network", network.ToString(), "placement_id", placementId);
        }

        public static AnalyticsResult AdComplete(bool rewarded, AdvertisingNetwork network, string placementId = null, IDictionary<string, object> eventData = null)
        {
            return Send("ad_complete", eventData, "rewarded", rewarded, "network", network.ToString(), "placement_id", placementId);
        }

        public static AnalyticsResult UserSignup(AuthorizationNetwork authorizationNetwork, IDictionary<string, object> eventData = null)
        {
            return Send("user_signup", eventData, "authorization_network", authorizationNetwork.ToString());
        }

        public static AnalyticsResult StoreItemClick(StoreType storeType, string itemId, string itemName = null, IDictionary<string, object> eventData = null)
        {
            return Send("store_item_click", eventData, "type", storeType.ToString(), "item_id", itemId, "item_name", itemName);
        }

        public static AnalyticsResult ItemAcquired(AcquisitionType currencyType, string transactionContext, float amount, string itemId, string itemType = null, string level = null, string transactionId = null, IDictionary<string, object> eventData = null)
        {
            return Send("item_acquired", eventData, "currency_type", currencyType.ToString(), "transaction_context", transactionContext, "amount", amount,
                "item_id", itemId, "item_type", itemType, "level", level, "transaction_id", transactionId);
        }

        public static AnalyticsResult IAPTransaction(string transactionContext, float price, string itemId, string itemType = null, string level = null, string transactionId = null, IDictionary<string, object> eventData = null)
        {
            return Send("iap_transaction", eventData, "transaction_context", transactionContext, "price", price, "item_id", itemId,
                "item_type", itemType, "level", level, "transaction_id", transactionId);
        }

        static AnalyticsResult Send(string name, IDictionary<string, object> eventData, params object[] pairs)
        {
            var parameters = new Dictionary<string, object>();
            for (int i = 0; i + 1 < pairs.Length; i += 2)
                if (pairs[i + 1] != null) parameters[(string)pairs[i]] = pairs[i + 1];
            if (eventData != null) foreach (var kv in eventData) parameters[kv.Key] = kv.Value;
            sent.Add(new KeyValuePair<string, IDictionary<string, object>>(name, parameters));
            Debug.Log("Analytics event " + name + " " + JsonConvert.SerializeObject(parameters));
            // Always Ok here, with no check on the event name or the parameter count, whereas
            // Unity can reject an event and return one of those failures.
            return AnalyticsResult.Ok;
        }
    }
}
