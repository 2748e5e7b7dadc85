/*
 * Records analytics through the AWS Mobile Analytics manager using Cognito identity-pool
 * credentials. The constructor makes sure the SDK's Unity initializer exists, sets the HTTP client
 * and logging by build type, and creates the manager for the app ID; every later call goes through
 * that manager. Custom events map each value to a string attribute or a numeric metric by its
 * runtime type. Purchases become monetization events only when validated.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

using Amazon;

using Amazon.CognitoIdentity;
using Amazon.MobileAnalytics;
using Amazon.MobileAnalytics.MobileAnalyticsManager;

using Amazon.Runtime;

using Amazon.Util;

namespace Fentaza.Analytics
{
    public class AWSAnalyticsService : IAnalyticsService
    {
        private CognitoAWSCredentials _credentials;
        private MobileAnalyticsManager _analyticsManager;

        // Global attributes, maintained throughout the session
        private CustomEvent _globalEvent = new CustomEvent("playerMembership");

        public AWSAnalyticsService(string appId, string identityPoolID, string bundleVersion, RegionEndpoint regionEndpoint, string customDeviceId = "")
        {
            // The SDK needs an UnityInitializer in the scene. One is created on a new GameObject
            // only when none is found, so building a second service adds no duplicate.
            if(GameObject.FindObjectOfType<Amazon.UnityInitializer>() == null) 
            {
                GameObject initializerGameObject;
                initializerGameObject = new GameObject("Unity Initializer");
                initializerGameObject.AddComponent<Amazon.UnityInitializer>();
            }

            var manangerConfig = new MobileAnalyticsManagerConfig();
            manangerConfig.AllowUseDataNetwork = true;

            AWSConfigs.HttpClient = AWSConfigs.HttpClientOption.UnityWebRequest;

            _globalEvent.AddGlobalAttribute("deviceId", customDeviceId);
            _globalEvent.AddGlobalAttribute("gameVer", bundleVersion);

            LoggingConfig loggingConfig = AWSConfigs.LoggingConfig;
            // Debug builds log SDK responses and metrics to the Unity console. Release builds log
            // nothing and keep responses only on error. The 4096-byte response limit is the same
            // in both.
            if (Debug.isDebugBuild)
            {
                loggingConfig.LogTo = LoggingOptions.UnityLogger;
                loggingConfig.LogMetrics = true;
                loggingConfig.LogResponses = ResponseLoggingOption.Always;
                loggingConfig.LogResponsesSizeLimit = 4096; // 4kb
                loggingConfig.LogMetricsFormat = LogMetricsFormatOption.Standard;
            }
            else
            {
                loggingConfig.LogTo = LoggingOptions.None;
                loggingConfig.LogMetrics = false;
                loggingConfig.LogResponses = ResponseLoggingOption.OnError;
                loggingConfig.LogResponsesSizeLimit = 4096; // 4kb
                loggingConfig.LogMetricsFormat = LogMetricsFormatOption.Standard;
            }

            // Initialize the Amazon Cognito credentials provider
            _credentials = new CognitoAWSCredentials(
                identityPoolID, // Identity pool ID
                regionEndpoint // Region
            );

            _analyticsManager = MobileAnalyticsManager.GetOrCreateInstance(appId, _credentials, regionEndpoint, manangerConfig);

            if(Debug.isDebugBuild)
                Debug.Log("AWSAnalyticsService: AWS Analytics initialized!");
        }

        /// <summary>
        /// Builds one CustomEvent from eventData: strings and bools become attributes, DateTime
        /// becomes whole seconds since 1970-01-01, and anything else is tried as a double metric. A
        /// value that cannot convert is logged and skipped rather than failing the event. A null
        /// eventData records an event with no attributes.
        /// </summary>
        public void SendCustomEvent(string customEventName, Dictionary<string, object> eventData)
        {
            var theEvent = new CustomEvent(customEventName);

            Debug.Log("AWSAnalyticsService: Sending custom event " + customEventName);

            // Assign values to the event attributes
            if (eventData != null)
            {
                foreach (var item in eventData)
                {
                    if (item.Value is string)
                    {
                        theEvent.AddAttribute(item.Key, Convert.ToString(item.Value));
                    }
                    else if (item.Value is DateTime)
                    {
                        // Subtracts the Unix epoch and truncates to int: 2 January 1970 at
                        // 00:00:30 gives 86430.
                        TimeSpan t = (DateTime)item.Value - new DateTime(1970, 1, 1);
                        int secondsSinceEpoch = (int)t.TotalSeconds;

                        theEvent.AddAttribute(item.Key, secondsSinceEpoch.ToString());
                    }
                    else if (item.Value is bool)
                    {
                        theEvent.AddAttribute(item.Key, Convert.ToString(item.Value));
                    }
                    else
                    {
                        try
                        {
                            double doubleValue = Convert.ToDouble(item.Value);
                            theEvent.AddMetric(item.Key, doubleValue);
                        }
                        catch
                        {
                            Debug.LogWarning("AWSAnalyticsService: Cannot parse this event value " + item.Value);
                            continue;
                        }
                    }
                }
            }

            _analyticsManager.RecordEvent(theEvent);
        }

        /// <summary>
        /// Unvalidated purchases are dropped here. The decimal price is cast to double and quantity
        /// is fixed at 1. extraEventData and each of its values must be non-null.
        /// </summary>
        public void SendIAPEvent(string storeName, string productId, decimal price, string currency, string transactionId, string signature, Dictionary<string, object> extraEventData, bool isValidated = true) // Purchase
        {
            if (isValidated)
            {
                var theEvent = new MonetizationEvent();
                theEvent.Quantity = 1;
                theEvent.ItemPrice = (double)price;
                theEvent.ProductId = productId;
                theEvent.Currency = currency;
                theEvent.TransactionId = transactionId;
                theEvent.Store = storeName;
                foreach (var item in extraEventData)
                {
                    theEvent.AddAttribute(item.Key, item.Value.ToString());
                }

                Debug.Log("AWSAnalyticsService: Sending IAP event " + productId);
                _analyticsManager.RecordEvent(theEvent);
            }
        }

        /// <summary>
        /// Both session calls do nothing while the manager is null.
        /// </summary>
        public void ResumeSession()
        {
            if (_analyticsManager != null)
            {
                _analyticsManager.ResumeSession();
            }
        }

        public void PauseSession()
        {
            if (_analyticsManager != null)
            {
                _analyticsManager.PauseSession();
            }
        }
    }
}
