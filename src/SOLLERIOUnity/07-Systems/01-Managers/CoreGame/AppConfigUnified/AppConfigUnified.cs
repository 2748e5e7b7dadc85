/*
 * Holds the whole app configuration as one serializable object, with one field per section;
 * AppConfigParser fills it from JSON and AppConfigUnifiedUtil compares two instances by ver.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using UnityEngine;
using Fentaza.Dreamscapes;

[Serializable]
public class AppConfigUnified
{
    /// <summary>
    /// Its configVersion string is parsed as a System.Version when picking the newer of two
    /// configs.
    /// </summary>
    public ConfigVersionContainer ver;

    public string appBundleId;

    public AppStoreURL appStoreURL;

    public AdsRow ads;

    public List<RewardedAdsRow> rewardedAds;

    public RewardedAdsPlayOnRow rewardsAdsPlayOn;

    public RewardedAdsLoadoutRow rewardsAdsLoadout;

    public AnalyticsRow analytics;

    public BoostersRow boosters;

    public GameplayRow gameplay;

    public MiscRow misc;

    public RewardsRow rewards;

    public List<MultiplierData> multiplier;

    public List<LevelDataManifestModel> levels;

    public IAPRow iap;

    public PlayOnConfigData playOnConfigData;

    public AppConfigUnified() { }
}

[Serializable]
public class AppStoreURL
{
    /// <summary>
    /// Shows a multi-line text box in the Unity Inspector, between 3 and 10 lines tall.
    /// </summary>
    [TextArea(3, 10)]
    public string android;

    [TextArea(3, 10)]
    public string iOS;

    public AppStoreURL() { }
}
