// Stand-in for Unity IAP (UnityEngine.Purchasing): a local store that declines every payment unless a test sets UnityPurchasing.TestPurchasesPaid.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine.Purchasing
{
    public enum ProductType { Consumable, NonConsumable }
    public enum PurchaseProcessingResult { Complete, Pending }
    public enum PurchaseFailureReason { PaymentDeclined }
    public enum InitializationFailureReason { PurchasingUnavailable }

    public class ProductDefinition
    {
        public string id { get; }
        internal ProductDefinition(string id) { this.id = id; }
    }

    public class Product
    {
        public ProductDefinition definition { get; }
        public string receipt { get; internal set; }
        internal Product(string id) { definition = new ProductDefinition(id); }
    }

    public class ProductCollection
    {
        internal readonly List<Product> all = new List<Product>();
        public Product WithID(string id) => all.Find(p => p.definition.id == id);
    }

    public class PurchaseEventArgs
    {
        public Product purchasedProduct { get; }
        internal PurchaseEventArgs(Product product) { purchasedProduct = product; }
    }

    public class IDs : IEnumerable
    {
        readonly List<string> ids = new List<string>();
        /// <summary>
        /// The store arguments are dropped; in Unity IAP they give the product's ID on each named
        /// store.
        /// </summary>
        public void Add(string id, params string[] stores) { ids.Add(id); }
        public IEnumerator GetEnumerator() => ids.GetEnumerator();
    }

    public static class GooglePlay { public const string Name = "GooglePlay"; }

    public interface IPurchasingModule { }
    public class StandardPurchasingModule : IPurchasingModule
    {
        public static StandardPurchasingModule Instance() => new StandardPurchasingModule();
    }

    public interface IGooglePlayConfiguration { void SetPublicKey(string key); }
    class GooglePlayConfiguration : IGooglePlayConfiguration { public void SetPublicKey(string key) { } }

    public class ConfigurationBuilder
    {
        internal readonly ProductCollection products = new ProductCollection();
        public static ConfigurationBuilder Instance(IPurchasingModule module) => new ConfigurationBuilder();
        public ConfigurationBuilder AddProduct(string id, ProductType type, IDs storeIDs)
        {
            products.all.Add(new Product(id));
            return this;
        }
        public T Configure<T>() => (T)(object)new GooglePlayConfiguration();
    }

    public interface IStoreController
    {
        ProductCollection products { get; }
        void InitiatePurchase(Product product);
        void InitiatePurchase(string productId);
    }

    public interface IStoreExtension { }
    public interface IAppleExtensions : IStoreExtension { void RestoreTransactions(Action<bool> callback); }
    public interface IExtensionProvider { T GetExtension<T>() where T : IStoreExtension; }

    public interface IStoreListener
    {
        void OnInitialized(IStoreController controller, IExtensionProvider extensions);
        void OnInitializeFailed(InitializationFailureReason error);
        PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args);
        void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason);
    }

    public static class UnityPurchasing
    {
        public static bool TestPurchasesPaid;

        /// <summary>
        /// Calls OnInitialized at once and never OnInitializeFailed; Unity IAP initializes
        /// asynchronously and can report failure.
        /// </summary>
        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            var store = new Store { listener = listener, products = builder.products };
            listener.OnInitialized(store, store);
        }

        public static void ClearTransactionLog() { EngineHost.Print("[Billing] transaction log cleared"); }

        class Store : IStoreController, IExtensionProvider, IAppleExtensions
        {
            public IStoreListener listener;
            public ProductCollection products { get; set; }
            int orders;

            public void InitiatePurchase(string productId) { InitiatePurchase(products.WithID(productId)); }

            public void InitiatePurchase(Product product)
            {
                // Declines unless TestPurchasesPaid is set, with no payment dialog; Unity IAP
                // opens the store's own purchase flow.
                if (!TestPurchasesPaid)
                {
                    EngineHost.Print("[Billing] purchase of " + product?.definition.id + " declined");
                    listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined);
                    return;
                }
                // The "json" value carries its quotes escaped, so the game's backslash-stripping readers get valid JSON.
                string order = "GPA.0000-" + ++orders;
                string json = "{\"orderId\":\"" + order + "\",\"packageName\":\"" + Application.identifier + "\",\"productId\":\"" + product.definition.id
                    + "\",\"purchaseState\":0,\"purchaseToken\":\"token." + product.definition.id + "." + orders + "\"}";
                string payload = "{\"json\":\"" + Esc(Esc(json)) + "\",\"signature\":\"c2lnbmF0dXJl\"}";
                product.receipt = "{\"Store\":\"GooglePlay\",\"TransactionID\":\"" + order + "\",\"Payload\":\"" + Esc(payload) + "\"}";
                EngineHost.Print("[Billing] purchase of " + product.definition.id + " paid");
                // The returned result is ignored, so Pending does not keep the purchase open as in
                // Unity IAP, where it waits for ConfirmPendingPurchase.
                listener.ProcessPurchase(new PurchaseEventArgs(product));
            }

            static string Esc(string s) => s.Replace("\\", "\\\\").Replace("\"", "\\\"");

            public T GetExtension<T>() where T : IStoreExtension => (T)(object)this;

            public void RestoreTransactions(Action<bool> callback)
            {
                EngineHost.Print("[Billing] restore transactions");
                callback(true);
            }
        }
    }
}

namespace UnityEngine.Purchasing.Security
{
    public class IAPSecurityException : Exception { }
}
