/*
 * Reports purchases to Unity Analytics. The constructor sets the user ID when one is given and
 * turns on device stats.
 */
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.Analytics;

namespace Fentaza.Analytics
{
    public class UAnalyticsService : IAnalyticsService
    {
        public UAnalyticsService(string customDeviceId = null)
        {
            // Set custom device ID if supplied
            if (customDeviceId != null)
            {
                UnityEngine.Analytics.Analytics.SetUserId(customDeviceId);
            }

            UnityEngine.Analytics.Analytics.deviceStatsEnabled = true;
        }

        public void SendCustomEvent(string customEventName, Dictionary<string, object> eventData)
        {
        }

        /// <summary>
        /// The log line is written for every purchase, but Analytics.Transaction runs only when
        /// isValidated is true. The decimal price is passed unchanged.
        /// </summary>
        public void SendIAPEvent(string storeName, string productId, decimal price, string currency, string transactionId, string signature, Dictionary<string, object> extraEventData, bool isValidated) // Purchase
        {
            Debug.Log("UAnalyticsService: Sending IAP event " + productId);

            if (isValidated)
            {
                UnityEngine.Analytics.Analytics.Transaction(productId, price, currency, transactionId, signature, true);
            }
        }
    }
}
