/*
 * Sends analytics to AppsFlyer. The constructor configures and starts the SDK, and each method
 * then flattens its arguments into a string-to-string dictionary for the SDK. Every payload
 * carries a session_id entry taken from sessionId, which callers assign after construction.
 * ValidateIAP returns no result; the outcome goes to the callback receiver and the method names
 * registered in the constructor.
 */
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

namespace Fentaza.Analytics
{
    // Quick Reference https://support.appsflyer.com/hc/en-us/articles/115001295009-Unity-Quick-Reference-Guide-2019-Update-
    public class AFAnalyticsService : IAnalyticsService
    {
        /// <summary>
        /// Null until assigned, but the session_id entry is still added, with a null value.
        /// </summary>
        public string sessionId { get; set; }
        public string googlePublicKey { get; private set; }
        public bool isSandbox { get; private set; }
        /// <summary>
        /// Settings and listeners are registered before init is called with appsFlyerKey, so they
        /// are in place when the SDK starts. A null customDeviceId leaves the customer user ID
        /// unset.
        /// </summary>
        public AFAnalyticsService(string appsFlyerKey, string appId, string googlePublicKey, bool isSandbox, string customDeviceId = null)
        {
            this.googlePublicKey = googlePublicKey;
            this.isSandbox = isSandbox;

            // Set custom device ID if supplied
            if (customDeviceId != null)
            {
                AppsFlyer.setCustomerUserID(customDeviceId);
            }

            // Turn on the console output
            AppsFlyer.setIsDebug(Debug.isDebugBuild);

            AppsFlyer.setAppID(appId); // for Android & iOS
            // Conversion data and billing validation both pass the name of the
            // AppsFlyerTrackerCallbacks type as the receiver of their results. nameof keeps that
            // string in step with the type name.
            AppsFlyer.loadConversionData(nameof(AppsFlyerTrackerCallbacks));

            // Set In App Billing listener, and where to recieve the callbacks:
            AppsFlyer.createValidateInAppListener(nameof(AppsFlyerTrackerCallbacks), "onInAppBillingSuccess", "onInAppBillingFailure");

            // Initialize SDK
            AppsFlyer.init(appsFlyerKey);

            if (Debug.isDebugBuild)
                Debug.Log("AFAnalyticsService: AppsFlyer analytics initialized!");
        }

        /// <summary>
        /// session_id is added first, so an eventData key named session_id makes Dictionary.Add
        /// throw ArgumentException before anything is sent.
        /// </summary>
        public void SendCustomEvent(string customEventName, Dictionary<string, object> eventData)
        {
            // To send a rich in-app event with parameters
            var afEventData = new Dictionary<string, string>();
            afEventData.Add("session_id", sessionId);

            if (eventData != null)
            {
                // Convert the eventData objects to strings
                foreach (var item in eventData)
                {
                    // Null values become empty strings; other values use their own ToString().
                    afEventData.Add(item.Key, item.Value != null ? item.Value.ToString() : string.Empty);
                }
            }

            Debug.Log("AFAnalyticsService: Sending custom event " + customEventName);
            AppsFlyer.trackRichEvent(customEventName, afEventData);
        }

        /// <summary>
        /// Builds the purchase payload, with quantity always 1 and the booleans printed as True or
        /// False. currency, extraEventData and each extra value must be non-null. An extra key that
        /// matches one already added throws ArgumentException.
        /// </summary>
        public void SendIAPEvent(string storeName, string productId, decimal price, string currency, string transactionId, string signature, Dictionary<string, object> extraEventData, bool isValidated) // Purchase
        {

            // To send a rich in-app event with parameters
            var afEventData = new Dictionary<string, string>();
            afEventData.Add("session_id", sessionId);
            afEventData.Add("tt_content_id", productId);
            afEventData.Add("tt_content_type", "IAP");
            afEventData.Add("tt_currency", currency.ToUpper());
            // Invariant culture keeps a dot separator: 4.99m becomes 4.99 whatever the device
            // locale.
            afEventData.Add("tt_revenue", price.ToString("G", CultureInfo.InvariantCulture));
            afEventData.Add("tt_quantity", "1");

            afEventData.Add("tt_sandbox", isSandbox.ToString());
            afEventData.Add("tt_store_name", storeName);
            afEventData.Add("tt_validated", isValidated.ToString());
            if (!string.IsNullOrEmpty(transactionId))
                afEventData.Add("tt_receipt_id", transactionId);

            foreach (var item in extraEventData)
                afEventData.Add(item.Key, item.Value.ToString());

            Debug.Log("AFAnalyticsService: Sending IAP additionalParam " + Json.Serialize(afEventData));

            Debug.Log("AFAnalyticsService: Sending IAP event " + productId);
            // Sent whether or not the purchase is validated; isValidated only travels as the
            // tt_validated entry.
            AppsFlyer.trackRichEvent("tt_purchase", afEventData);
        }

        /// <summary>
        /// Passes receipt, signature, price and currency to validateReceipt. The outcome arrives at
        /// onInAppBillingSuccess or onInAppBillingFailure on the receiver registered in the
        /// constructor, not here. priceString is only logged.
        /// </summary>
        public void ValidateIAP(string productIdentifier, string transactionId, decimal price, string priceString, string currency, string receipt, string signature)
        {
            var afEventParams = new Dictionary<string, string>();
            afEventParams.Add("tt_price", price.ToString("G", CultureInfo.InvariantCulture));
            afEventParams.Add("session_id", sessionId);
            afEventParams.Add("tt_content_type", "IAP");
            if (!string.IsNullOrEmpty(transactionId))
                afEventParams.Add("tt_receipt_id", transactionId);

            Debug.Log("AFAnalyticsService: Validate IAP event " + productIdentifier);
            Debug.Log("AFAnalyticsService: Validate IAP additionalParam " + Json.Serialize(afEventParams));
            Debug.Log("AFAnalyticsService: Currency " + currency);
            Debug.Log("AFAnalyticsService: Price " + price.ToString("G", CultureInfo.InvariantCulture));
            Debug.Log("AFAnalyticsService: Price String " + priceString);
            AppsFlyer.validateReceipt(googlePublicKey, receipt, signature, price.ToString("G", CultureInfo.InvariantCulture), currency, afEventParams);
        }
    }
}
