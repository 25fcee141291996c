// Stand-in for the Unity IAP SDK: a store with no payment behind it. It lists the builder's
// products and answers every purchase as unpaid. Only a test's own call to ApproveNextPurchase
// lets one purchase through, and nothing in the game or the start makes that call.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Purchasing
{
    public enum ProductType { Consumable, NonConsumable, Subscription }
    public enum InitializationFailureReason { PurchasingUnavailable, NoProductsAvailable, AppNotKnown }
    public enum PurchaseProcessingResult { Complete, Pending }
    public enum PurchaseFailureReason { PurchasingUnavailable, ExistingPurchasePending, ProductUnavailable, SignatureInvalid, UserCancelled, PaymentDeclined, DuplicateTransaction, Unknown }

    public interface IPurchasingModule { }
    public interface IStoreExtension { }

    public interface IAppleExtensions : IStoreExtension
    {
        void RestoreTransactions(Action<bool> callback);
    }

    public interface IExtensionProvider
    {
        T GetExtension<T>() where T : IStoreExtension;
    }

    public interface IStoreController
    {
        ProductCollection products { get; }
        void InitiatePurchase(Product product);
    }

    public interface IStoreListener
    {
        void OnInitialized(IStoreController controller, IExtensionProvider extensions);
        void OnInitializeFailed(InitializationFailureReason error);
        PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);
        void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason);
    }

    public class StandardPurchasingModule : IPurchasingModule
    {
        public static StandardPurchasingModule Instance() => new StandardPurchasingModule();
    }

    public class ProductDefinition
    {
        public string id, storeSpecificId;
        public ProductType type;
    }

    public class ProductMetadata
    {
        public string localizedPriceString;
    }

    public class Product
    {
        public ProductDefinition definition;
        public ProductMetadata metadata;
        public bool availableToPurchase = true;
        public bool hasReceipt;
    }

    public class ProductCollection
    {
        internal readonly List<Product> all = new List<Product>();
        public Product WithID(string id) => all.FirstOrDefault(p => p.definition.id == id);
    }

    public class PurchaseEventArgs
    {
        public Product purchasedProduct;
    }

    public class ConfigurationBuilder
    {
        internal readonly ProductCollection products = new ProductCollection();

        public static ConfigurationBuilder Instance(IPurchasingModule module) => new ConfigurationBuilder();

        /// <summary>The stand-in store lists every product at its one test price.</summary>
        public ConfigurationBuilder AddProduct(string id, ProductType type)
        {
            products.all.Add(new Product
            {
                definition = new ProductDefinition { id = id, storeSpecificId = id, type = type },
                metadata = new ProductMetadata { localizedPriceString = "$0.99" }
            });
            return this;
        }
    }

    public class UnityPurchasing : IStoreController, IExtensionProvider, IAppleExtensions
    {
        internal static bool approveNext;
        IStoreListener listener;
        public ProductCollection products { get; private set; }

        /// <summary>
        /// The listener hears OnInitialized at once, before Initialize returns, and never hears
        /// OnInitializeFailed; Unity IAP initializes asynchronously and can report a failure.
        /// </summary>
        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            var store = new UnityPurchasing { listener = listener, products = builder.products };
            listener.OnInitialized(store, store);
        }

        /// <summary>For tests only: the next purchase is paid and goes through ProcessPurchase.</summary>
        public static void ApproveNextPurchase() => approveNext = true;

        public void InitiatePurchase(Product product)
        {
            if (!approveNext)
            {
                Debug.Log("Store: '" + product.definition.id + "' was not paid for");
                listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined);
                return;
            }
            approveNext = false;
            product.hasReceipt = true;
            // The value ProcessPurchase returns is discarded, so Pending ends the purchase just as
            // Complete does; Unity IAP keeps a Pending purchase open until it is confirmed.
            listener.ProcessPurchase(new PurchaseEventArgs { purchasedProduct = product });
        }

        public T GetExtension<T>() where T : IStoreExtension => (T)(object)this;

        /// <summary>Only what this run bought has a receipt to restore.</summary>
        public void RestoreTransactions(Action<bool> callback)
        {
            foreach (var p in products.all.Where(p => p.hasReceipt)) listener.ProcessPurchase(new PurchaseEventArgs { purchasedProduct = p });
            callback(true);
        }
    }
}
