/*
 * Counts match-three scene loads while forced ads apply, and uses that count to decide when an
 * interstitial ad may be shown. Initialize hooks Unity's sceneLoaded event and Dispose unhooks it.
 * Each qualifying load increments playTimes. CanShowAds compares the count with the configured
 * interval, and TryToShowAdsInGameplay resets the count before showing the ad.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using System;
using Zenject;
using UniRx;

public class AdsGameplaySystem : BaseSystem, IInitializable, IDisposable
{
    [Inject]
    private Fentaza.Dreamscapes.InterstitialAdsService interstitialAdsService = null;
    [Inject]
    private Fentaza.Dreamscapes.BookKeepingPlayerData bookKeepingPlayerData = null;

    [Inject]
    private GameConfigGetter gameConfigGetter = null;

    //--------------------------------------------- SHOW ADS ON GAMEPLAY ---------------------------------------------//
    public int playTimes;
    public string lastUnloadedSceneName;
    protected override void ExecuteSystem() { }

    public void Initialize()
    {
        SceneManager.sceneLoaded += OnSceneLoaded;
    }

    public void Dispose()
    {
        SceneManager.sceneLoaded -= OnSceneLoaded;
    }

    private void OnSceneLoaded(Scene scene, LoadSceneMode loadSceneMode)
    {
        OnSceneLoaded(scene.name);
    }

    public void OnSceneLoaded(string sceneName)
    {
        if (SceneLoaderWrapper.IsMatchThreeScene(sceneName))
        {
            if (bookKeepingPlayerData.ShouldShowForcedAds)
                playTimes++;
        }
    }

    public bool CanShowAds
    {
        get
        {
            // The config value is truncated to int; with an interval of 3, this turns true on the
            // third counted load.
            return playTimes >= (int)gameConfigGetter.GameConfig_Ads_GetInterstitialAdsInterval().Value;
        }
    }

    public bool TryToShowAdsInGameplay(Action adsFinishCallback)
    {
         
    bool canShow = CanShowAds;
    if (canShow)
    {
        // The counter is reset before the ad is requested, so the count restarts even if the ad
        // then fails. The callback runs once on error or on completion, not for each emitted item.
        ResetPlayTimes();
        interstitialAdsService.ShowInterstitialAds(false).Subscribe(
            obj => {},
            ex => adsFinishCallback.Invoke(),
            () => { adsFinishCallback.Invoke(); }
        );
    }
    return canShow;

    }

    private void ResetPlayTimes()
    {
        playTimes = 0;
    }
}
