// Stand-in for Unity IAP, UnityEngine.Purchasing (not the real library): only what the game calls.
// The store is unpaid: every purchase fails and a restore finds nothing, unless a test sets UnityPurchasing.PurchaseApprover.
using System;
using System.Collections.Generic;

namespace UnityEngine.Purchasing
{
    public enum ProductType { NonConsumable }
    public enum PurchaseProcessingResult { Complete, Pending }
    public enum PurchaseFailureReason { ProductUnavailable, PaymentDeclined }
    public enum InitializationFailureReason { NoProductsAvailable }

    public class StandardPurchasingModule
    {
        private static readonly StandardPurchasingModule _instance = new StandardPurchasingModule();
        public static StandardPurchasingModule Instance() { return _instance; }
    }

    public class ConfigurationBuilder
    {
        internal readonly List<ProductDefinition> _products = new List<ProductDefinition>();
        /// <summary>
        /// Ignores the module and returns a new empty builder; Unity IAP takes the store from the
        /// module.
        /// </summary>
        public static ConfigurationBuilder Instance(StandardPurchasingModule first) { return new ConfigurationBuilder(); }

        public ConfigurationBuilder AddProduct(string id, ProductType type)
        {
            _products.RemoveAll(x => x.id == id);
            _products.Add(new ProductDefinition(id, type));
            return this;
        }
    }

    public class ProductDefinition
    {
        public readonly string id;
        public readonly string storeSpecificId;
        public ProductDefinition(string pId, ProductType pType) { id = pId; storeSpecificId = pId; }
    }

    public class ProductMetadata
    {
        public readonly string localizedPriceString;
        public readonly string localizedDescription;
        public ProductMetadata(string pPrice, string pDescription) { localizedPriceString = pPrice; localizedDescription = pDescription; }
    }

    public class Product
    {
        public readonly ProductDefinition definition;
        public readonly ProductMetadata metadata;
        /// <summary>
        /// Always true in this stub; in Unity IAP it is false when the store does not offer the
        /// product.
        /// </summary>
        public bool availableToPurchase { get { return true; } }

        internal Product(ProductDefinition pDefinition)
        {
            definition = pDefinition;
            // Price comes from the table below and description is the id with spaces for
            // underscores, not store data as in Unity IAP; an id not in the table throws
            // KeyNotFoundException, so Initialize throws at once.
            metadata = new ProductMetadata(_prices[pDefinition.id], pDefinition.id.Replace('_', ' '));
        }

        // The store's catalog: each product the game adds has its own price.
        private static readonly Dictionary<string, string> _prices = new Dictionary<string, string> { { "premium", "$4.99" }, { "remove_ads", "$2.99" }, { "rare_items", "$1.99" } };
    }

    public class ProductCollection
    {
        private readonly List<Product> _products;
        internal ProductCollection(List<Product> pProducts) { _products = pProducts; }
        public Product WithID(string id) { return _products.Find(x => x.definition.id == id); }
    }

    public class PurchaseEventArgs
    {
        public readonly Product purchasedProduct;
        internal PurchaseEventArgs(Product pProduct) { purchasedProduct = pProduct; }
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

    public static class UnityPurchasing
    {
        // Stand-in only, for tests: decides a purchase; null (the default) or false declines it.
        public static Func<Product, bool> PurchaseApprover = null;

        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            var products = builder._products.ConvertAll(x => new Product(x));
            Store.NextFrame(() =>
            {
                if (products.Count == 0) listener.OnInitializeFailed(InitializationFailureReason.NoProductsAvailable);
                else { var store = new Store(listener, products); listener.OnInitialized(store, store); }
            });
        }
    }

    internal class Store : IStoreController, IExtensionProvider, IAppleExtensions
    {
        private static readonly List<Action> _queue = new List<Action>();
        private readonly IStoreListener _listener;
        public ProductCollection products { get; }

        internal Store(IStoreListener pListener, List<Product> pProducts) { _listener = pListener; products = new ProductCollection(pProducts); }

        internal static void NextFrame(Action pAction)
        {
            _queue.Add(pAction);
            EngineLoop.FrameUpdate -= Tick;
            EngineLoop.FrameUpdate += Tick;
        }

        private static void Tick()
        {
            var due = _queue.ToArray();
            _queue.Clear();
            foreach (var action in due) action();
        }

        public void InitiatePurchase(Product product)
        {
            NextFrame(() =>
            {
                // ProcessPurchase's result is dropped, so Pending changes nothing; Unity IAP keeps
                // such a purchase open until confirmed.
                if (product == null || products.WithID(product.definition.id) != product)
                    _listener.OnPurchaseFailed(product, PurchaseFailureReason.ProductUnavailable);
                else if (UnityPurchasing.PurchaseApprover != null && UnityPurchasing.PurchaseApprover(product))
                    _listener.ProcessPurchase(new PurchaseEventArgs(product));
                else
                    _listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined);
            });
        }

        public T GetExtension<T>() where T : IStoreExtension { return this is T extension ? extension : default(T); }

        // Nothing was ever paid for, so the restore succeeds and brings back nothing.
        public void RestoreTransactions(Action<bool> callback) { NextFrame(() => callback(true)); }
    }
}
