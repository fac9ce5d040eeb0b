// Stand-in for Unity IAP's set-up types: StandardPurchasingModule, ConfigurationBuilder (the products the game adds), IDs and the store configuration interfaces.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine.Purchasing
{
    public enum ProductType { Consumable, NonConsumable }
    public enum FakeStoreUIMode { Default, StandardUser }
    public enum AndroidStore { GooglePlay, CloudMoolah, SamsungApps }
    public enum CloudMoolahMode { Production }
    public enum SamsungAppsMode { Production }

    public class StandardPurchasingModule
    {
        static readonly StandardPurchasingModule instance = new StandardPurchasingModule();

        StandardPurchasingModule() { }

        public static StandardPurchasingModule Instance() { return instance; }
        public FakeStoreUIMode useFakeStoreUIMode { get; set; }
        /// <summary>
        /// This always reports GooglePlay in this stub, unlike Unity IAP, which reports the Android
        /// store the build is set to target.
        /// </summary>
        public AndroidStore androidStore { get { return AndroidStore.GooglePlay; } }
    }

    public static class AppleAppStore
    {
        public const string Name = "AppleAppStore";
    }

    public class IDs : IEnumerable<KeyValuePair<string, string>>
    {
        readonly Dictionary<string, string> byStore = new Dictionary<string, string>();

        public void Add(string id, params string[] stores)
        {
            foreach (string store in stores) byStore[store] = id;
        }

        internal bool TryGet(string store, out string id) { return byStore.TryGetValue(store, out id); }

        public IEnumerator<KeyValuePair<string, string>> GetEnumerator() { return byStore.GetEnumerator(); }
        IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }
    }

    public class ConfigurationBuilder
    {
        internal readonly List<KeyValuePair<string, Tuple<ProductType, IDs>>> products = new List<KeyValuePair<string, Tuple<ProductType, IDs>>>();
        readonly StoreConfiguration configuration = new StoreConfiguration();

        ConfigurationBuilder() { }

        /// <summary>
        /// The module is ignored here, and each call returns a new, empty builder.
        /// </summary>
        public static ConfigurationBuilder Instance(StandardPurchasingModule module) { return new ConfigurationBuilder(); }

        public T Configure<T>() where T : IStoreConfiguration { return (T)(object)configuration; }

        public ConfigurationBuilder AddProduct(string id, ProductType type) { return AddProduct(id, type, null); }

        public ConfigurationBuilder AddProduct(string id, ProductType type, IDs storeIDs)
        {
            products.RemoveAll(p => p.Key == id);
            products.Add(new KeyValuePair<string, Tuple<ProductType, IDs>>(id, Tuple.Create(type, storeIDs)));
            return this;
        }
    }

    public interface IStoreConfiguration
    {
    }

    public interface IGooglePlayConfiguration : IStoreConfiguration
    {
        void SetPublicKey(string key);
    }

    public interface IMoolahConfiguration : IStoreConfiguration
    {
        string appKey { get; set; }
        string hashKey { get; set; }
        void SetMode(CloudMoolahMode mode);
    }

    public interface ISamsungAppsConfiguration : IStoreConfiguration
    {
        void SetMode(SamsungAppsMode mode);
    }

    public interface ITizenStoreConfiguration : IStoreConfiguration
    {
        void SetGroupId(string group);
    }

    internal class StoreConfiguration : IGooglePlayConfiguration, IMoolahConfiguration, ISamsungAppsConfiguration, ITizenStoreConfiguration
    {
        internal string publicKey, groupId;
        internal CloudMoolahMode moolahMode;
        internal SamsungAppsMode samsungMode;

        public string appKey { get; set; }
        public string hashKey { get; set; }
        public void SetPublicKey(string key) { publicKey = key; }
        public void SetMode(CloudMoolahMode mode) { moolahMode = mode; }
        public void SetMode(SamsungAppsMode mode) { samsungMode = mode; }
        public void SetGroupId(string group) { groupId = group; }
    }
}
