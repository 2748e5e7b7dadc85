/*
 * Copies the sections of a parsed unified app config into the injected economy and analytics
 * config objects. It also keeps a lazily built Json.NET settings object for turning config text
 * into typed objects. SetGameConfig overwrites every economy constant and the analytics row on
 * each call. The IAP and play-on sections are the exception: they keep their previous values when
 * the incoming section is null.
 */
using Newtonsoft.Json;
using Fentaza.Dreamscapes;
using UnityEngine;
using Zenject;

public class GameConfigMutator
{
    [Inject] GameEconomyConfig gameEconomyConfig;
    [Inject] GameAnalyticsConfig gameAnalyticsConfig;

    JsonSerializerSettings _serializationSettings;
    /// <summary>
    /// Built on first access and reused afterwards. TypeNameHandling.Auto lets JSON carry a type
    /// name wherever the runtime type differs from the declared one. The obscured-value converter
    /// is added only once, because this block runs only while the field is null.
    /// </summary>
    JsonSerializerSettings DeserializerSettings
    {
        get
        {
            if (_serializationSettings == null)
            {
                _serializationSettings = new JsonSerializerSettings()
                {
                    TypeNameHandling = TypeNameHandling.Auto,
                };
                _serializationSettings.Converters.Add(new ObscuredValueConverter());
            }

            return _serializationSettings;
        }
    }

    public void SetGameConfig(AppConfigUnified appConfig)
    {
        gameEconomyConfig.AdsCurrencyConstant = appConfig.ads;
        gameEconomyConfig.BoosterCurrencyConstant = appConfig.boosters;
        gameEconomyConfig.MiscCurrencyConstant = appConfig.misc;
        gameEconomyConfig.GamePlayCurrencyConstant = appConfig.gameplay;
        gameEconomyConfig.RewardedAdsCurrencyConstant = appConfig.rewardedAds;
        gameEconomyConfig.RewardAdsPlayOnConstant = appConfig.rewardsAdsPlayOn;
        gameEconomyConfig.RewardAdsLoadoutConstant = appConfig.rewardsAdsLoadout;
        gameEconomyConfig.RewardsConstant = appConfig.rewards;
        // A null section here means the config did not provide it, so the existing IAP and play-on
        // values are left in place rather than cleared.
        if (appConfig.iap != null)
        {
            gameEconomyConfig.iapConstant = appConfig.iap;
        }
        if (appConfig.playOnConfigData != null)
        {
            gameEconomyConfig.playOnConfigData = appConfig.playOnConfigData;
        }
        
        gameAnalyticsConfig.analyticsRow = appConfig.analytics;
    }

    T DeserializeConfig<T>(string value)
    {
        return JsonConvert.DeserializeObject<T>(value, DeserializerSettings);
    }
}
