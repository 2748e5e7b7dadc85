/*
 * Immutable purchase data types, each built in one constructor call, with every property
 * read-only. IAPItem holds identity and display text, IAPPrice adds type and pricing, and
 * IAPReceipt adds store proof, so a receipt can be passed anywhere an item or price is expected.
 */
namespace Fentaza.IAP
{
    [System.Serializable]
    public class IAPItem
    {
        /// <summary>
        /// isActive defaults to true, so callers that omit it get an active item.
        /// </summary>
        public IAPItem(string itemId, string itemTitle, string itemDescription, bool isActive = true)
        {
            ItemId = itemId;
            ItemTitle = itemTitle;
            ItemDescription = itemDescription;
            IsActive = isActive;
        }

        public string ItemId { get; }
        public string ItemTitle { get; }
        public string ItemDescription { get; }
        public bool IsActive { get; }
    }

    [System.Serializable]
    public class IAPPrice : IAPItem
    {
        public IAPPrice(string itemId, string itemTitle, string itemDescription, bool isActive, ItemType type, decimal price, string localPrice, string currencyCode) :
                        base(itemId, itemTitle, itemDescription, isActive)
        {
            Type = type;
            Price = price;
            LocalPrice = localPrice;
            CurrencyCode = currencyCode;
        }

        public ItemType Type { get; }
        /// <summary>
        /// Price is the decimal amount used in arithmetic, while LocalPrice is a display string and
        /// is never parsed here.
        /// </summary>
        public decimal Price { get; }
        public string LocalPrice { get; }
        public string CurrencyCode { get; }
    }

    [System.Serializable]
    public class IAPReceipt : IAPPrice
    {
        /// <summary>
        /// The base constructor is always passed true for isActive, so every receipt reads as
        /// active. The store fields default to null when a store supplies no transaction, receipt
        /// or signature data.
        /// </summary>
        public IAPReceipt(string itemId, string itemTitle, string itemDescription, ItemType type, decimal price, string localPrice, string currencyCode, AppStoreType appStore,
                          string transactionId = null, string rawReceipt = null, string receipt = null, string signature = null) :
                          base(itemId, itemTitle, itemDescription, true, type, price, localPrice, currencyCode)
        {
            TransactionId = transactionId;
            RawReceipt = rawReceipt;
            Receipt = receipt;
            AppStore = appStore;
            Signature = signature;
        }

        public string TransactionId { get; }
        public string Receipt { get; }
        public string RawReceipt { get; }
        public AppStoreType AppStore { get; }
        public string Signature { get; }
    }
}
