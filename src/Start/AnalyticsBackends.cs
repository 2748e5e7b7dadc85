// The analytics back-end prefabs the hub (TTAnalytics.analyticsPrefabs) instantiates: AWS Mobile Analytics, PlayFab
// player events and Unity Analytics, each one object with its AnalyticsBase component, recording through its stand-in.
using Fentaza.Analytics;
using UnityEngine;

public static class AnalyticsBackends
{
    static readonly string[] Paths = { "Prefabs/Analytics/AWSAnalytics", "Prefabs/Analytics/PFAnalytics", "Prefabs/Analytics/UAnalytics" };

    [RuntimeInitializeOnLoadMethod(RuntimeInitializeLoadType.BeforeSceneLoad)]
    static void Register()
    {
        EngineHost.RegisterPrefab(Paths[0], () =>
        {
            var aws = new GameObject("AWSAnalytics").AddComponent<AWSAnalytics>();
            aws.awsRegion = AWSAnalytics.AWSRegions.USEast1;
            aws.appId = "dreamscapes";
            aws.identityPoolID = "local";
            return aws.gameObject;
        });
        EngineHost.RegisterPrefab(Paths[1], () => new GameObject("PFAnalytics", typeof(PFAnalytics)));
        EngineHost.RegisterPrefab(Paths[2], () => new GameObject("UAnalytics", typeof(UAnalytics)));
    }

    public static GameObject[] Prefabs() => System.Array.ConvertAll(Paths, path => Resources.Load<GameObject>(path));
}
