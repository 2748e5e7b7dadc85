/*
 * Runs the app's startup load as one observable chain. StartLoadData wraps InitLoadStream, which
 * sets logging and frame rate, then runs store sign-in, offer setup, patching, the login check and
 * the online data fetches one after another. Initialize and Dispose attach and detach handlers on
 * five per-stage progress and error signals plus the corrupt-save signal, relaying them to the
 * shared Progress_Signal and Error_Signal. LoadLocalPlayerData is a separate stream that reports
 * progress and turns a failure into an error dialog carrying two buttons.
 */
using System;
using CodeStage.AntiCheat.ObscuredTypes;
using Fentaza.Dreamscapes;
using GlobalSignal = Fentaza.Dreamscapes.GlobalSignal;
using UniRx;
using UnityEngine;
using UniRx.Diagnostics;
using Zenject;
using Fentaza.CloudSave;

public class InitialLoadSystem : IInitializable, IDisposable
{

    float timeoutThreshold = 30;

    [Inject] private CheckLoginSystem checkLoginSystem;
    [Inject] private PatchSystem patchSystem;
    [Inject] private ICloudSaveService cloudSaveService;
    [Inject] private AnnouncementService announcementService;
    [Inject] private AppStoreServices appStoreServices;
    [Inject] private AppEnvironmentData appEnvironmentData;
    [Inject] private PlayerStateData playerStateData;
    [Inject] private PlayerStateDataMutator playerStateDataMutator;
    [Inject] private PlayerDataManager playerDataManager;
    [Inject] private BookKeepingLoadData bookKeepingLoadData;
    [Inject] private SegmentedOfferSystem segmentedOfferSystem;
    [Inject] private DailyRewardService dailyRewardService;
    [Inject] private DailyDealService dailyDealService;

    [Inject] private InitialLoadSignal.Error_Signal Error_Signal;
    [Inject] private InitialLoadSignal.LoadPlayerDataSignal.ConfigStream_Error_Signal loadPlayer_ConfigStream_Error_Signal;
    [Inject] private InitialLoadSignal.CheckLoginSystemSignal.ConfigStream_Error_Signal checkLogin_ConfigStream_Error_Signal;
    [Inject] private InitialLoadSignal.PatchSystemSignal.ConfigStream_Error_Signal patch_ConfigStream_Error_Signal;
    [Inject] private InitialLoadSignal.CloudSaveSystemSignal.ConfigStream_Error_Signal cloudSave_ConfigStream_Error_Signal;
    [Inject] private InitialLoadSignal.AnnouncementSystemSignal.ConfigStream_Error_Signal announcement_ConfigStream_Error_Signal;
    [Inject] private InitialLoadSignal.Progress_Signal Progress_Signal;
    [Inject] private InitialLoadSignal.LoadPlayerDataSignal.ConfigStream_Progress_Signal loadPlayerDataProgressSignal;
    [Inject] private InitialLoadSignal.CheckLoginSystemSignal.ConfigStream_Progress_Signal checkLoginProgressSignal;
    [Inject] private InitialLoadSignal.PatchSystemSignal.ConfigStream_Progress_Signal initialPatchProgressSignal;
    [Inject] private InitialLoadSignal.CloudSaveSystemSignal.ConfigStream_Progress_Signal initialCloudSaveProgressSignal;
    [Inject] private InitialLoadSignal.AnnouncementSystemSignal.ConfigStream_Progress_Signal initialAnnouncementProgressSignal;
    [Inject] private GlobalSignal.LevelCheckResultSignal levelCheckResultSignal;
    [Inject] private GlobalSignal.LevelUpdateResultSignal levelUpdateResultSignal;
    [Inject] private GlobalSignal.SaveDataCorruptSignal saveDataCorruptSignal;
    private ProgressNotifier progress;

    public IObservable<Unit> StartLoadData()
    {

        // Observable.Create defers all work until someone subscribes, and each new subscription
        // starts a new load.
        return Observable.Create<Unit>(obs =>
        {
            IObservable<Unit> initLoadStream = InitLoadStream();
            // Finally runs once the chain ends by completion or by error, so both level signals
            // fire either way. Because onNext is empty, on success the caller gets one Unit and
            // completion no matter how many values the chain emitted.
            initLoadStream.Finally(() =>
            {
                levelCheckResultSignal.Fire();
                levelUpdateResultSignal.Fire();
                obs.OnNext(new Unit());
                obs.OnCompleted();
            })
            .Subscribe(onNext: _ =>
            {

            }, onError: ex =>
            {
                obs.OnError(ex);
            });
            // Returning Disposable.Empty means disposing a subscription to this observable does
            // not cancel the inner chain, which keeps running to its end.
            return Disposable.Empty;
        });
    }


    /// <summary>
    /// Initialize and Dispose toggle the same method groups, so each Listen has a matching Unlisten
    /// with an equal delegate.
    /// </summary>
    public void Initialize()
    {
        SetListenProgressSignal(true);
        SetListenErrorSignal(true);
    }
    public void Dispose()
    {
        SetListenProgressSignal(false);
        SetListenErrorSignal(false);
    }
    private void SetListenProgressSignal(bool listen)
    {
        if (listen)
        {
            //LoadPlayerDataSignal.ConfigStream_Progress_Signal
            loadPlayerDataProgressSignal.Listen(HandleConfigStreamProgress);

            //CheckLoginSystemSignal.ConfigStream_Progress_Signal
            checkLoginProgressSignal.Listen(HandleConfigStreamProgress);

            //PatchSystemSignal.ConfigStream_Progress_Signal
            initialPatchProgressSignal.Listen(HandleConfigStreamProgress);

            //CloudSaveSystemSignal.ConfigStream_Progress_Signal
            initialCloudSaveProgressSignal.Listen(HandleConfigStreamProgress);

            //AnnouncementSystemSignal.ConfigStream_Progress_Signal
            initialAnnouncementProgressSignal.Listen(HandleConfigStreamProgress);

            // The corrupt-save handler is registered with the progress handlers, so it only hears
            // the signal between Initialize and Dispose.
            saveDataCorruptSignal.Listen(OnSaveDataCorrupt);
        }
        else
        {
            loadPlayerDataProgressSignal.Unlisten(HandleConfigStreamProgress);
            checkLoginProgressSignal.Unlisten(HandleConfigStreamProgress);
            initialPatchProgressSignal.Unlisten(HandleConfigStreamProgress);
            initialCloudSaveProgressSignal.Unlisten(HandleConfigStreamProgress);
            initialAnnouncementProgressSignal.Unlisten(HandleConfigStreamProgress);
            saveDataCorruptSignal.Unlisten(OnSaveDataCorrupt);
        }
    }

    private void SetListenErrorSignal(bool listen)
    {
        if (listen)
        {
            loadPlayer_ConfigStream_Error_Signal.Listen(HandleConfigStreamError);
            checkLogin_ConfigStream_Error_Signal.Listen(HandleConfigStreamError);
            patch_ConfigStream_Error_Signal.Listen(HandleConfigStreamError);
            cloudSave_ConfigStream_Error_Signal.Listen(HandleConfigStreamError);
            announcement_ConfigStream_Error_Signal.Listen(HandleConfigStreamError);
        }
        else
        {
            loadPlayer_ConfigStream_Error_Signal.Unlisten(HandleConfigStreamError);
            checkLogin_ConfigStream_Error_Signal.Unlisten(HandleConfigStreamError);
            patch_ConfigStream_Error_Signal.Unlisten(HandleConfigStreamError);
            cloudSave_ConfigStream_Error_Signal.Unlisten(HandleConfigStreamError);
            announcement_ConfigStream_Error_Signal.Unlisten(HandleConfigStreamError);
        }
    }

    /// <summary>
    /// Every stage error signal lands here. The error is logged and relayed unchanged to
    /// Error_Signal, so one listener can show all startup failures.
    /// </summary>
    private void HandleConfigStreamError(InitialLoadError ex)
    {
        Debug.LogError("[Init Load] Error : " + ex.Message);
        Error_Signal.Fire(ex);
    }

    /// <summary>
    /// Progress from all five stage signals is forwarded as-is; no merging or ordering happens
    /// here.
    /// </summary>
    private void HandleConfigStreamProgress(ProgressNotifier progress)
    {
        Progress_Signal.Fire(progress);
    }

    private IObservable<Unit> InitLoadStream()
    {

        // These two run when InitLoadStream is called, that is on each subscribe to StartLoadData,
        // before any stage starts.
        SetLogger();
        SetApplicationFrameRate();

        // Each from compiles to SelectMany. Only SignInStoreServices is called here; each later
        // call, such as patchSystem.StartPatchProcess, is made only when the previous stage emits.
        // A stage that completes without emitting ends the chain with no value, and an error from
        // any stage ends it. A stage that emits twice runs every later stage twice. Only the final
        // Unit is selected and earlier results are dropped.
        IObservable<Unit> initLoadDataStream = from storeServices in SignInStoreServices()
                                               from initializeSegmentedOfferSystem in segmentedOfferSystem.InitSystem()
                                               from patchProcess in patchSystem.StartPatchProcess()
                                               from checkLoginData in checkLoginSystem.CheckLogin()
                                               from onlineData in CheckOnlineData()
                                               select onlineData;
        return initLoadDataStream;
    }
    public IObservable<Unit> LoadLocalPlayerData()
    {
        string loadingString = LocalizationWrapper.GetSplashTranslation("INIT_LOAD_PLAYER_DATA");
        // The notifier is built with 2 and 1 and fired right away. On completion it is updated to
        // 2 and fired again through the same signal.
        ProgressNotifier progress = new ProgressNotifier(2, 1, loadingString);
        loadPlayerDataProgressSignal.Fire(progress);

        // DoOnError only observes, so the error still reaches the subscriber after the dialog
        // signal fires. playerDataLoadedProperly is set only on completion, so after an error it
        // keeps its previous value.
        return (playerDataManager.LoadLocalPlayerDataStream()
            .DoOnError(error => OnLoadLocalPlayerDataError(error))
            .DoOnCompleted(() =>
            {
                bookKeepingLoadData.playerDataLoadedProperly = true;
                progress.Update(2, loadingString);
                loadPlayerDataProgressSignal.Fire(progress);
            }));
    }

    #region Init Load Stream
    private IObservable<bool> SignInStoreServices()
    {
        // For example, a player whose sign-out flag is true and whose isFirstTime is false gets
        // true at once with no sign-in. If isFirstTime is true, the sign-in runs even when the
        // flag is set.
        if (playerStateData.isEverSignOutGoogleServices.Value && !playerStateData.isFirstTime.Value)
        {
            return Observable.Return(true);
        }
        return Observable.Create<bool>(obs =>
        {

            appStoreServices.SignIn()
                    .Subscribe(result =>
                    {
                        // A false result sets the sign-out flag, so once isFirstTime is false,
                        // later runs take the shortcut above. The false value is still passed on
                        // and does not stop the chain.
                        if (!result) HandleFirstTimePlayerDoesNotSignInGoogleServices();

                        obs.OnNext(result);
                        obs.OnCompleted();
                    }, error =>
                    {
                        obs.OnError(error);
                    });

            // As in StartLoadData, disposing does not cancel the pending SignIn.
            return Disposable.Empty;
        });
    }

    private IObservable<Unit> CheckOnlineData()
    {
        // The same SelectMany chaining applies: the daily reward starts after announcements emit,
        // and the daily deal starts after the daily reward. Only the daily deal value is returned.
        IObservable<Unit> getOnlineData = from announcementData in announcementService.StartDownloadAnnouncements()
                                          from dailyRewardData in dailyRewardService.ClaimDailyRewardStream()
                                          from dailyDealData in dailyDealService.GetDailyDealStream()
                                          select dailyDealData;
        return getOnlineData;
    }

    private void HandleFirstTimePlayerDoesNotSignInGoogleServices()
    {
        playerStateDataMutator.SetSignOutGoogleServiceValue(true);
    }
    #endregion

    private void SetApplicationFrameRate()
    {
        Application.targetFrameRate = 60;
    }

    private void SetLogger()
    {
        // Logging stays on in every environment except PRODUCTION.
        Debug.unityLogger.logEnabled = (!(appEnvironmentData.ENV == AppENV.PRODUCTION));
    }

    private void OnLoadLocalPlayerDataError(Exception error)
    {
        var errorMessage = LocalizationWrapper.GetTranslation("UI-new/modal/info-restart-app");
        // Only SOLLERIOException types substitute an error code; any other exception keeps the
        // translated text unchanged.
        if (error is SOLLERIOException)
        {
            var rgterror = error as SOLLERIOException;
            errorMessage = rgterror.ParseErrorMessage(errorMessage);
        }
        var ex = new InitialLoadError(error, true)
        .WithCustomMessage(errorMessage);

        // The NO-type button quits the application, and the YES-type continue button has no
        // action.
        ex.AddButton("UI-new/general/button/report", () =>
        {
            Application.Quit();
        }, InitialLoadErrorButtonData.ButtonType.NO);

        ex.AddButton("UI-new/quit/button/continue", null, InitialLoadErrorButtonData.ButtonType.YES);
        // This goes out on the load-player error signal, so after Initialize,
        // HandleConfigStreamError logs it and relays it to Error_Signal.
        loadPlayer_ConfigStream_Error_Signal.Fire(ex);
    }

    private void OnSaveDataCorrupt(string key, AnalyticsConst.SaveLoadType saveLoadType)
    {
        var errorMessage = LocalizationWrapper.GetTranslation("UI-new/modal/info-corrupt-file");
        // A fresh CorruptedDataException is always used, so its code S-002 fills the placeholder
        // whatever key and load type the signal carried.
        var error = new SOLLERIOException.CorruptedDataException();
        errorMessage = error.ParseErrorMessage(errorMessage);
        var ex = new InitialLoadError(error, true)
        .WithCustomMessage(errorMessage);

        ex.AddButton("UI-new/general/button/report", () =>
        {
            // Here the NO-type button opens a support email instead of quitting.
            EmailHelpSupport.SendSupportEmail();
        }, InitialLoadErrorButtonData.ButtonType.NO);

        ex.AddButton("UI-new/quit/button/continue", null, InitialLoadErrorButtonData.ButtonType.YES);
        loadPlayer_ConfigStream_Error_Signal.Fire(ex);
    }
}

/// <summary>
/// All SOLLERIO Exceptions
/// </summary>
public class SOLLERIOException : Exception
{
    public SOLLERIOException()
    : base() { }

    /// <summary>
    /// The base class returns empty, which ParseErrorMessage treats as having no code.
    /// </summary>
    public virtual string ErrorCode
    {
        get
        {
            return string.Empty;
        }
    }

    /// <summary>
    /// Replaces every "{[ERROR_CODE]}" with ErrorCode, so "Failed {[ERROR_CODE]}" on
    /// LoadDataFailedException becomes "Failed S-001". With an empty code the message is returned
    /// untouched, placeholder included. A null message is returned as-is when the code is empty,
    /// but throws when a code is set.
    /// </summary>
    public string ParseErrorMessage(string message)
    {
        if (string.IsNullOrEmpty(ErrorCode)) return message;
        return message.Replace("{[ERROR_CODE]}", ErrorCode);
    }

    public class LoadDataFailedException : SOLLERIOException
    {
        public LoadDataFailedException()
            : base() { }

        public override string ErrorCode
        {
            get
            {
                return "S-001";
            }
        }
    }

    public class CorruptedDataException : SOLLERIOException
    {
        public CorruptedDataException()
            : base() { }

        public override string ErrorCode
        {
            get
            {
                return "S-002";
            }
        }
    }
}
