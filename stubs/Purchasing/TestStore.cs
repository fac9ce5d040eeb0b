// Host-facing part of the Unity IAP stand-in (no game file uses it): a test's own approval of the next purchase, and the store's prices.
using System.Collections.Generic;
using System.Globalization;

namespace UnityEngine.Purchasing
{
    internal static class TestStore
    {
        const decimal defaultPrice = 0.99m;
        static readonly Dictionary<string, decimal> prices = new Dictionary<string, decimal>();
        static bool approved;

        static TestStore() { Host.onReset += Reset; }

        /// <summary>The next InitiatePurchase is paid: ProcessPurchase is called with a receipt instead of OnPurchaseFailed.</summary>
        internal static void ApproveNextPurchase() { approved = true; }

        /// <summary>The store's price (in dollars) for a product id, read when UnityPurchasing.Initialize runs; 0.99 unless set.</summary>
        internal static void SetPrice(string id, decimal price) { prices[id] = price; }

        internal static bool TakeApproval()
        {
            bool was = approved;
            approved = false;
            return was;
        }

        internal static ProductMetadata Metadata(string id)
        {
            decimal price = prices.TryGetValue(id, out decimal p) ? p : defaultPrice;
            return new ProductMetadata("$" + price.ToString("0.00", CultureInfo.InvariantCulture), id, price);
        }

        static void Reset()
        {
            prices.Clear();
            approved = false;
        }
    }
}
