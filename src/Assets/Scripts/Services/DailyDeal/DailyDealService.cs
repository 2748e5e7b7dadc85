// Fetches today's daily deals. There is no deal server here: the deals are the ones saved in the data folder (none until a test writes some).
using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;
using UniRx;
using UnityEngine;
using Zenject;

namespace Fentaza.Dreamscapes
{
    public class DailyDealService
    {
        private const string DealFileName = "daily_deals.json";

        [Inject] private BookKeepingDailyDealData bookKeepingDailyDealData;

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
            string json;
            try
            {
                string path = Path.Combine(Application.persistentDataPath, DealFileName);
                json = File.Exists(path) ? File.ReadAllText(path) : "[]";
                bookKeepingDailyDealData.SetDailyDeals(JsonConvert.DeserializeObject<List<DailyDealData>>(json));
            }
            catch (Exception ex)
            {
                if (onError != null) onError(ex.Message);
                return;
            }
            if (onSuccess != null) onSuccess(json);
        }

        // The debug variant asks for the deals of a custom date; locally it reads the same saved deals.
        public void GetCustomDailyDeal(Action<string> onSuccess = null, Action<string> onError = null)
        {
            GetDailyDeal(onSuccess, onError);
        }
    }
}
