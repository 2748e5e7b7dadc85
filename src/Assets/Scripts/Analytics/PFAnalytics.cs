/*
 * Defers creating the PlayFab analytics service until the PlayFab client is logged in. Init checks
 * every frame; on the first frame the check passes, it builds the service, sets IsInitialized and
 * stops.
 */
using UnityEngine;

using System.Linq;

using PlayFab;
using PlayFab.ClientModels;

using UniRx;

namespace Fentaza.Analytics
{
    public class PFAnalytics : AnalyticsBase
    {
        public PFAnalytics() : base() { }

        public override void Init()
        {
            Observable.EveryUpdate()
                .Where((long deltaTime) => PlayFabClientAPI.IsClientLoggedIn())
                .Take(1)
                .Subscribe((long deltaTime) =>
                {
                    _analyticsService = new PFAnalyticsService();
                    IsInitialized = true;
                });
        }
    }
}
