/*
 * Runs the startup config patch as one Rx chain. It first picks between the saved local config and
 * the bundled default and saves that choice. Depending on the environment, it then downloads the
 * remote config, keeps the newer one and checks client compatibility. The result is saved locally,
 * applied to game systems, and used to fetch missing level data. A single ProgressNotifier,
 * created in StartPatchProcess, is advanced by UpdateProgress at each step, so no step can run
 * before StartPatchProcess has set it. Signals report start, progress, success, error and end to
 * listeners.
 */
using Newtonsoft.Json;
using System;
using UniRx;
using UnityEngine;
using UnityEngine.Assertions;
using Zenject;

public class PatchSystem
{
    [Inject]
    private AppConfigValidator appConfigValidator;
    [Inject]
    private LocalConfigManager localConfigManager;
    [Inject]
    private SollerioCrypto crypto;
    [Inject]
    private Fentaza.Dreamscapes.BookKeepingPlayerData bookKeepingPlayerData;
    [Inject]
    private Fentaza.Dreamscapes.BookKeepingAnalyticsData bookKeepingAnalyticsData;
    [Inject]
    private GameConfigMutator gameConfigMutator;
    [Inject]
    private MultiplierSystem multiplierSystem;
    [Inject]
    private RemoteAssetsConfig remoteAssetConfig;
    [Inject]
    private PatchLevelDataManifestSystem patchLevelDataManifestSystem;
    [Inject]
    private AppEnvironmentData appEnvironmentData;
    [Inject]
    private Fentaza.Dreamscapes.AdsLifeSystem adsLifeSystem;
    [Inject]
    private InitialLoadSignal.PatchSystemSignal.ConfigStream_Start_Signal configStream_Start_Signal;
    [Inject]
    private InitialLoadSignal.PatchSystemSignal.ConfigStream_Success_Signal configStream_Success_Signal;
    [Inject]
    private InitialLoadSignal.PatchSystemSignal.ConfigStream_Error_Signal configStream_Error_Signal;
    [Inject]
    private InitialLoadSignal.PatchSystemSignal.ConfigStream_Progress_Signal configStream_Progress_Signal;
    [Inject]
    private InitialLoadSignal.PatchSystemSignal.ConfigStream_End_Signal configStream_End_Signal;
    [Inject]
    private Fentaza.Dreamscapes.GlobalSignal.ConfigCheckResultSignal configCheckResultSignal;
    /// <summary>
    /// Shared step counter, created with a total of 11 in StartPatchProcess; each UpdateProgress
    /// call adds 1 and rebroadcasts it.
    /// </summary>
    private ProgressNotifier progress;

    /// <summary>
    /// The start signal, the progress reset and the first increment happen at call time, not at
    /// subscription. Each subscription to the returned observable runs the whole sequence again
    /// and, on success, emits one Unit and completes.
    /// </summary>
    public IObservable<Unit> StartPatchProcess()
    {
        configStream_Start_Signal.Fire();

        // Init progress notifier
        progress = new ProgressNotifier(
            11, 0, InitialLoadConstant.PatchSystemProgressEnum.INIT_GAME_CONFIG.ToString()
        );
        // Counts the initial step, so the notifier already stands at 1 of 11 before any config
        // work.
        UpdateProgress(InitialLoadConstant.PatchSystemProgressEnum.INIT_GAME_CONFIG.ToString());

        // The returned Disposable.Empty means disposing the outer subscription does not stop the
        // inner chain.
        return Observable.Create<Unit>((IObserver<Unit> obs) => {
            UpdateConfigSequence()
            .Select((AppConfigUnified updateConfigStream) => Unit.Default)
            .Finally(() => {
                // Finally runs whether the chain completes or fails, so the check result,
                // completion progress and end signal always fire.
                configCheckResultSignal.Fire();
                progress.Complete(
                    Fentaza.Dreamscapes.LocalizationWrapper.GetSplashTranslation(
                        InitialLoadConstant.PatchSystemProgressEnum.INIT_GAME_CONFIG_COMPLETED.ToString(), true
                    )
                );
                configStream_Progress_Signal.Fire(progress);
                configStream_End_Signal.Fire();

                obs.OnNext(Unit.Default);
                obs.OnCompleted();
                return;
            })
            .Subscribe(_ => {
                // Only one config comes out of the chain when every step succeeds, so this fires
                // once per run.
                configStream_Success_Signal.Fire();
                return;
            }, (Exception ex) => {
                // WWW download errors are already caught further down, so this sees other
                // failures, such as a failed local save.
                configStream_Error_Signal.Fire(new InitialLoadError(ex));
                obs.OnError(ex);
                return;
            });

            return Disposable.Empty;
        });
    }

    /// <summary>
    /// Pure local reconciliation happens before any network call, so the chain starts from a config
    /// that is already on disk.
    /// </summary>
    private IObservable<AppConfigUnified> UpdateConfigSequence()
    {
        AppConfigUnified bestPossibleAppConfig = null;
        AppConfigUnified defaultAppConfig = localConfigManager.LoadDefaultConfigObject();
        AppConfigUnified localAppConfig = localConfigManager.LoadLocalConfigObject();

        if (localAppConfig == null)
        {
            bestPossibleAppConfig = defaultAppConfig;
        }
        else
        {
            // With no saved config the bundled default is used as is; otherwise GetNewerAppConfig
            // chooses between the two.
            bestPossibleAppConfig = AppConfigUnifiedUtil.GetNewerAppConfig(localAppConfig, defaultAppConfig);
        }
        // Saving here means the chosen local config is persisted even if every later step fails.
        localConfigManager.SaveLocalConfig(AppConfigParser.ConvertToJSON(bestPossibleAppConfig));
        patchLevelDataManifestSystem.SaveMissingLevelDataFromResources(defaultAppConfig);

        // Each step feeds the next: fetched config, then SaveConfig, then ApplyConfigStream, then
        // level download. An error in SaveConfig skips apply and level download. The final value
        // is whatever DownloadAndSaveMissingLevels emits.
        return GetAppConfigBasedOnAppENV(bestPossibleAppConfig)
        .SelectMany(downloadStream => SaveConfig(downloadStream), (AppConfigUnified downloadStream, AppConfigUnified savedConfig) => new {
            downloadStream, savedConfig
        })
        .SelectMany(a => ApplyConfigStream(a.savedConfig), (a, applyedConfig) => new {
            a, applyedConfig
        })
        .SelectMany(a => patchLevelDataManifestSystem.DownloadAndSaveMissingLevels(a.applyedConfig), (a, downloadLevelsConfig) => downloadLevelsConfig);
    }

    /// <summary>
    /// PRODUCTION reads the URL from Unity RemoteSettings key "appConfigURL", falling back to
    /// RemoteAssetsConfig. STAGING and SANDBOX use RemoteAssetsConfig directly.
    /// </summary>
    private IObservable<AppConfigUnified> GetAppConfigBasedOnAppENV(AppConfigUnified selectedConfig)
    {
        AppENV ENV = appEnvironmentData.ENV;
        switch (ENV)
        {
            case AppENV.PRODUCTION:
                string appConfigURL = RemoteSettings.GetString("appConfigURL", remoteAssetConfig.AppConfigURL);
                return DownloadAppConfigSequence(selectedConfig, appConfigURL);
            case AppENV.STAGING:
            case AppENV.SANDBOX:
                return DownloadAppConfigSequence(selectedConfig, remoteAssetConfig.AppConfigURL);
        }

        // Any other environment skips the network and its progress steps, passing the local choice
        // straight on.
        return Observable.Return(selectedConfig);
    }

    /// <summary>
    /// Only WWWErrorException is caught. It marks the config check as ERROR, clears the
    /// level-update flag and continues with the local choice, so an offline start still saves and
    /// applies a config. Other exception types pass on to StartPatchProcess.
    /// </summary>
    private IObservable<AppConfigUnified> DownloadAppConfigSequence(AppConfigUnified selectedAppConfig, string appConfigURL)
    {
        UpdateProgress(InitialLoadConstant.PatchSystemProgressEnum.START_DOWNLOAD_PROGRESS.ToString());

        return DownloadRemoteAppConfig(appConfigURL)
        .SelectMany(downloadResult => GetNewerConfig(selectedAppConfig, downloadResult), (downloadResult, config) => new {
            downloadResult, config
        })
        .SelectMany(a => ValidateConfig(a.config), (a, validatedConfig) => validatedConfig)
        .Catch((WWWErrorException ex) => {
            bookKeepingAnalyticsData.configCheckResult = Fentaza.Dreamscapes.AnalyticsConst.ConfigCheckResult.ERROR;
            bookKeepingAnalyticsData.SetLevelUpdateAvailable(false, true);

            if (UnityEngine.Debug.isDebugBuild)
            {
                UnityEngine.Debug.LogErrorFormat("*** ERROR *** [Downloading Config Stream]\n{0}\nContinue to next stream", ex.RawErrorMessage);
            }

            return Observable.Return(selectedAppConfig);
        })
        .Do(_ => {
            UnityEngine.Debug.Log("[Download Config Stream] @END");
            return;
        });
    }

    /// <summary>
    /// ObservableWWW.Get emits the response body as a string and reports HTTP failures as
    /// WWWErrorException, which DownloadAppConfigSequence catches.
    /// </summary>
    private IObservable<string> DownloadRemoteAppConfig(string appConfigURL)
    {
        UpdateProgress(InitialLoadConstant.PatchSystemProgressEnum.DOWNLOAD_REMOTE_CONFIG.ToString());

        return ObservableWWW.Get(appConfigURL);
    }

    /// <summary>
    /// The remote counts as newer only when GetNewerAppConfig returns the remote instance itself.
    /// That decides the out-of-date flag, and only then is the analytics result set to SUCCESS.
    /// </summary>
    private IObservable<AppConfigUnified> GetNewerConfig(AppConfigUnified selectedConfig, string serializedRemoteConfig)
    {
        AppConfigUnified remoteConfig = AppConfigParser.ParseJson(serializedRemoteConfig);
        AppConfigUnified newerConfig = AppConfigUnifiedUtil.GetNewerAppConfig(selectedConfig, remoteConfig);
        bool isConfigVersionOutOfDate = ReferenceEquals(newerConfig, remoteConfig);
        bookKeepingPlayerData.SetIsConfigVersionOutOfDate(isConfigVersionOutOfDate);
        if (isConfigVersionOutOfDate)
        {
            bookKeepingAnalyticsData.configCheckResult = Fentaza.Dreamscapes.AnalyticsConst.ConfigCheckResult.SUCCESS;
        }

        return Observable.Return(newerConfig);
    }

    /// <summary>
    /// Version exceptions become player flags and the config still continues in both cases, so even
    /// a mandatory update does not stop the patch here. When nothing is thrown, the flags are left
    /// as they were.
    /// </summary>
    private IObservable<AppConfigUnified> ValidateConfig(AppConfigUnified appConfig)
    {
        UpdateProgress(InitialLoadConstant.PatchSystemProgressEnum.VALIDATE_REMOTE_CONFIG.ToString());

        try
        {
            appConfigValidator.ValidateClientCompatibility(appConfig);
            return Observable.Return(appConfig);
        }
        catch (MandatoryUpdateVersionException ex)
        {
            if (UnityEngine.Debug.isDebugBuild)
            {
                UnityEngine.Debug.LogErrorFormat("*** ERROR *** [Downloading Config Stream]\n{0}\nMandatory update required", ex.Message);
            }

            // Mandatory: out-of-date and mandatory both set to true.
            bookKeepingPlayerData.SetIsAppVersionOutOfDate(true);
            bookKeepingPlayerData.SetIsAppVersionMandatoryUpdate(true);
            return Observable.Return(appConfig);
        }
        catch (OptionalUpdateVersionException ex)
        {
            if (UnityEngine.Debug.isDebugBuild)
            {
                UnityEngine.Debug.LogErrorFormat("*** ERROR *** [Downloading Config Stream]\n{0}\nNewer client version is available", ex.Message);
            }

            // Optional: out of date, but mandatory set to false.
            bookKeepingPlayerData.SetIsAppVersionOutOfDate(true);
            bookKeepingPlayerData.SetIsAppVersionMandatoryUpdate(false);
            return Observable.Return(appConfig);
        }
    }

    /// <summary>
    /// A false return from SaveLocalConfig becomes an error stream, which ends the chain before the
    /// config is applied.
    /// </summary>
    private IObservable<AppConfigUnified> SaveConfig(AppConfigUnified config)
    {
        UpdateProgress(InitialLoadConstant.PatchSystemProgressEnum.SAVE_TO_LOCAL_CONFIG.ToString());
        if (localConfigManager.SaveLocalConfig(AppConfigParser.ConvertToJSON(config)))
        {
            return Observable.Return(config);
        }

        return Observable.Throw<AppConfigUnified>(new Exception("Cannot save to local config"));
    }

    /// <summary>
    /// Pushes the config into game config and multipliers and copies its version into analytics and
    /// environment data. Only after that does it register the ads life model.
    /// </summary>
    private IObservable<AppConfigUnified> ApplyConfigStream(AppConfigUnified appConfig)
    {
        UpdateProgress(InitialLoadConstant.PatchSystemProgressEnum.APPLY_CONFIG.ToString());
        
        gameConfigMutator.SetGameConfig(appConfig);
        multiplierSystem.SetMultiplierData(appConfig);

        bookKeepingAnalyticsData.version = appConfig.ver;
        appEnvironmentData.configVersion = appConfig.ver.configVersion;

        adsLifeSystem.RegisterAdsLifeModel();

        return Observable.Return(appConfig);
    }

    /// <summary>
    /// Translates the progress key for the splash screen, advances the shared notifier by one and
    /// broadcasts it; progress must already exist.
    /// </summary>
    private void UpdateProgress(string message)
    {
        message = Fentaza.Dreamscapes.LocalizationWrapper.GetSplashTranslation(message, false);
        progress.Increment(1, message);
        configStream_Progress_Signal.Fire(progress);
    }
}
