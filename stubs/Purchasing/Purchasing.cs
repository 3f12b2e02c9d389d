// Stand-in for Unity IAP (UnityEngine.Purchasing): initializes with the configured products, every purchase is declined (UNPAID).
using System;
using System.Collections.Generic;

namespace UnityEngine.Purchasing
{
    public enum ProductType
    {
        NonConsumable
    }

    public enum PurchaseProcessingResult
    {
        Complete
    }

    public enum InitializationFailureReason
    {
    }

    public enum PurchaseFailureReason
    {
        PaymentDeclined
    }

    public interface IPurchasingModule
    {
    }

    public class StandardPurchasingModule : IPurchasingModule
    {
        public static StandardPurchasingModule Instance()
        {
            return new StandardPurchasingModule();
        }
    }

    public class ProductDefinition
    {
        public string id { get; private set; }
        public string storeSpecificId { get; private set; }

        public ProductDefinition(string id, string storeSpecificId)
        {
            this.id = id;
            this.storeSpecificId = storeSpecificId;
        }
    }

    public class Product
    {
        public ProductDefinition definition { get; private set; }
        public bool availableToPurchase { get; private set; }

        public Product(string id, ProductType type)
        {
            // The store-specific id is always the plain id, every product can be bought, and the
            // type argument is ignored.
            definition = new ProductDefinition(id, id);
            availableToPurchase = true;
        }
    }

    public class ProductCollection
    {
        private readonly List<Product> all;

        internal ProductCollection(List<Product> products)
        {
            all = products;
        }

        /// <summary>The product with this id, or null.</summary>
        public Product WithID(string id)
        {
            foreach (Product product in all)
            {
                if (product.definition.id == id)
                {
                    return product;
                }
            }
            return null;
        }
    }

    public class PurchaseEventArgs
    {
        public Product purchasedProduct { get; private set; }

        public PurchaseEventArgs(Product purchasedProduct)
        {
            this.purchasedProduct = purchasedProduct;
        }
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

    public interface IStoreExtension
    {
    }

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
        internal readonly List<Product> products = new List<Product>();

        private ConfigurationBuilder()
        {
        }

        public static ConfigurationBuilder Instance(IPurchasingModule module)
        {
            // The module argument is ignored.
            return new ConfigurationBuilder();
        }

        /// <summary>Adds a product; a second add of the same id is ignored.</summary>
        public ConfigurationBuilder AddProduct(string id, ProductType type)
        {
            foreach (Product product in products)
            {
                if (product.definition.id == id)
                {
                    return this;
                }
            }
            products.Add(new Product(id, type));
            return this;
        }
    }

    public static class UnityPurchasing
    {
        /// <summary>Calls listener.OnInitialized at once with a controller holding the builder's products.</summary>
        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            // Initialization finishes at once and never fails, so OnInitializeFailed is never
            // called. Unity IAP initializes asynchronously against the store.
            StoreController controller = new StoreController(listener, new List<Product>(builder.products));
            Engine.Print("Purchasing: Initialize with " + builder.products.Count + " product(s)");
            listener.OnInitialized(controller, new ExtensionProvider());
        }
    }

    internal sealed class StoreController : IStoreController
    {
        private readonly IStoreListener listener;

        public ProductCollection products { get; private set; }

        internal StoreController(IStoreListener listener, List<Product> products)
        {
            this.listener = listener;
            this.products = new ProductCollection(products);
        }

        /// <summary>Never charges: always ends in OnPurchaseFailed(product, PaymentDeclined).</summary>
        public void InitiatePurchase(Product product)
        {
            string id = product == null ? "(null)" : product.definition.id;
            Engine.Print("Purchasing: InitiatePurchase " + id + " -> " + PurchaseFailureReason.PaymentDeclined);
            // The listener hears the result inside InitiatePurchase, and ProcessPurchase is never
            // reached. Unity IAP reports the outcome later, from the store.
            listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined);
        }
    }

    internal sealed class ExtensionProvider : IExtensionProvider
    {
        public T GetExtension<T>() where T : IStoreExtension
        {
            // The Apple extension is returned on every platform. A requested type it does not
            // implement gives default.
            object extension = new AppleExtensions();
            return extension is T found ? found : default(T);
        }
    }

    internal sealed class AppleExtensions : IAppleExtensions
    {
        /// <summary>Nothing was ever bought, so restoring succeeds with nothing to restore.</summary>
        public void RestoreTransactions(Action<bool> callback)
        {
            Engine.Print("Purchasing: RestoreTransactions -> nothing to restore");
            if (callback != null)
            {
                callback(true);
            }
        }
    }
}
