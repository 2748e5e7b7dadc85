/*
 * Writes purchases to PlayFab as player events named iap_purchase, with a body built from the
 * purchase arguments plus any extra data.
 */
using PlayFab;
using PlayFab.ClientModels;

using System.Collections.Generic;

using UnityEngine;

namespace Fentaza.Analytics
{
    public class PFAnalyticsService : IAnalyticsService
    {
        public PFAnalyticsService() { }

        public void SendCustomEvent(string customEventName, Dictionary<string, object> eventData)
        {
        }

        /// <summary>
        /// Unlike the AWS and Unity services, this one still sends an unvalidated purchase, with
        /// tt_validated false. transactionId and signature are left out only when null, and
        /// storeName when null or empty. A null extraEventData throws, and an extra key that
        /// repeats a built-in key makes Add throw.
        /// </summary>
        public void SendIAPEvent(string storeName, string productId, decimal price, string currency, string transactionId, string signature, Dictionary<string, object> extraEventData, bool isValidated = true) // Purchase
        {
            var eventData = new Dictionary<string, object>();

            eventData.Add("product_id", productId);
            eventData.Add("price", System.Convert.ToDouble(price));
            eventData.Add("currency", currency);
            eventData.Add("tt_validated", isValidated);

            if (transactionId != null)
                eventData.Add("transaction_id", transactionId);
            if (signature != null)
                eventData.Add("signature", signature);
            if (!string.IsNullOrEmpty(storeName))
                eventData.Add("store", storeName);

            foreach (var item in extraEventData)
                eventData.Add(item.Key, item.Value);

            var request = new WriteClientPlayerEventRequest()
            {
                EventName = "iap_purchase",
                Body = eventData
            };

            Debug.Log("PFAnalyticsService: Sending IAP event " + productId);
            // The write is asynchronous: this method returns at once, and the result reaches only
            // the log, as the event ID or a warning.
            PlayFabClientAPI.WritePlayerEvent(request,
                (WriteEventResponse result) =>
                {
                    Debug.Log("PlayFab event ID: " + result.EventId);
                },
                (PlayFabError err) =>
                {
                    Debug.LogWarning(err.ErrorMessage);
                });
        }
    }
}
