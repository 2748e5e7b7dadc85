/*
 * Builds the Unity Analytics service with the device's unique identifier and marks itself
 * initialized at once.
 */
using UnityEngine;
using UnityEngine.Analytics;

namespace Fentaza.Analytics
{
    public class UAnalytics : AnalyticsBase
    {
        public UAnalytics() : base() { }

        public override void Init()
        {
            _analyticsService = new UAnalyticsService(SystemInfo.deviceUniqueIdentifier);
            IsInitialized = true;
        }
    }
}
