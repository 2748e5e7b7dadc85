// Base of one analytics backend component: it creates its service in Init and forwards events to it once initialised.
using System.Collections.Generic;
using UnityEngine;

namespace Fentaza.Analytics
{
    /// <summary>
    /// Subclasses implement Init, which is meant to create _analyticsService and set IsInitialized.
    /// Until both hold, the Send methods drop events silently and do not queue them.
    /// </summary>
    public abstract class AnalyticsBase : MonoBehaviour
    {
        /// <summary>
        /// This is set by the subclass in Init. While it is null, every Send call does nothing,
        /// even after IsInitialized is set.
        /// </summary>
        protected IAnalyticsService _analyticsService;

        public bool IsInitialized { get; protected set; }

        public abstract void Init();

        public void SendCustomEvent(string customEventName, Dictionary<string, object> eventData = null)
        {
            if (!IsInitialized || _analyticsService == null) return;
            // A null eventData is replaced with an empty dictionary, so the service always gets a
            // non-null payload.
            _analyticsService.SendCustomEvent(customEventName, eventData ?? new Dictionary<string, object>());
        }

        public void SendIAPEvent(string storeName, string productId, decimal price, string currency, string transactionId = null, string signature = null, bool isValidated = true)
        {
            if (!IsInitialized || _analyticsService == null) return;
            // The extra-data argument is always a new empty dictionary. transactionId and
            // signature pass through as given, possibly null.
            _analyticsService.SendIAPEvent(storeName, productId, price, currency, transactionId, signature, new Dictionary<string, object>(), isValidated);
        }
    }
}
