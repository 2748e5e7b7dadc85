// Stand-in for Unity IAP (UnityEngine.Purchasing): products from the game's configuration and catalog, a local store that answers unpaid.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UnityEngine.Events;
using UnityEngine.Purchasing.Extension;

namespace UnityEngine.Purchasing
{
    public enum ProductType { Consumable, NonConsumable, Subscription }
    public enum AppStore { NotSpecified, GooglePlay, AmazonAppStore, AppleAppStore, fake }
    public enum FakeStoreUIMode { Default, StandardUser, DeveloperUser }
    public enum InitializationFailureReason { PurchasingUnavailable, NoProductsAvailable, AppNotKnown }
    public enum PurchaseFailureReason { PurchasingUnavailable, ExistingPurchasePending, ProductUnavailable, SignatureInvalid, UserCancelled, PaymentDeclined, DuplicateTransaction, Unknown }
    public enum PurchaseProcessingResult { Complete, Pending }

    public class ProductDefinition
    {
        public ProductDefinition(string id, string storeSpecificId, ProductType type) { this.id = id; this.storeSpecificId = storeSpecificId; this.type = type; }
        public string id { get; }
        public string storeSpecificId { get; }
        public ProductType type { get; }
    }

    public class ProductMetadata
    {
        public ProductMetadata(string priceString, string title, string description, string currencyCode, decimal localizedPrice)
        {
            localizedPriceString = priceString; localizedTitle = title; localizedDescription = description;
            isoCurrencyCode = currencyCode; this.localizedPrice = localizedPrice;
        }
        public string localizedPriceString { get; }
        public string localizedTitle { get; }
        public string localizedDescription { get; }
        public string isoCurrencyCode { get; }
        public decimal localizedPrice { get; }
    }

    public class Product
    {
        public Product(ProductDefinition definition, ProductMetadata metadata) { this.definition = definition; this.metadata = metadata; }
        public ProductDefinition definition { get; }
        public ProductMetadata metadata { get; }
        /// <summary>
        /// Fixed to true in this stub, whereas in Unity IAP it reflects whether the store reported
        /// the product as purchasable.
        /// </summary>
        public bool availableToPurchase => true;
        public string transactionID { get; internal set; }
        public string receipt { get; internal set; }
    }

    public class ProductCollection
    {
        readonly List<Product> products;
        internal ProductCollection(List<Product> products) { this.products = products; }
        public Product[] all => products.ToArray();
        public Product WithID(string id) => products.FirstOrDefault(p => p.definition.id == id);
    }

    public class PurchaseEventArgs
    {
        internal PurchaseEventArgs(Product product) { purchasedProduct = product; }
        public Product purchasedProduct { get; }
    }

    /// <summary>Store-specific product ids (id for each store name).</summary>
    public class IDs : IEnumerable<KeyValuePair<string, string>>
    {
        readonly Dictionary<string, string> ids = new Dictionary<string, string>();
        public void Add(string id, params string[] stores) { foreach (var s in stores) ids[s] = id; }
        public IEnumerator<KeyValuePair<string, string>> GetEnumerator() => ids.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => ids.GetEnumerator();
    }

    public interface IStoreController
    {
        ProductCollection products { get; }
        void InitiatePurchase(string productId);
    }

    public interface IStoreListener
    {
        void OnInitialized(IStoreController controller, IExtensionProvider extensions);
        void OnInitializeFailed(InitializationFailureReason error);
        PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);
        void OnPurchaseFailed(Product i, PurchaseFailureReason p);
    }

    public interface IStoreExtension { }

    public interface IExtensionProvider
    {
        T GetExtension<T>() where T : IStoreExtension;
    }

    public interface IAppleExtensions : IStoreExtension
    {
        void RestoreTransactions(Action<bool> callback);
        void RegisterPurchaseDeferredListener(Action<Product> callback);
    }

    /// <summary>The local store: no payment service here, so a purchase is declined unless a test sets <see cref="testStorePays"/>.</summary>
    public class StandardPurchasingModule : IPurchasingModule
    {
        static StandardPurchasingModule instance;
        public static StandardPurchasingModule Instance() => instance ??= new StandardPurchasingModule();

        public FakeStoreUIMode useFakeStoreUIMode { get; set; }
        /// <summary>
        /// Always reports the fake store here, whatever the platform, whereas Unity's module
        /// reports the store it targets.
        /// </summary>
        public AppStore appStore => AppStore.fake;
        /// <summary>Set only by a test: the local store then pays every purchase.</summary>
        public bool testStorePays { get; set; }
        public PurchaseFailureReason testStoreFailureReason { get; set; } = PurchaseFailureReason.PaymentDeclined;

        /// <summary>Answers a purchase of the product: a receipt when paid, else the failure reason.</summary>
        internal PurchaseFailureReason? Buy(Product product)
        {
            if (product == null) return PurchaseFailureReason.ProductUnavailable;
            if (!testStorePays) return testStoreFailureReason;
            product.transactionID = Guid.NewGuid().ToString("N");
            product.receipt = JsonConvert.SerializeObject(new Dictionary<string, object>
                { { "Store", "fake" }, { "TransactionID", product.transactionID }, { "Payload", "" } });
            return null;
        }

        /// <summary>A product with its title, description and local price from the default catalog.</summary>
        internal Product CreateProduct(string id, ProductType type)
        {
            var item = ProductCatalog.LoadDefaultCatalog().allProducts.FirstOrDefault(p => p.id == id);
            string title = item?.defaultDescription?.title ?? id, description = item?.defaultDescription?.description ?? "";
            // The price comes only from the catalog's Google price and is always shown as USD with
            // a dollar sign, whereas Unity IAP takes localized metadata from the store.
            decimal price = item?.googlePrice?.value ?? 0m;
            var priceString = "$" + price.ToString("0.00", System.Globalization.CultureInfo.InvariantCulture);
            return new Product(new ProductDefinition(id, id, type), new ProductMetadata(priceString, title, description, "USD", price));
        }
    }

    public class ConfigurationBuilder
    {
        internal readonly IPurchasingModule module;
        internal readonly List<(string id, ProductType type)> products = new List<(string, ProductType)>();
        ConfigurationBuilder(IPurchasingModule module) { this.module = module; }
        /// <summary>
        /// Only the first module is kept and the rest are ignored here, whereas Unity's builder
        /// uses every module it is given.
        /// </summary>
        public static ConfigurationBuilder Instance(IPurchasingModule first, params IPurchasingModule[] rest) => new ConfigurationBuilder(first);
        public ConfigurationBuilder AddProduct(string id, ProductType type) => AddProduct(id, type, null);
        /// <summary>
        /// The store-specific IDs are ignored here, so every store sees the product under its plain
        /// id, whereas Unity IAP maps the id for each store.
        /// </summary>
        public ConfigurationBuilder AddProduct(string id, ProductType type, IDs storeIDs)
        {
            products.RemoveAll(p => p.id == id);
            products.Add((id, type));
            return this;
        }
    }

    public static class UnityPurchasing
    {
        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            var store = (builder.module as StandardPurchasingModule) ?? StandardPurchasingModule.Instance();
            // Initialization finishes synchronously inside this call, unlike Unity IAP, which
            // reports OnInitialized or OnInitializeFailed later, once the store answers.
            if (builder.products.Count == 0) { listener.OnInitializeFailed(InitializationFailureReason.NoProductsAvailable); return; }
            var controller = new LocalStoreController(listener, store, builder.products.Select(p => store.CreateProduct(p.id, p.type)).ToList());
            listener.OnInitialized(controller, controller);
        }
    }

    class LocalStoreController : IStoreController, IExtensionProvider, IAppleExtensions
    {
        readonly IStoreListener listener;
        readonly StandardPurchasingModule store;
        public ProductCollection products { get; }

        public LocalStoreController(IStoreListener listener, StandardPurchasingModule store, List<Product> products)
        {
            this.listener = listener; this.store = store; this.products = new ProductCollection(products);
        }

        public void InitiatePurchase(string productId)
        {
            var product = products.WithID(productId);
            var failure = store.Buy(product);
            if (failure != null)
                listener.OnPurchaseFailed(product ?? new Product(new ProductDefinition(productId, productId, ProductType.Consumable),
                    new ProductMetadata("", productId, "", "USD", 0m)), failure.Value);
            else
                listener.ProcessPurchase(new PurchaseEventArgs(product));
        }

        public T GetExtension<T>() where T : IStoreExtension => this is T t ? t : default;
        /// <summary>
        /// Reports success at once without restoring anything, whereas Unity's Apple extension asks
        /// the App Store.
        /// </summary>
        public void RestoreTransactions(Action<bool> callback) => callback?.Invoke(true);
        /// <summary>
        /// The callback is never stored or called in this stub.
        /// </summary>
        public void RegisterPurchaseDeferredListener(Action<Product> callback) { }
    }

    /// <summary>Codeless IAP button: buys its product from the local store when its Button is clicked.</summary>
    public class IAPButton : MonoBehaviour
    {
        [Serializable] public class OnPurchaseCompletedEvent : UnityEvent<Product> { }
        [Serializable] public class OnPurchaseFailedEvent : UnityEvent<Product, PurchaseFailureReason> { }

        public string productId;
        public OnPurchaseCompletedEvent onPurchaseComplete = new OnPurchaseCompletedEvent();
        public OnPurchaseFailedEvent onPurchaseFailed = new OnPurchaseFailedEvent();

        void OnEnable() { GetComponent<UI.Button>()?.onClick.AddListener(PurchaseProduct); }
        void OnDisable() { GetComponent<UI.Button>()?.onClick.RemoveListener(PurchaseProduct); }

        public void PurchaseProduct()
        {
            var store = StandardPurchasingModule.Instance();
            var item = ProductCatalog.LoadDefaultCatalog().allProducts.FirstOrDefault(p => p.id == productId);
            // Buys straight from the module, with no initialization and no IStoreListener
            // involved, whereas Unity's IAPButton goes through the codeless store listener.
            var product = store.CreateProduct(productId, item?.type ?? ProductType.Consumable);
            var failure = store.Buy(product);
            if (failure == null) onPurchaseComplete.Invoke(product);
            else onPurchaseFailed.Invoke(product, failure.Value);
        }
    }

    /// <summary>The product catalog, read from the TextAsset Resources/IAPProductCatalog (JSON).</summary>
    public class ProductCatalog
    {
        public List<ProductCatalogItem> products = new List<ProductCatalogItem>();
        public ICollection<ProductCatalogItem> allProducts => products;

        public static ProductCatalog LoadDefaultCatalog()
        {
            var asset = Resources.Load<TextAsset>("IAPProductCatalog");
            return asset == null ? new ProductCatalog() : JsonConvert.DeserializeObject<ProductCatalog>(asset.text) ?? new ProductCatalog();
        }
    }

    public class ProductCatalogItem
    {
        public string id;
        public ProductType type;
        public List<StoreID> storeIDs = new List<StoreID>();
        public LocalizedProductDescription defaultDescription = new LocalizedProductDescription();
        public Price googlePrice = new Price();
        public ICollection<StoreID> allStoreIDs => storeIDs;
    }

    public class StoreID
    {
        public string store;
        public string id;
    }

    public class LocalizedProductDescription
    {
        public string title;
        public string description;
    }

    public class Price
    {
        public decimal value;
    }

    /// <summary>JSON decoding into Dictionary/List/primitive values.</summary>
    public static class MiniJson
    {
        public static object JsonDecode(string json) => string.IsNullOrEmpty(json) ? null : ToPlain(JToken.Parse(json));

        static object ToPlain(JToken token)
        {
            switch (token)
            {
                case JObject o: return o.Properties().ToDictionary(p => p.Name, p => ToPlain(p.Value));
                case JArray a: return a.Select(ToPlain).ToList();
                case JValue v: return v.Value;
                default: return null;
            }
        }
    }

    public static class UnityIAPMiniJSON
    {
        public static object jsonDecode(string json) => MiniJson.JsonDecode(json);
    }
}

namespace UnityEngine.Purchasing.Extension
{
    public interface IPurchasingModule { }
}
