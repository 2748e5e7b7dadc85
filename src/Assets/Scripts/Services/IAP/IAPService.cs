// The game's store: shop items from the IAP prize data; purchases and prices through UIAPService (Unity IAP); ClaimIapReward gives a prize.
using System;
using System.Collections.Generic;
using System.Linq;
using Fentaza.IAP;
using UniRx;
using UnityEngine;
using Zenject;

namespace Fentaza.Dreamscapes
{
    public class IAPService
    {
        private const string PrizeDataPath = "ScriptableObject/IAP Prize Data";

        [Inject] private IAPPrizeClaimer iapPrizeClaimer;
        [Inject] private IAPSuccessSignal iapSuccessSignal;

        /// <summary>
        /// The store is created with the service, and Init runs in the constructor. Initialising
        /// therefore starts as soon as the service is resolved.
        /// </summary>
        private readonly UIAPService store = new UIAPService();
        /// <summary>
        /// An AsyncSubject replays its single value to late subscribers. Purchases asked for before
        /// or after init both wait for it, and a failed init makes every later purchase error.
        /// </summary>
        private readonly AsyncSubject<Unit> initialized = new AsyncSubject<Unit>();
        /// <summary>
        /// One stream is shared by all purchases. Each Purchase call filters it by its own product
        /// id.
        /// </summary>
        private readonly Subject<IAPPurchaseResult> purchaseResults = new Subject<IAPPurchaseResult>();
        /// <summary>
        /// This list stays empty until init succeeds. Until then, prices read as empty strings and
        /// discounts read as "0".
        /// </summary>
        private List<IAPPrice> prices = new List<IAPPrice>();
        private List<IAPPrizeData> prizeDatas;

        public IAPService()
        {
            store.onInit += (result, catalog) =>
            {
                if (!result.IsSuccess)
                {
                    initialized.OnError(result.Error);
                    return;
                }
                prices = catalog;
                initialized.OnNext(Unit.Default);
                initialized.OnCompleted();
            };
            // A success carries a null error. A failure carries the store's error, or a generic
            // exception when the store gave none. The cancelled flag is passed on separately.
            store.onPurchaseComplete += (result, receipt) => purchaseResults.OnNext(new IAPPurchaseResult(
                result.IsSuccess ? null : result.Error ?? new Exception("Purchase failed"), result.IsCancelled,
                receipt.Price, receipt.CurrencyCode, receipt.ItemId));
            store.Init();
        }

        private List<IAPPrizeData> PrizeDatas
        {
            // Loaded from Resources on first access and then cached for the service's lifetime.
            get { return prizeDatas ?? (prizeDatas = Resources.LoadAll<IAPPrizeData>(PrizeDataPath).ToList()); }
        }

        public List<IAPShopItemViewModel> IapShopItemViewModels
        {
            // Rebuilt on each read, so prices reflect the catalog at the moment of the call.
            get { return PrizeDatas.Select(CreateViewModel).ToList(); }
        }

        public List<IAPShopItemViewModel> BundleIapViewModels
        {
            get { return PrizeDatas.Where(x => x.type == IAPPrizeDataType.BUNDLE).Select(CreateViewModel).ToList(); }
        }

        public List<IAPPrizeData> GetIAPPrizeDataFromNames(List<string> productIds, bool skipMissing)
        {
            // Ids map to prize data in order. Unknown ids become null entries unless skipMissing
            // drops them, and a null list gives an empty result.
            return (productIds ?? new List<string>()).Select(GetPrizeData).Where(x => x != null || !skipMissing).ToList();
        }

        // Answers once the store has answered the purchase (paid, failed or cancelled).
        public IObservable<IAPPurchaseResult> Purchase(string iapId)
        {
            return initialized.SelectMany(_ => Observable.Create<IAPPurchaseResult>(observer =>
            {
                // The listener subscribes before the store is asked, so a result raised during
                // store.Purchase is not missed. Take(1) ends the stream after the first answer for
                // this id, and disposing it only stops listening.
                var answer = purchaseResults.Where(x => x.IapID == iapId).Take(1).Subscribe(observer);
                store.Purchase(iapId);
                return answer;
            }));
        }

        public void ClaimIapReward(string iapId)
        {
            var data = GetPrizeData(iapId);
            // An unknown id grants nothing and fires no signal.
            if (data == null)
                return;
            iapPrizeClaimer.ClaimPrize(data);
            iapSuccessSignal.Fire(data);
        }

        public string GetLocalizedPriceFromIAPCatalog(string iapId)
        {
            var price = GetPrice(iapId);
            return price != null ? price.LocalPrice : string.Empty;
        }

        // The discount of a bundle against its parent product, in whole percent.
        public string GetDiscountValueString(string parentIapId, string iapId)
        {
            var parent = GetPrice(parentIapId);
            var item = GetPrice(iapId);
            // A missing price or a non-positive parent price gives "0", which also avoids dividing
            // by zero.
            if (parent == null || item == null || parent.Price <= 0)
                return "0";
            // Parent 10 and item 7.5 give (1 - 0.75) * 100 = 25, shown as "25". An item dearer
            // than its parent gives a negative value. Math.Round rounds midpoints to even by
            // default, so 12.5 becomes "12".
            return Math.Round((1 - item.Price / parent.Price) * 100).ToString("0");
        }

        private IAPPrice GetPrice(string iapId)
        {
            // Returns the first catalog entry with this ItemId, or null, including before init.
            return prices.Find(x => x.ItemId == iapId);
        }

        private IAPPrizeData GetPrizeData(string productId)
        {
            return PrizeDatas.Find(x => x.productId == productId);
        }

        private IAPShopItemViewModel CreateViewModel(IAPPrizeData data)
        {
            // parentIap is null when IAPUtility treats the parent id as none. Otherwise it carries
            // the parent's localized price, so the view can show the bundle against it.
            return new IAPShopItemViewModel
            {
                IapID = data.productId,
                LocalPrice = GetLocalizedPriceFromIAPCatalog(data.productId),
                parentIap = IAPUtility.IsBundleNone(data.parentProductId) ? null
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
