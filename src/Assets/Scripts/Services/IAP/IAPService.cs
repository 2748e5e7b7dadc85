// The game's store: the shop items built from the IAP prize data assets, purchases and the claiming of what a
// purchase gives. No store is linked in this build: a purchase answers "not paid" (cancelled) unless a test sets
// PurchasesSucceed, and prices are unknown (empty).
using System;
using System.Collections.Generic;
using System.Linq;
using UniRx;
using UnityEngine;
using Zenject;

namespace Fentaza.Dreamscapes
{
    public class IAPService
    {
        private const string PrizeDataPath = "ScriptableObject/IAP Prize Data";

        [Inject] private IAPPrizeClaimer iapPrizeClaimer;

        // Set only by tests: purchases then succeed as if paid.
        public bool PurchasesSucceed { get; set; }

        private List<IAPPrizeData> prizeDatas;

        private List<IAPPrizeData> PrizeDatas
        {
            get
            {
                if (prizeDatas == null)
                    prizeDatas = Resources.LoadAll<IAPPrizeData>(PrizeDataPath).Where(x => x != null).ToList();
                return prizeDatas;
            }
        }

        public List<IAPShopItemViewModel> IapShopItemViewModels
        {
            get { return PrizeDatas.Select(CreateViewModel).ToList(); }
        }

        public List<IAPShopItemViewModel> BundleIapViewModels
        {
            get { return PrizeDatas.Where(x => x.type == IAPPrizeDataType.BUNDLE).Select(CreateViewModel).ToList(); }
        }

        // The prize data for each product id, in the order given; unknown ids are left out when skipMissing.
        public List<IAPPrizeData> GetIAPPrizeDataFromNames(List<string> productIds, bool skipMissing)
        {
            var result = new List<IAPPrizeData>();
            if (productIds == null)
                return result;
            foreach (var id in productIds)
            {
                var data = GetPrizeData(id);
                if (data != null || !skipMissing)
                    result.Add(data);
            }
            return result;
        }

        public IObservable<IAPPurchaseResult> Purchase(string iapId)
        {
            return Observable.Defer(() =>
            {
                Debug.Log("[IAP] Purchase " + iapId + (PurchasesSucceed ? ": paid (test)" : ": not paid"));
                var result = PurchasesSucceed
                    ? new IAPPurchaseResult(null, false, 0m, string.Empty, iapId)
                    : new IAPPurchaseResult(null, true, 0m, string.Empty, iapId);
                return Observable.Return(result);
            });
        }

        // Gives the player what the product contains.
        public void ClaimIapReward(string iapId)
        {
            var data = GetPrizeData(iapId);
            if (data != null)
                iapPrizeClaimer.ClaimPrize(data);
        }

        public string GetLocalizedPriceFromIAPCatalog(string iapId)
        {
            return string.Empty;
        }

        public string GetDiscountValueString(string parentIapId, string iapId)
        {
            return "0";
        }

        private IAPPrizeData GetPrizeData(string productId)
        {
            if (string.IsNullOrEmpty(productId))
                return null;
            return PrizeDatas.Find(x => x.productId == productId);
        }

        private IAPShopItemViewModel CreateViewModel(IAPPrizeData data)
        {
            return new IAPShopItemViewModel
            {
                IapID = data.productId,
                LocalPrice = GetLocalizedPriceFromIAPCatalog(data.productId),
                parentIap = string.IsNullOrEmpty(data.parentProductId) ? null
                    : new ParentIAPViewModel(data.parentProductId, GetLocalizedPriceFromIAPCatalog(data.parentProductId)),
                IapPrizes = data.iapPrizes,
                BannerText = data.bannerText,
                BannerPanelImage = data.bannerImage,
                Type = data.type,
                Image = data.image
            };
        }
    }
}
