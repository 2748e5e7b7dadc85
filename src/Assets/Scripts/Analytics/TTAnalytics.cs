/*
 * Singleton front for every analytics backend. On Awake it instantiates each configured prefab,
 * keeps it across scene loads and initializes its AnalyticsBase. Each public call then fans out to
 * those components in prefab order. Receipt validation is the exception and goes to a single
 * backend.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

namespace Fentaza.Analytics
{
    public class TTAnalytics : Singleton<TTAnalytics>, Fentaza.Dreamscapes.IAnalyticsModule
    {
        public GameObject[] analyticsPrefabs;

        List<AnalyticsBase> _analyticsServices;

        protected TTAnalytics() : base() { }

        void Awake()
        {
            _analyticsServices = new List<AnalyticsBase>();

            if (Debug.isDebugBuild)
                Debug.Log("TTAnalytics: Instantiating analytics");

            // Each prefab must carry an AnalyticsBase component. Otherwise GetComponent returns
            // null and the Init call throws, so the remaining prefabs never load.
            foreach (GameObject analyticsPrefab in analyticsPrefabs)
            {
                GameObject analyticsGameObject = GameObject.Instantiate(analyticsPrefab);
                DontDestroyOnLoad(analyticsGameObject);

                AnalyticsBase analyticsComponent = analyticsGameObject.GetComponent<AnalyticsBase>();
                _analyticsServices.Add(analyticsComponent);

                analyticsComponent.Init();
            }
        }

        public void SendCustomEvent(string customEventName, Dictionary<string, object> eventData = null)
        {
            Debug.Log("TTAnalytics: Sending custom event " + customEventName);

            foreach (AnalyticsBase analyticsService in _analyticsServices)
            {
                analyticsService.SendCustomEvent(customEventName, eventData);
            }
        }

        public void SendIAPEvent(string storeName, string productId, decimal price, string currency, string transactionId = null, string signature = null, bool isValidated = true)
        {
            Debug.Log("TTAnalytics: Sending IAP event " + productId);

            foreach (AnalyticsBase analyticsService in _analyticsServices)
            {
                analyticsService.SendIAPEvent(storeName, productId, price, currency, transactionId, signature, isValidated);
            }
        }

        /// <summary>
        /// Only the first backend that implements ITrackingIAPService validates, and it answers the
        /// callback itself. If it throws, the callback gets false and the exception message. When
        /// no backend implements the interface, the callback gets true with an empty message
        /// straight away. A null callback is allowed.
        /// </summary>
        public void ValidateIAP(string productIdentifier, string transactionId, decimal price, string priceString, string currency, string receipt, string signature, Action<bool, string> callback)
        {
            Debug.Log("TTAnalytics: Validate IAP " + productIdentifier);

            foreach (AnalyticsBase analyticsService in _analyticsServices)
            {
                var sa = analyticsService as ITrackingIAPService;
                if (sa == null)
                    continue;

                try
                {
                    sa.ValidateIAP(productIdentifier, transactionId, price, priceString, currency, receipt, signature, callback);
                }
                catch (Exception e)
                {
                    Debug.LogWarning("TTAnalytics: Validate IAP failed " + e.Message);
                    if (callback != null)
                        callback(false, e.Message);
                }
                // Returns after the first tracking backend whether or not it threw, so later
                // backends are never asked.
                return;
            }

            if (callback != null)
                callback(true, string.Empty);
        }
    }
}
