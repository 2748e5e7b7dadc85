/*
 * Asset describing an IAP product's prizes, banner and images, plus the serializable prize entry
 * used as reward data.
 */
using UnityEngine;
using System;
using AdvancedInspector;
using Fentaza;

namespace Fentaza.Dreamscapes
{
    [CreateAssetMenu(menuName = "Dreamscapes/IAP Prize Data", fileName = "IAP Prize Data")]
    public class IAPPrizeData : ScriptableObject
    {
        [IAPProductCatalog(false)]
        public string productId;

        /// <summary>
        /// Shown only for BUNDLE and OTHER types, through IsParentIAPShown; its list is built with
        /// includeNone set to true.
        /// </summary>
        [IAPProductCatalog(true), Inspect("IsParentIAPShown")]
        public string parentProductId;
        public IAPPrize[] iapPrizes;
        public string bannerText;
        public IAPPrizeDataType type;

        /// <summary>
        /// Both image fields are shown only for STANDARD and PACK types, through IsImageFieldShown.
        /// </summary>
        [Inspect("IsImageFieldShown")]
        public Sprite image;
        [Inspect("IsImageFieldShown")]
        public Sprite bannerImage;

        private bool IsImageFieldShown()
        {
            return type.Equals(IAPPrizeDataType.STANDARD) || type.Equals(IAPPrizeDataType.PACK);
        }

        private bool IsParentIAPShown()
        {
            return type.Equals(IAPPrizeDataType.BUNDLE) || type.Equals(IAPPrizeDataType.OTHER);
        }
    }

    [Serializable]
    public class IAPPrize : IRewardData
    {
        public IAPPrizeType iapPrizeType;
        public int amount;

        public IAPPrizeType RewardType {
            get { return iapPrizeType;}
            set { iapPrizeType = value;}
        }
        public int Amount {
            get { return amount;}
            set { amount = value;}
        }
    }
    
}
