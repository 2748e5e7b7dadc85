/*
 * Drives the periodic challenge popup from the challenge system's current data. Each new value
 * restarts a per-frame countdown, records whether the player's level is at max, and loads a start,
 * end or expiry banner. SetChallengeValid decides which buttons and texts are shown; the countdown
 * calls it again every frame until time runs out. The "Let's go" button switches the UI to a
 * pending state, downloads missing levels, logs the result and then loads the challenge menu
 * scene, while a level download error switches the UI to a failure state.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Fentaza.Dreamscapes.UI;
using Zenject;
using UnityEngine;
using UnityEngine.UI;
using UniRx;
using Fentaza.Dreamscapes;
using GlobalSignal = Fentaza.Dreamscapes.GlobalSignal;

public class PeriodicChallengeWindowViewController : PrefabBasedMono
{
    [Inject] private PeriodicChallengeSystem periodicChallengeSystem;
    [Inject] private UIEvent _uiEvent;
    [Inject] private ZenjectSceneLoader sceneloader;
    [Inject] private PlayerLevelProgressSystem playerLevelProgressSystem;
    [Inject] private ImageDownloader imageDownloader;
    [InjectOptional] private PatchLevelDataManifestSystem patchLevelDataManifestSystem;
    [Inject] private BookKeepingAnalyticsData bookKeepingAnalyticsData;
    [InjectOptional] private InitialLoadSignal.PatchSystemSignal.ConfigStream_Error_Signal downloadLevelErrorSignal;
    [Inject] private GlobalSignal.ClickLogSignal clickLogSignal;
    [Inject] private PeriodicChallengeSignal.PeriodicLevelCheckSignal periodicLevelCheckSignal;
    [Inject] private PeriodicChallengeSignal.PeriodicLevelCheckResultSignal periodicLevelCheckResultSignal;

    /// <summary>
    /// Holds the running countdown enumerator; null means no countdown is running, and StartTimer
    /// and StopTimer depend on that.
    /// </summary>
    private IEnumerator coroutineTimer;
    /// <summary>
    /// Set by the data handler before SetChallengeValid runs, because SetChallengeValid and every
    /// later timer refresh read it instead of taking it as an argument.
    /// </summary>
    private bool isLevelMax;
    /// <summary>
    /// Created once in Awake and cleared, not disposed, in OnDisable, so the subscription can be
    /// added again each time the window is enabled.
    /// </summary>
    private CompositeDisposable compositeDisposable;
    /// <summary>
    /// Last non-null challenge data; the Display*Image methods read their URLs from it, so the
    /// handler must set it before any banner is shown.
    /// </summary>
    private PeriodicChallengeActionData cachedPeriodicChallengeActionData;
    /// <summary>
    /// Checked on every countdown frame so the loop exits once the component is destroyed.
    /// </summary>
    private bool objectDestroyed;

    public GameObject timerObject;
    public Text textTimer;
    public GameObject textStartChallenge;
    public GameObject textFinishChallenge;
    public GameObject textExpiredChallenge;

    public Button buttonClose;
    public Button buttonOK;
    public Button buttonLetsGo;

    public Image imageBannerLoadingDark;
    public Image imageBannerLoading;
    public RawImage imageBanner;

    /// <summary>
    /// Intentionally empty override; the base Reset behaviour is not run for this window.
    /// </summary>
    public override void Reset()
    {
    }

    private void Awake()
    {
        compositeDisposable = new CompositeDisposable();
    }

    /// <summary>
    /// Listeners are added here and removed in OnDisable, so repeated enable and disable cycles
    /// never stack duplicate handlers.
    /// </summary>
    private void OnEnable()
    {
        periodicChallengeSystem.currentPeriodicChallengeData
                    .Subscribe(HandleCurrentPeriodicChallengeDataChanged)
                    .AddTo(compositeDisposable);

        buttonClose.onClick.AddListener(HandleButtonCloseClicked);

        buttonOK.onClick.AddListener(HandleButtonCloseClicked);
        buttonLetsGo.onClick.AddListener(HandleButtonLetsGoClicked);

        // The error signal is optional; without it, a download failure does not switch the UI to
        // the failed state.
        if (downloadLevelErrorSignal != null)
        {
            downloadLevelErrorSignal.Listen(HandleLoadLevelError);
        }
    }

    private void OnDisable()
    {
        compositeDisposable.Clear();

        buttonClose.onClick.RemoveListener(HandleButtonCloseClicked);

		buttonOK.onClick.RemoveListener(HandleButtonCloseClicked);
        buttonLetsGo.onClick.RemoveListener(HandleButtonLetsGoClicked);

        if (downloadLevelErrorSignal != null)
        {
            downloadLevelErrorSignal.Unlisten(HandleLoadLevelError);
        }
    }

    private void OnDestroy()
    {
        objectDestroyed = true;
        StopTimer();
    }

    /// <summary>
    /// Runs for each value the observable emits; null only stops the countdown and leaves the
    /// current banner and buttons unchanged.
    /// </summary>
    private void HandleCurrentPeriodicChallengeDataChanged(PeriodicChallengeActionData value)
    {
        if (value != null)
        {
            StopTimer();
            StartTimer();
            cachedPeriodicChallengeActionData = value;

            // Computed before SetChallengeValid because that method reads the field instead of
            // taking it as a parameter.
            isLevelMax = playerLevelProgressSystem.IsLeveMax(value.periodicChallengeData.configData.periodicChallengeId);

            // Sets the initial button and text layout from the date check, before the first timer
            // frame refreshes it from the remaining time.
            SetChallengeValid(cachedPeriodicChallengeActionData.IsDateValid());

            if (value != null)
            {
                // Picks the banner: a valid date below max level shows the start image, a valid
                // date at max level shows the end image, and an expired date shows the expiry
                // image.
                if (cachedPeriodicChallengeActionData.IsDateValid())
                {
                    if (isLevelMax == false)
                    {
                        DisplayStartImage();
                    }
                    else
                    {
                        DisplayEndImage();
                    }
                }
                else
                {
                    DisplayExpiryImage();
                }
            }
        }
        else
        {
            StopTimer();
        }
    }

    private void HandleButtonCloseClicked()
    {
        _uiEvent.TriggerChangeActiveState(EnumButtonBehavior.PopState, EnumState.None);
    }

    /// <summary>
    /// Does nothing when the manifest system was not injected. Otherwise it logs the click and
    /// loads the menu scene only when the check observable completes.
    /// </summary>
    private void HandleButtonLetsGoClicked()
    {
        if (patchLevelDataManifestSystem != null)
        {
            clickLogSignal.Fire(new ClickLogData(AnalyticsConst.ClickLogPageId.GO_PERIODIC_CHALLANGE,
                                                    AnalyticsConst.ClickLogSource.TOP_BAR));

            IObservable<Unit> checkPeriodicChallengeLevels_obs = CheckPeriodicChallengeLevels()
                                                                    .Select(checkLevels => checkLevels);
            checkPeriodicChallengeLevels_obs.Subscribe(_ =>
            {
            }, () => SceneLoaderWrapper.LoadLoadingScreenToScene("06-Periodic-Challenge-Menu", sceneloader));
        }
    }

    /// <summary>
    /// The next three methods differ only in which cached URL they pass to LoadImage.
    /// </summary>
    private void DisplayStartImage()
    {
        string startImageUrl = cachedPeriodicChallengeActionData.startImageURL;
        LoadImage(startImageUrl);
    }

    private void DisplayEndImage()
    {
        string endImageUrl = cachedPeriodicChallengeActionData.endImageURL;
        LoadImage(endImageUrl);
    }

    private void DisplayExpiryImage()
    {
        string expiryImageUrl = cachedPeriodicChallengeActionData.expiryImageURL;
        LoadImage(expiryImageUrl);
    }

    private void LoadImage(string imageURL)
    {
        // Passing null first shows the loading overlays and hides the old banner while the new
        // texture downloads.
        SetBannerTexture(null);

        // Progress values go straight to the loading image's fill amount, and the finished texture
        // replaces the overlays.
        imageDownloader.LoadTextureFromCacheOrDownload(imageURL, progress => DisplayDownloadBannerProgress(progress))
                        .Subscribe(resultTexture => SetBannerTexture(resultTexture));
    }

    /// <summary>
    /// Emits one Unit and completes after the level download reports. On error it only records
    /// ERROR, and the created observable neither emits nor completes, so the caller's scene load
    /// never happens.
    /// </summary>
    private IObservable<Unit> CheckPeriodicChallengeLevels()
    {
        return Observable.Create<Unit>(
                    obs =>
                    {
                        _uiEvent.TriggerChangeActiveState(EnumButtonBehavior.GoToState, EnumState.DownloadPeriodicChallengeLevelPending);
                        // The source and result are written to the shared analytics object before
                        // the check signal and the result signal fire.
                        bookKeepingAnalyticsData.periodicLevelCheckSource = Fentaza.Dreamscapes.AnalyticsConst.PeriodicLevelCheckSource.PCBANNER;
                        periodicLevelCheckSignal.Fire();
                        List<IObservable<bool>> observableTasks = new List<IObservable<bool>>();
                        // download/update level
                        List<LevelRewardData> levelRewardDataList = periodicChallengeSystem.CurrentPeriodicChallengeData.periodicChallengeData.levelRewardData;
                        observableTasks.Add(patchLevelDataManifestSystem.DownloadAndSaveMissingLevels(levelRewardDataList));

                        // A concurrency limit of one runs queued tasks one after another; with a
                        // single task this just subscribes to the download.
                        Observable.Merge(observableTasks, 1)
                                    .DoOnError(err =>
                                    {
                                        bookKeepingAnalyticsData.periodicLevelCheckResult = Fentaza.Dreamscapes.AnalyticsConst.PeriodicLevelCheckResult.ERROR;

                                    })
                                    .Subscribe(updateAvailable =>
                                    {
                                        // A true result from the download is recorded as SUCCESS,
                                        // and false is recorded as NO_UPDATE.
                                        if (updateAvailable)
                                        {
                                            bookKeepingAnalyticsData.periodicLevelCheckResult = Fentaza.Dreamscapes.AnalyticsConst.PeriodicLevelCheckResult.SUCCESS;
                                        }
                                        else
                                        {
                                            bookKeepingAnalyticsData.periodicLevelCheckResult = Fentaza.Dreamscapes.AnalyticsConst.PeriodicLevelCheckResult.NO_UPDATE;
                                        }

                                        periodicLevelCheckResultSignal.Fire();
                                        obs.OnNext(Unit.Default);
                                        obs.OnCompleted();
                                    });

                        // The returned disposable does not cancel the inner download subscription.
                        return Disposable.Empty;
                    }
               );
    }

    private void HandleLoadLevelError(InitialLoadError error)
    {
        _uiEvent.TriggerChangeActiveState(EnumButtonBehavior.GoToState, EnumState.DownloadPeriodicChallengeLevelFailed);
    }

    /// <summary>
    /// Stopping first guarantees that only one countdown enumerator is tracked at a time.
    /// </summary>
    private void StartTimer()
    {
        StopTimer();

        coroutineTimer = Coroutine_RefreshTimer();
        // Runs as a UniRx micro coroutine on the main thread dispatcher, one step per frame.
        MainThreadDispatcher.StartUpdateMicroCoroutine(coroutineTimer);
    }

    private void StopTimer()
    {
        if (coroutineTimer != null)
        {
            StopCoroutine(coroutineTimer);
            coroutineTimer = null;
        }
    }

    private void RefreshTimer(TimeSpan timeSpanRemaining)
    {
        if (textTimer != null)
        {
            textTimer.text = timeSpanRemaining.ToTimeString();
        }

        // Zero or negative remaining time counts as expired. For example, 00:00:01 keeps the
        // challenge valid and 00:00:00 does not.
        bool isChallengeValid = (timeSpanRemaining.TotalSeconds > 0);

        SetChallengeValid(isChallengeValid);
    }

    /// <summary>
    /// A challenge is playable only when time is valid and the level is not max. For example, valid
    /// time at max level shows OK and the finish text and hides Let's go, the timer and the start
    /// text. Expired time shows OK and the expired text whatever the level.
    /// </summary>
    private void SetChallengeValid(bool isTimeValid)
    {
        bool isChallengeValid = false;

        if (isTimeValid && !isLevelMax)
        {
            isChallengeValid = true;
        }

        if (buttonLetsGo != null)
        {
            buttonLetsGo.gameObject.SetActive(isChallengeValid);
        }

        if (buttonOK != null)
        {
			buttonOK.gameObject.SetActive(!isChallengeValid);
        }

        if (timerObject != null)
        {
            timerObject.SetActive(isChallengeValid);
        }

        if (textStartChallenge != null)
        {
            textStartChallenge.SetActive(isChallengeValid);
        }

        if (textFinishChallenge != null)
        {
            textFinishChallenge.SetActive(isLevelMax && isTimeValid); // hanya tampil jika memang level max dan waktu masih valid
        }

        if (textExpiredChallenge != null)
        {
            textExpiredChallenge.SetActive(!isTimeValid);
        }
    }

    /// <summary>
    /// Ends at once if there is no current data, and always clears the coroutine reference on exit.
    /// </summary>
    IEnumerator Coroutine_RefreshTimer()
    {
        if (periodicChallengeSystem.CurrentPeriodicChallengeData != null)
        {
            // Read once before the loop so the loop is skipped entirely when the challenge has
            // already expired.
            TimeSpan remainingTimeSpan = periodicChallengeSystem.CurrentPeriodicChallengeData.GetRemaningTime();

            while (remainingTimeSpan.TotalSeconds > 0)
            {
                if (objectDestroyed == true)
                {
                    break;
                }

                // Stops without showing the expiry banner if the data is cleared mid-countdown.
                if (periodicChallengeSystem.CurrentPeriodicChallengeData != null)
                {
                    remainingTimeSpan = periodicChallengeSystem.CurrentPeriodicChallengeData.GetRemaningTime();
                    RefreshTimer(remainingTimeSpan);
                }
                else
                {
                    break;
                }

                yield return null;
            }

            // Reached after the time runs out or a break. The expiry banner is shown only when the
            // last reading is zero or less, not after a break caused by destruction or by cleared
            // data.
            if (remainingTimeSpan.TotalSeconds <= 0)
            {
                // Relies on the cached data that was set by the data handler.
                DisplayExpiryImage();
            }
        }

        coroutineTimer = null;
    }

    /// <summary>
    /// Null shows the dark and progress loading images and hides the banner. A texture reverses
    /// this. The banner texture is assigned in both cases, so null also clears it.
    /// </summary>
    public void SetBannerTexture(Texture texture)
    {
        bool isTextureNull = (texture == null);

        if (isTextureNull == false)
        {
            if (imageBannerLoadingDark != null)
            {
                imageBannerLoadingDark.enabled = false;
            }

            if (imageBannerLoading != null)
            {
                imageBannerLoading.enabled = false;
            }

            if (imageBanner != null)
            {
                imageBanner.enabled = true;
            }
        }
        else
        {
            if (imageBannerLoadingDark != null)
            {
                imageBannerLoadingDark.enabled = true;
            }

            if (imageBannerLoading != null)
            {
                imageBannerLoading.enabled = true;
            }

            if (imageBanner != null)
            {
                imageBanner.enabled = false;
            }
        }

        if (imageBanner != null)
        {
            imageBanner.texture = texture;
        }
    }

    /// <summary>
    /// The progress value is passed through unchanged as the fill amount of the loading image.
    /// </summary>
    public void DisplayDownloadBannerProgress(float progress)
    {
        if (imageBannerLoading != null)
        {
            imageBannerLoading.fillAmount = progress;
        }
    }
}
