/*
 * Asset linking a catalog bundle ID to a prize set and a banner sprite for a local offer.
 */
using UnityEngine;

namespace Fentaza.Dreamscapes
{
    [CreateAssetMenu(menuName = "Dreamscapes/IAP Local Offer Data", fileName = "IAP Local Offer Data")]
    public class IAPLocalOfferData : ScriptableObject
    {
        /// <summary>
        /// The list is built with includeNone set to true.
        /// </summary>
        [IAPProductCatalog(true)]
        public string referredBundleId;
        public IAPPrizeData iapPrizeData;
        public Sprite iapOfferBannerSprite;
    }
}
