// Stand-in for Unity IAP's UnityPurchasing, IStoreListener and IStoreController: initializes with the products the game adds; every purchase fails (unpaid) unless a test's TestStore approved it.
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;

namespace UnityEngine.Purchasing
{
    public enum InitializationFailureReason { PurchasingUnavailable, NoProductsAvailable, AppNotKnown }
    public enum PurchaseProcessingResult { Complete, Pending }
    public enum PurchaseFailureReason { PaymentDeclined, ProductUnavailable }

    public interface IStoreListener
    {
        void OnInitialized(IStoreController controller, IExtensionProvider extensions);
        void OnInitializeFailed(InitializationFailureReason error);
        PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);
        void OnPurchaseFailed(Product i, PurchaseFailureReason p);
    }

    public interface IStoreController
    {
        ProductCollection products { get; }
        void InitiatePurchase(Product product);
        void ConfirmPendingPurchase(Product product);
    }

    public interface IExtensionProvider
    {
        T GetExtension<T>() where T : IStoreExtension;
    }

    public class PurchaseEventArgs
    {
        internal PurchaseEventArgs(Product purchasedProduct) { this.purchasedProduct = purchasedProduct; }
        public Product purchasedProduct { get; }
    }

    public static class UnityPurchasing
    {
        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            string store = StoreName();
            Product[] products = builder.products.Select(p => new Product(
                new ProductDefinition(p.Key, p.Value.Item2 != null && p.Value.Item2.TryGet(store, out string specific) ? specific : p.Key, p.Value.Item1),
                TestStore.Metadata(p.Key))).ToArray();
            Host.Later(() =>
            {
                if (products.Length == 0) listener.OnInitializeFailed(InitializationFailureReason.NoProductsAvailable);
                else listener.OnInitialized(new StoreController(listener, products, store), new StoreExtensions());
            });
        }

        static string StoreName()
        {
            switch (Application.platform)
            {
                case RuntimePlatform.Android: return "GooglePlay";
                case RuntimePlatform.IPhonePlayer: case RuntimePlatform.OSXPlayer: case RuntimePlatform.tvOS: return AppleAppStore.Name;
                case RuntimePlatform.WSAPlayerARM: case RuntimePlatform.WSAPlayerX86: case RuntimePlatform.WSAPlayerX64: return "WinRT";
                default: return "fake";
            }
        }
    }

    internal class StoreController : IStoreController
    {
        readonly IStoreListener listener;
        readonly string store;

        internal StoreController(IStoreListener listener, Product[] products, string store)
        {
            this.listener = listener;
            this.store = store;
            this.products = new ProductCollection(products);
        }

        public ProductCollection products { get; }

        public void InitiatePurchase(Product product)
        {
            // Approval is taken when the call is made, not when the deferred result runs. Without
            // a TestStore approval, each purchase fails as PaymentDeclined.
            bool approved = TestStore.TakeApproval();
            Host.Later(() =>
            {
                if (product == null || !products.all.Contains(product))
                {
                    Debug.LogWarning("Unity IAP: unknown product, purchase failed");
                    listener.OnPurchaseFailed(product, PurchaseFailureReason.ProductUnavailable);
                }
                else if (!approved)
                {
                    Debug.Log("Unity IAP: purchase of " + product.definition.id + " declined (not paid)");
                    listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined);
                }
                else
                {
                    product.transactionID = Guid.NewGuid().ToString("N");
                    product.receipt = Receipt(product);
                    PurchaseProcessingResult result = listener.ProcessPurchase(new PurchaseEventArgs(product));
                    Debug.Log("Unity IAP: purchase of " + product.definition.id + " paid, processing " + result);
                }
            });
        }

        public void ConfirmPendingPurchase(Product product)
        {
            // This only logs in this stub. Unity IAP finishes the transaction with the store, and
            // a purchase left Pending is delivered again on the next start; here such a purchase
            // is never delivered again.
            if (product != null) Debug.Log("Unity IAP: confirmed " + product.definition.id);
        }

        string Receipt(Product product)
        {
            string purchase = JsonConvert.SerializeObject(new Dictionary<string, object>
            {
                { "orderId", product.transactionID },
                { "packageName", Application.identifier },
                { "productId", product.definition.storeSpecificId },
                { "purchaseTime", DateTimeOffset.UtcNow.ToUnixTimeMilliseconds() },
                { "purchaseState", 0 },
                { "purchaseToken", Guid.NewGuid().ToString("N") }
            });
            // The Google Play payload carries an empty signature. Other stores get base64 JSON
            // rather than the store's own receipt data.
            string payload = store == "GooglePlay" ? JsonConvert.SerializeObject(new Dictionary<string, string> { { "json", purchase }, { "signature", "" } }) : Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes(purchase));
            return JsonConvert.SerializeObject(new Dictionary<string, string> { { "Store", store }, { "TransactionID", product.transactionID }, { "Payload", payload } });
        }
    }
}
