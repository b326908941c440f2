// Stand-in for Unity IAP (UnityEngine.Purchasing), the billing service: there is no store, so
// Initialize reports the configured products on the next frame (no price known, never bought), every purchase
// fails with PurchasingUnavailable and a restore reports failure. Nothing is ever paid.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine.Purchasing
{
    public enum ProductType { Consumable, NonConsumable, Subscription }

    public enum InitializationFailureReason { PurchasingUnavailable }

    public enum PurchaseFailureReason { PurchasingUnavailable }

    public enum PurchaseProcessingResult { Complete }

    public class GooglePlay { public const string Name = "GooglePlay"; }
    public class WinRT { public const string Name = "WinRT"; }
    public class AppleAppStore { public const string Name = "AppleAppStore"; }

    public interface IPurchasingModule { }

    public class StandardPurchasingModule : IPurchasingModule
    {
        public static StandardPurchasingModule Instance() => new StandardPurchasingModule();
    }

    // A product's id in each store, by store name.
    public class IDs : IEnumerable
    {
        readonly Dictionary<string, string> ids = new Dictionary<string, string>();

        public void Add(string id, params string[] stores)
        {
            foreach (string store in stores)
            {
                ids[store] = id;
            }
        }

        public IEnumerator GetEnumerator() => ids.GetEnumerator();
    }

    public class ProductDefinition
    {
        public readonly string id;
        public readonly ProductType type;

        public ProductDefinition(string id, ProductType type)
        {
            this.id = id;
            this.type = type;
        }
    }

    // What a store tells of a product; with no store, nothing is known.
    public class ProductMetadata
    {
        public readonly string localizedPriceString = "", localizedTitle = "", localizedDescription = "", isoCurrencyCode = "";
        public readonly decimal localizedPrice;
    }

    public class Product
    {
        public readonly ProductDefinition definition;
        public readonly ProductMetadata metadata = new ProductMetadata();
        public readonly bool availableToPurchase = true;
        // Set by a store for a bought product: never here.
        public readonly string receipt, transactionID;

        public Product(ProductDefinition definition)
        {
            this.definition = definition;
        }
    }

    public class ProductCollection
    {
        readonly List<Product> products;

        public ProductCollection(List<Product> products)
        {
            this.products = products;
        }

        public Product WithID(string id) => products.Find(p => p.definition.id == id);
    }

    public class PurchaseEventArgs
    {
        /// <summary>
        /// This stub never sets purchasedProduct, so it is always null, while Unity IAP fills it
        /// with the product that was bought.
        /// </summary>
        public Product purchasedProduct { get; }
    }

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
    }

    public interface IStoreExtension { }

    public interface IAppleExtensions : IStoreExtension
    {
        void RestoreTransactions(Action<bool> callback);
    }

    public interface IExtensionProvider
    {
        T GetExtension<T>() where T : IStoreExtension;
    }

    public class ConfigurationBuilder
    {
        internal readonly List<ProductDefinition> products = new List<ProductDefinition>();

        public static ConfigurationBuilder Instance(IPurchasingModule module) => new ConfigurationBuilder();

        /// <summary>
        /// This stub ignores storeIDs and keeps only the product's own id, while Unity IAP uses the
        /// per-store ids to name the product in each store.
        /// </summary>
        public ConfigurationBuilder AddProduct(string id, ProductType type, IDs storeIDs)
        {
            products.Add(new ProductDefinition(id, type));
            return this;
        }
    }

    public static class UnityPurchasing
    {
        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            // a store answers in the background: here on the next frame the Host runs
            Host.nextFrame.Add(() => listener.OnInitialized(new StoreController(listener, builder.products.ConvertAll(d => new Product(d))), new ExtensionProvider()));
        }

        class StoreController : IStoreController
        {
            readonly IStoreListener listener;

            public ProductCollection products { get; }

            public StoreController(IStoreListener listener, List<Product> products)
            {
                this.listener = listener;
                this.products = new ProductCollection(products);
            }

            public void InitiatePurchase(Product product)
            {
                Debug.Log("Purchase of " + product.definition.id + " failed: no store");
                listener.OnPurchaseFailed(product, PurchaseFailureReason.PurchasingUnavailable);
            }
        }

        class ExtensionProvider : IExtensionProvider, IAppleExtensions
        {
            public T GetExtension<T>() where T : IStoreExtension => (T)(IStoreExtension)this;

            public void RestoreTransactions(Action<bool> callback)
            {
                Debug.Log("Restore failed: no store");
                callback(false);
            }
        }
    }
}
