/*
 * Sets the shape every store-specific purchase class follows: a MonoBehaviour that reports each
 * result through callbacks and the OnPurchase event. Subclasses implement initialise, purchase,
 * restore and price lookup. They alone set the state properties the base exposes.
 */
using System.Collections.Generic;

namespace Fentaza.IAP
{
    public abstract class IAPBase : UnityEngine.MonoBehaviour
    {
        //= Events =//

        public System.Action<IAPReceipt> OnPurchase;

        //= Variables =//

        protected IIAPService _iapService;

        //= Properties =//

        public bool IsInitialized { get; protected set; }
        public bool IsProcessing { get; protected set; }

        /// <summary>
        /// Protected setters leave Catalog and PurchaseHistory null until a subclass fills them.
        /// </summary>
        public List<IAPPrice> Catalog { get; protected set; }
        public Dictionary<string, IAPReceipt> PurchaseHistory { get; protected set; }

        //= IIAPService Implementation =//

        public abstract void Init(System.Action<IAPResult, List<IAPPrice>> callback);
        public abstract void Purchase(string itemId, System.Action<IAPResult, IAPReceipt> callback);
        public abstract void Restore(System.Action<IAPResult, Dictionary<string, IAPReceipt>> callback);
        public abstract void GetLocalizedPrice(string itemId, System.Action<IAPResult, IAPPrice> callback);
    }
}
