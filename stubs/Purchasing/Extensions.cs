// Stand-in for Unity IAP's store extensions (Apple, Samsung, CloudMoolah, Microsoft): there are no deferred purchases and a restore finds nothing.
using System;

namespace UnityEngine.Purchasing
{
    public enum RestoreTransactionIDState { NoTransactionRestore, RestoreFailed, NotKnown }
    public enum LoginResultState { LoginSucceed }
    public enum FastRegisterError { }

    public interface IStoreExtension
    {
    }

    public interface IAppleExtensions : IStoreExtension
    {
        void RegisterPurchaseDeferredListener(Action<Product> callback);
        void RestoreTransactions(Action<bool> callback);
    }

    public interface ISamsungAppsExtensions : IStoreExtension
    {
        void RestoreTransactions(Action<bool> callback);
    }

    public interface IMoolahExtension : IStoreExtension
    {
        void RestoreTransactionID(Action<RestoreTransactionIDState> result);
    }

    public interface IMicrosoftExtensions : IStoreExtension
    {
        void RestoreTransactions();
    }

    internal class StoreExtensions : IExtensionProvider, IAppleExtensions, ISamsungAppsExtensions, IMoolahExtension, IMicrosoftExtensions
    {
        public T GetExtension<T>() where T : IStoreExtension { return (T)(object)this; }

        /// <summary>
        /// The callback is dropped in this stub, unlike Unity IAP, which calls it when Apple defers
        /// a purchase.
        /// </summary>
        public void RegisterPurchaseDeferredListener(Action<Product> callback) { }

        public void RestoreTransactions(Action<bool> callback)
        {
            Debug.Log("Unity IAP: restore transactions, nothing to restore");
            // Restores always report success here, one frame later, and no purchase is ever
            // replayed through ProcessPurchase.
            if (callback != null) Host.Later(() => callback(true));
        }

        public void RestoreTransactionID(Action<RestoreTransactionIDState> result)
        {
            Debug.Log("Unity IAP: restore transaction id, nothing to restore");
            if (result != null) Host.Later(() => result(RestoreTransactionIDState.NoTransactionRestore));
        }

        public void RestoreTransactions() { Debug.Log("Unity IAP: restore transactions, nothing to restore"); }
    }
}
