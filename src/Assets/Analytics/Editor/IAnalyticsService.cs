/*
 * Sends named custom events with key-value payloads, and purchase events carrying store, price and
 * receipt details.
 */
using System.Collections.Generic;

namespace Fentaza.Analytics
{
    public interface IAnalyticsService
    {
        void SendCustomEvent(string customEventName, Dictionary<string, object> eventData);
        /// <summary>
        /// isValidated carries the validation outcome together with the purchase.
        /// </summary>
        void SendIAPEvent(string storeName, string productId, decimal price, string currency, string transactionId,
            string signature, Dictionary<string, object> extraEventData, bool isValidated);
    }
}
