// Fetches the daily deals from the content server (the remote config's dailyDealsURL) outside Development; the deals
// served are those of the day asked for and expire at its end (UTC). In Development there are none.
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using UniRx;
using Zenject;

namespace Fentaza.Dreamscapes
{
    public class DailyDealService
    {
        [Inject] private BookKeepingDailyDealData bookKeepingDailyDealData;
        [Inject] private AppEnvironmentData appEnvironmentData;
        [Inject] private AnnouncementDateData announcementDateData;
        [Inject] private DiContainer container;

        public IObservable<Unit> GetDailyDealStream()
        {
            return Observable.Create<Unit>(obs =>
            {
                GetDailyDeal(
                    res => { obs.OnNext(Unit.Default); obs.OnCompleted(); },
                    err => obs.OnError(new Exception(err)));
                return Disposable.Empty;
            });
        }

        public void GetDailyDeal(Action<string> onSuccess = null, Action<string> onError = null)
        {
            GetDailyDeal(DateTime.UtcNow.Date, onSuccess, onError);
        }

        // The debug variant asks for the deals of the announcement date chosen in the dev setup.
        public void GetCustomDailyDeal(Action<string> onSuccess = null, Action<string> onError = null)
        {
            GetDailyDeal(announcementDateData.announcementCustomDate.Date, onSuccess, onError);
        }

        private void GetDailyDeal(DateTime day, Action<string> onSuccess, Action<string> onError)
        {
            if (appEnvironmentData.ENV == AppENV.DEVELOPMENT)
            {
                bookKeepingDailyDealData.SetDailyDeals(null);
                if (onSuccess != null) onSuccess("[]");
                return;
            }
            var remoteAssetsConfig = new RemoteAssetsConfig();
            container.Inject(remoteAssetsConfig);
            ObservableWWW.Get(remoteAssetsConfig.DailyDealsURL).Subscribe(json =>
            {
                List<DailyDealData> deals;
                try
                {
                    deals = JsonConvert.DeserializeObject<List<DailyDealData>>(json);
                    deals.ForEach(d => d.expiryDate = day.AddDays(1));
                }
                catch (Exception ex)
                {
                    if (onError != null) onError(ex.Message);
                    return;
                }
                bookKeepingDailyDealData.SetDailyDeals(deals);
                if (onSuccess != null) onSuccess(json);
            }, err => { if (onError != null) onError(err.Message); });
        }
    }
}
