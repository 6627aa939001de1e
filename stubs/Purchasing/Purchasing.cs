// Stand-in for Unity IAP (UnityEngine.Purchasing), a billing service. Initialize answers
// OnInitialized on a later frame; every purchase is answered unpaid (PaymentDeclined) unless a
// test's own call sets StandInStore.paysForTests; restoring answers false.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine.Purchasing
{
    public enum ProductType { Consumable, NonConsumable, Subscription }
    public enum PurchaseProcessingResult { Complete, Pending }
    public enum InitializationFailureReason { PurchasingUnavailable, NoProductsAvailable, AppNotKnown }
    public enum PurchaseFailureReason { PurchasingUnavailable, ExistingPurchasePending, ProductUnavailable, SignatureInvalid, UserCancelled, PaymentDeclined, DuplicateTransaction, Unknown }

    public interface IStoreListener
    {
        void OnInitialized(IStoreController controller, IExtensionProvider extensions);
        void OnInitializeFailed(InitializationFailureReason error);
        PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);
        void OnPurchaseFailed(Product i, PurchaseFailureReason p);
    }
    public interface IStoreController { void InitiatePurchase(string productId); }
    public interface IStoreExtension { }
    public interface IAppleExtensions : IStoreExtension { void RestoreTransactions(Action<bool> callback); }
    public interface IExtensionProvider { T GetExtension<T>() where T : IStoreExtension; }
    public interface IPurchasingModule { }

    public class ProductDefinition
    {
        public string id;
        public ProductType type;
    }
    public class Product
    {
        public ProductDefinition definition;
    }
    public class PurchaseEventArgs
    {
        public Product purchasedProduct;
    }

    public class IDs : IEnumerable
    {
        readonly List<KeyValuePair<string, string>> ids = new List<KeyValuePair<string, string>>();
        public void Add(string id, string store) => ids.Add(new KeyValuePair<string, string>(id, store));
        public IEnumerator GetEnumerator() => ids.GetEnumerator();
    }

    public static class GooglePlay { public const string Name = "GooglePlay"; }
    public static class AppleAppStore { public const string Name = "AppleAppStore"; }
    public static class AmazonApps { public const string Name = "AmazonAppStore"; }

    public class StandardPurchasingModule : IPurchasingModule
    {
        public static StandardPurchasingModule Instance() => new StandardPurchasingModule();
    }

    public class ConfigurationBuilder
    {
        internal readonly Dictionary<string, ProductDefinition> products = new Dictionary<string, ProductDefinition>();
        public static ConfigurationBuilder Instance(IPurchasingModule module) => new ConfigurationBuilder();
        public ConfigurationBuilder AddProduct(string id, ProductType type, IDs storeIDs)
        {
            // The store-specific IDs are ignored in this stub, so a product is known only by its
            // general id, whereas Unity IAP maps each store's own id to it.
            products[id] = new ProductDefinition { id = id, type = type };
            return this;
        }
    }

    public static class UnityPurchasing
    {
        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            var store = new StandInStore { listener = listener, builder = builder };
            Engine.nextFrame.Add(() => listener.OnInitialized(store, store));
        }
    }

    /// <summary>The store's answers; unpaid unless a test sets paysForTests.</summary>
    public class StandInStore : IStoreController, IExtensionProvider, IAppleExtensions
    {
        public static bool paysForTests;
        internal IStoreListener listener;
        internal ConfigurationBuilder builder;

        public void InitiatePurchase(string productId)
        {
            builder.products.TryGetValue(productId, out var def);
            var product = new Product { definition = def ?? new ProductDefinition { id = productId } };
            Engine.nextFrame.Add(() =>
            {
                // A product that was never added through AddProduct always fails with
                // ProductUnavailable, and a known one fails with PaymentDeclined while
                // paysForTests is false.
                if (paysForTests && def != null) listener.ProcessPurchase(new PurchaseEventArgs { purchasedProduct = product });
                else listener.OnPurchaseFailed(product, def == null ? PurchaseFailureReason.ProductUnavailable : PurchaseFailureReason.PaymentDeclined);
            });
        }
        public T GetExtension<T>() where T : IStoreExtension => (T)(object)this;
        /// <summary>
        /// In this stub a restore always reports false on the next frame and never triggers
        /// ProcessPurchase for earlier purchases.
        /// </summary>
        public void RestoreTransactions(Action<bool> callback) => Engine.nextFrame.Add(() => callback(false));
    }
}
