// Stand-in for Unity IAP's receipt validation (UnityEngine.Purchasing.Security): the validator always refuses, so no receipt is accepted.
using System;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace UnityEngine.Purchasing.Security
{
    public enum GooglePurchaseState { Purchased, Cancelled, Refunded }

    public class IAPSecurityException : Exception
    {
        public IAPSecurityException() { }
        public IAPSecurityException(string message) : base(message) { }
    }

    public interface IPurchaseReceipt
    {
        string productID { get; }
        DateTime purchaseDate { get; }
        string transactionID { get; }
    }

    public class GooglePlayReceipt : IPurchaseReceipt
    {
        public string productID { get; internal set; }
        public DateTime purchaseDate { get; internal set; }
        public string transactionID { get; internal set; }
        public GooglePurchaseState purchaseState { get; internal set; }
        public string purchaseToken { get; internal set; }
    }

    public class AppleInAppPurchaseReceipt : IPurchaseReceipt
    {
        public string productID { get; internal set; }
        public DateTime purchaseDate { get; internal set; }
        public string transactionID { get; internal set; }
        public string originalTransactionIdentifier { get; internal set; }
        public DateTime subscriptionExpirationDate { get; internal set; }
        public DateTime cancellationDate { get; internal set; }
        public int quantity { get; internal set; }
    }

    public class CrossPlatformValidator
    {
        readonly byte[] googlePublicKey, appleRootCert;
        readonly string appBundleId;

        public CrossPlatformValidator(byte[] googlePublicKey, byte[] appleRootCert, string appBundleId)
        {
            this.googlePublicKey = googlePublicKey;
            this.appleRootCert = appleRootCert;
            this.appBundleId = appBundleId;
        }

        /// <summary>
        /// Every receipt is refused in this stub, unlike Unity IAP, which checks the receipt's
        /// signature and returns its purchases when it is valid. Even receipts this program's own
        /// StoreController makes are refused: their Google Play signature is empty, and their Apple
        /// payload is not a signed receipt.
        /// </summary>
        public IPurchaseReceipt[] Validate(string unityIAPReceipt)
        {
            string store = null;
            try { store = (string)JObject.Parse(unityIAPReceipt ?? "")["Store"]; }
            catch (JsonException) { }
            switch (store)
            {
                case null: throw new IAPSecurityException("Not a Unity IAP receipt");
                case "GooglePlay":
                    throw new IAPSecurityException(googlePublicKey == null || googlePublicKey.Length == 0 ? "No Google Play public key to check the receipt of " + appBundleId : "The receipt's signature does not match the Google Play public key");
                case AppleAppStore.Name:
                    throw new IAPSecurityException(appleRootCert == null || appleRootCert.Length == 0 ? "No Apple root certificate to check the receipt of " + appBundleId : "The receipt is not signed by the Apple root certificate");
                default: throw new IAPSecurityException("Store not supported: " + store);
            }
        }
    }
}
