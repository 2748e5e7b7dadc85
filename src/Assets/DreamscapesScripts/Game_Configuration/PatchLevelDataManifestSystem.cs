/*
 * Makes sure every level named in a config or reward list has its data stored locally, then
 * publishes the config's level list to load bookkeeping. Missing levels are filled either from
 * bundled Resources or by downloading them over HTTP. Each download stream fetches the missing
 * levels one at a time and collects the responses into a dictionary keyed by level ID. That
 * dictionary is emitted once the count of finished fetches reaches the number requested. Progress
 * goes out through a shared notifier and signal. When a fetch keeps failing, an error signal
 * offers a retry button that re-runs the fetches still outstanding. In the app-config path, the
 * stages run in order: download, save through LevelConfigManager, then apply the level list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DOTweenUniRxHelper;
using Fentaza.Dreamscapes;
using GlobalSignal = Fentaza.Dreamscapes.GlobalSignal;
using UniRx;
using UnityEngine;
using Zenject;
using Object = UnityEngine.Object;

public class PatchLevelDataManifestSystem
{
    [Inject] RemoteAssetsConfig remoteAssetsConfig;
    [Inject] LocalConfigManager localConfigManager;
    [Inject] LevelConfigManager levelConfigManager;
    [Inject] BookKeepingPlayerData bookKeepingPlayerData;
    [Inject] BookKeepingLoadData bookKeepingLoadData;
    [Inject] BookKeepingAnalyticsData bookKeepingAnalyticsData;
    [Inject] InitialLoadSignal.PatchSystemSignal.ConfigStream_Progress_Signal configStream_Progress_Signal;
    [Inject] InitialLoadSignal.PatchSystemSignal.ConfigStream_Error_Signal configStream_Error_Signal;
    [Inject] GlobalSignal.LevelCheckStartSignal levelCheckStartSignal;
    [Inject] GlobalSignal.LevelUpdateRetrySignal levelUpdateRetrySignal;
    [Inject] GlobalSignal.LevelUpdateConditionSignal levelUpdateConditionSignal; 
    [Inject] PeriodicChallengeSignal.PeriodicLevelCheckResultSignal periodicLevelCheckResultSignal;

    /// <summary>
    /// One notifier is reused across every download call; UpdateProgress overwrites its value,
    /// total and message each time.
    /// </summary>
    ProgressNotifier progress;

    /// <summary>
    /// Delay in seconds between automatic retries of a failed fetch. MAX_RETRY_FETCH caps both the
    /// automatic retries and the failure count that raises the retry dialog.
    /// </summary>
    const float INTERVAL_RETRY_FETCH = 0.1f;
    const int MAX_RETRY_FETCH = 10;

    public PatchLevelDataManifestSystem()
    {
        progress = new ProgressNotifier(100, 0, string.Empty);
    }

    #region UI Hooks
    
    /// <summary>
    /// Loads each level that is not yet stored from Resources/Data/Hashed-Levels/&lt;levelID&gt;. A
    /// missing asset makes .text throw a NullReferenceException; that exception is swallowed, so
    /// that one level is skipped and the rest continue. The manifest is applied afterwards either
    /// way, so it can list levels that have no stored content.
    /// </summary>
    public void SaveMissingLevelDataFromResources(AppConfigUnified appConfig)
    {
        var missingLevels = appConfig.levels.FindAll(x => !levelConfigManager.LevelDataExists(x.levelID));

        for (int i = 0; i < missingLevels.Count; i++)
        {
            try
            {
                string levelID = missingLevels[i].levelID;
                string levelData = Resources.Load<TextAsset>("Data/Hashed-Levels/" + levelID).text;
                levelConfigManager.SaveLevelData(levelID, levelData);
            }
            catch (NullReferenceException)
            {
            }
        }

        ApplyLevelConfig(appConfig);
    }

    public IObservable<AppConfigUnified> DownloadAndSaveMissingLevels(AppConfigUnified appConfig)
    {
        levelCheckStartSignal.Fire();

        // When bookkeeping says not to download, FAIL is recorded and the config is returned
        // unchanged. ApplyLevelConfig is not run on this path, so the bookkeeping manifest keeps
        // whatever it held before. SUCCESS is recorded before any download begins, so it only
        // reflects this gate.
        if (!bookKeepingPlayerData.ShouldDownloadMissingLevels)
        {
            bookKeepingAnalyticsData.levelUpdateCondition = AnalyticsConst.LevelUpdateCondition.FAIL;
            levelUpdateConditionSignal.Fire();

            return Observable.Return(appConfig);
        }
        else
        {
            bookKeepingAnalyticsData.levelUpdateCondition = AnalyticsConst.LevelUpdateCondition.SUCCESS;
            levelUpdateConditionSignal.Fire();
        }
        
        // The download stream emits a single dictionary, so each SelectMany runs once. The chain
        // is: save every downloaded level, then apply the config's level list to bookkeeping.
        IObservable<Unit> query =
            DownloadNewLevelObjectStream(appConfig.levels)
                .SelectMany(
                    newLevelObject => SaveNewLevelFileStream(newLevelObject),
                    (newLevelObject, newLevelFile) => new
                    {
                        newLevelObject,
                        newLevelFile
                    })
                .SelectMany(
                    a => ApplyLevelConfigStream(appConfig),
                    (a, applyLevelManifest) => applyLevelManifest);

        // The query is subscribed anew for each subscriber. Errors pass straight through. Only on
        // completion is the update marked successful and the original appConfig emitted. Returning
        // Disposable.Empty means disposing the subscription does not stop downloads already in
        // flight.
        return Observable.Create<AppConfigUnified>(obs =>
        {
            query.Subscribe(
                _ => { },
                ex => { obs.OnError(ex); },
                () =>
                {
                    bookKeepingAnalyticsData.SetLevelUpdateResult(true);
                    
                    obs.OnNext(appConfig);
                    obs.OnCompleted();
                });

            return Disposable.Empty;
        });
    }
    
    /// <summary>
    /// Reward-level variant. It has no download gate and does not apply a manifest. It emits true
    /// if at least one level was downloaded and saved, and false when none were missing.
    /// </summary>
    public IObservable<bool> DownloadAndSaveMissingLevels(List<LevelRewardData> levelRewardData)
    {
        levelCheckStartSignal.Fire();

        IObservable<bool> query =
            DownloadNewLevelObjectStream(levelRewardData)
                .SelectMany(
                    newLevelObject => SaveNewLevelFileStream(newLevelObject),
                    (newLevelObject, newLevelFile) =>
                        newLevelFile);
        return query;
    }

    #endregion

    #region Stream

    /// <summary>
    /// Removes stored data for levels in the old config that are absent from the new one. Presence
    /// is decided by the list's Contains, so it follows the equality of LevelDataManifestModel
    /// rather than comparing level IDs.
    /// </summary>
    IObservable<Unit> CleanUpUnusedLevelObjectStream(AppConfigUnified oldConfig, AppConfigUnified newConfig)
    {
        Debug.Log("[SOLLERIO: Level Patch] Clean Up Unused Level");
        var unusedLevel = oldConfig.levels.FindAll(x => !newConfig.levels.Contains(x));

        int count = unusedLevel.Count;
        for (int i = 0; i < count; i++)
        {
            levelConfigManager.RemoveLevelData(unusedLevel[i].levelID);
        }

        return Observable.ReturnUnit();
    }

    IObservable<Dictionary<string, string>> DownloadNewLevelObjectStream(List<LevelDataManifestModel> levelDataModelList)
    {
        return Observable.Create<Dictionary<string, string>>(obs =>
        {
            var newLevelDataRawList = new Dictionary<string, string>();

            // Only levels with no stored data are fetched. maxIteration is the completion target
            // and the divisor for progress; the else branch handles zero, so the division never
            // sees it.
            List<LevelDataManifestModel> newLevelDataModelList = levelDataModelList.FindAll(x => !levelConfigManager.LevelDataExists(x.levelID));

            List<IObservable<string>> fetchObservables = new List<IObservable<string>>();
            int maxIteration = newLevelDataModelList.Count;
            int operationCount = 0;
            int retryCount = 0;

            if (maxIteration > 0)
                bookKeepingAnalyticsData.SetLevelUpdateAvailable(true, false);
            else
                bookKeepingAnalyticsData.SetLevelUpdateAvailable(false, false);
            
            Debug.Log("Download New Levels " + maxIteration);
            if (maxIteration > 0)
            {
                for (int i = 0; i < maxIteration; i++)
                {
                    var levelId = newLevelDataModelList[i].levelID;
                    // Storage is checked again right before the request is built.
                    if (levelConfigManager.LevelDataExists(levelId))
                    {
                        continue;
                    }

                    var levelUrl = remoteAssetsConfig.GetLevelDataURL(newLevelDataModelList[i]);

                    IObservable<string> q = ObservableWWW.Get(levelUrl, progress: null);
                    // The lambda captures the variable q, not its current value. When it runs, q
                    // holds the final wrapped observable from the OnErrorRetry line, which is the
                    // instance added to fetchObservables. So Remove drops exactly this fetch, and
                    // a later manual retry re-runs only the fetches that are unfinished.
                    q = q.Do(result =>
                        {
                            fetchObservables.Remove(q);
                            operationCount++;
                            // retryCount is shared by every fetch in this call, and any success
                            // resets it. The dialog threshold therefore counts consecutive
                            // failures across fetches, not failures per level.
                            retryCount = 0;
                            // A level ID listed twice passes the filter twice and is fetched
                            // twice. The second response is logged and dropped, but operationCount
                            // still rises. Example: [A, A, B] gives maxIteration 3; the third
                            // response completes the stream with 2 entries.
                            if (newLevelDataRawList.ContainsKey(levelId))
                            {
                                Debug.LogErrorFormat ("<color=yellow>[SOLLERIO:Level]</color> Level Data Key Error [{0}] : Duplicate Level Detected", levelId);
                            }
                            else
                            {
                                // Integer percentage. For example, 3 finished of 8 gives 300 / 8 =
                                // 37.
                                var percentage = operationCount * 100 / maxIteration;
                                var message = LocalizationWrapper.GetSplashTranslation("INIT_DOWNLOAD_LEVEL_UPDATE");
                                message = string.Format(message, percentage); 
                                UpdateProgress(operationCount, maxIteration, message);
                                newLevelDataRawList.Add(levelId, result);
                            }

                            if (operationCount >= maxIteration)
                            {
                                obs.OnNext(newLevelDataRawList);
                                obs.OnCompleted();
                            }
                        });

                    // The callback runs on each failure, before the operator resubscribes after
                    // INTERVAL_RETRY_FETCH. The retry dialog is raised when the shared count
                    // reaches MAX_RETRY_FETCH.
                    q = q.OnErrorRetry(
                        (System.Exception error) =>
                        {
                            retryCount++;
                            if (retryCount >= MAX_RETRY_FETCH)
                            {
                                var initialLoadError = new InitialLoadError(error, true)
                                    .WithCustomMessage(LocalizationWrapper.GetTranslation("UI-new/system/window/info_retry_connection"));

                                // The retry button resets the shared failure count. It then runs
                                // the still-pending fetches again, one at a time, allowing one
                                // extra retry of the merged sequence.
                                initialLoadError.AddButton("UI-new/general/button/retry", () =>
                                {
                                    levelUpdateRetrySignal.Fire();

                                    retryCount = 0;
                                    Observable.Merge(fetchObservables, 1).Retry(1).Subscribe();
                                }, InitialLoadErrorButtonData.ButtonType.YES);
                                configStream_Error_Signal.Fire(initialLoadError);
                            }
                        },
                        MAX_RETRY_FETCH,
                        TimeSpan.FromSeconds(INTERVAL_RETRY_FETCH)
                    );
                    
                    fetchObservables.Add(q);
                }

                // A concurrency of 1 makes the fetches run strictly one after another, in list
                // order. The outer observer is only signalled from the Do callback when the count
                // completes.
                Observable.Merge(fetchObservables, 1).Subscribe();
            }
            else
            {
                // With nothing to fetch, an empty dictionary is emitted at once.
                // SaveNewLevelFileStream then saves nothing and emits false.
                obs.OnNext(newLevelDataRawList);
                obs.OnCompleted();
            }
            
            return Disposable.Empty;
        });
    }
    
    /// <summary>
    /// Same counting, retry and progress logic as the manifest overload. The differences: the input
    /// is reward entries, and the URL is built from the level ID alone.
    /// </summary>
    IObservable<Dictionary<string, string>> DownloadNewLevelObjectStream(List<LevelRewardData> levelRewardData)
    {
        return Observable.Create<Dictionary<string, string>>(obs =>
        {
            var newLevelDataRawList = new Dictionary<string, string>();

            List<LevelRewardData> newLevelRewardData = levelRewardData.FindAll(x => !levelConfigManager.LevelDataExists(x.levelID));

            List<IObservable<string>> fetchObservables = new List<IObservable<string>>();
            int maxIteration = newLevelRewardData.Count;
            int operationCount = 0;
            int retryCount = 0;

            if (maxIteration > 0)
                bookKeepingAnalyticsData.SetLevelUpdateAvailable(true, false);
            else
                bookKeepingAnalyticsData.SetLevelUpdateAvailable(false, false);
            
            Debug.Log("Download New Levels " + maxIteration);
            if (maxIteration > 0)
            {
                for (int i = 0; i < maxIteration; i++)
                {
                    var levelId = newLevelRewardData[i].levelID;
                    if (levelConfigManager.LevelDataExists(levelId)) continue;

                    var levelUrl = remoteAssetsConfig.GetLevelDataURL(newLevelRewardData[i].levelID);

                    IObservable<string> q = ObservableWWW.Get(levelUrl, progress: null);
                    q = q.Do(result =>
                        {
                            fetchObservables.Remove(q);
                            operationCount++;
                            retryCount = 0;
                            if (newLevelDataRawList.ContainsKey(levelId))
                            {
                                Debug.LogErrorFormat ("<color=yellow>[SOLLERIO:Level]</color> Level Data Key Error [{0}] : Duplicate Level Detected", levelId);
                            }
                            else
                            {
                                var percentage = operationCount * 100 / maxIteration;
                                var message = LocalizationWrapper.GetSplashTranslation("INIT_DOWNLOAD_LEVEL_UPDATE");
                                message = string.Format(message, percentage);
                                UpdateProgress(operationCount, maxIteration, message);
                                newLevelDataRawList.Add(levelId, result);
                            }

                            if (operationCount >= maxIteration)
                            {
                                obs.OnNext(newLevelDataRawList);
                                obs.OnCompleted();
                            }
                        });

                    q = q.OnErrorRetry(
                        (System.Exception error) =>
                        {
                            retryCount++;
                            if (retryCount >= MAX_RETRY_FETCH)
                            {
                                var initialLoadError = new InitialLoadError(error, true)
                                    .WithCustomMessage(LocalizationWrapper.GetTranslation("UI-new/system/window/info_retry_connection"));

                                initialLoadError.AddButton("UI-new/general/button/retry", () =>
                                {
                                    levelUpdateRetrySignal.Fire();

                                    retryCount = 0;
                                    Observable.Merge(fetchObservables, 1).Retry(1).Subscribe();
                                }, InitialLoadErrorButtonData.ButtonType.YES);
                                configStream_Error_Signal.Fire(initialLoadError);
                            }
                        },
                        MAX_RETRY_FETCH,
                        TimeSpan.FromSeconds(INTERVAL_RETRY_FETCH)
                    );
                    
                    fetchObservables.Add(q);
                }

                Observable.Merge(fetchObservables, 1).Subscribe();
            }
            else
            {
                obs.OnNext(newLevelDataRawList);
                obs.OnCompleted();
            }
            
            return Disposable.Empty;
        });
    }

    /// <summary>
    /// Every entry is written synchronously before anything is emitted. The single emitted value is
    /// true when the dictionary held at least one level.
    /// </summary>
    IObservable<bool> SaveNewLevelFileStream(Dictionary<string, string> newLevels)
    {
        Debug.Log("[SOLLERIO: Level Patch] Saving New Level");

        foreach (var levelData in newLevels)
        {
            levelConfigManager.SaveLevelData(levelData.Key, levelData.Value);
        }

        bool checkLevelUpdate = newLevels.Count > 0;
        return Observable.Return(checkLevelUpdate);
    }

    /// <summary>
    /// Applies the config immediately when called and emits one Unit, so the SelectMany in
    /// DownloadAndSaveMissingLevels can chain it after the save step.
    /// </summary>
    IObservable<Unit> ApplyLevelConfigStream(AppConfigUnified appConfig)
    {
        ApplyLevelConfig(appConfig);
        
        return Observable.ReturnUnit();
    }

    #endregion

    /// <summary>
    /// Replaces the bookkeeping level list with the config's list. LevelDataLoader maps level
    /// number N to index N - 1 of this list, so its order decides which level each number loads.
    /// </summary>
    void ApplyLevelConfig(AppConfigUnified appConfig)
    {
        if (Debug.isDebugBuild)
        {
            Debug.Log("[SOLLERIO: Level Patch] Apply level data manifest to bookkeeping");
        }

        bookKeepingLoadData.levelDataManifestContainer = appConfig.levels;
    }

    /// <summary>
    /// Pushes the new values into the shared notifier and fires the progress signal with that same
    /// instance.
    /// </summary>
    void UpdateProgress(int value, int total, string message)
    {
        progress.Update(value, total, message);
        configStream_Progress_Signal.Fire(progress);
    }
}
