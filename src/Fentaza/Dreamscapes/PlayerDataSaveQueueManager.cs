/*
 * Runs save callbacks on Unity's main thread and tracks one subscription per key, retrying failed
 * saves and reporting progress, failure and completion through injected signals. Initialize must
 * run before CallSaveAction, because it creates the dictionary that every later call reads.
 * CallSaveAction posts its work to MainThreadDispatcher, cancels any pending save under the same
 * key, fires the progress signal, then subscribes an observable that invokes the callback. When
 * that observable ends, the finish signal and the removal of the key are posted back to the main
 * thread. Dispose cancels whatever is still pending.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using UniRx;
using UnityEngine;
using Zenject;

namespace Fentaza.Dreamscapes
{
    public class PlayerDataSaveQueueManager : IInitializable, IDisposable
    {
        public PlayerDataSaveQueueManager() { }

        [Inject] private BookKeepingLoadData bookKeepingLoadData;

        [Inject] private GlobalSignal.SaveLoadFailSignal saveLoadFailSignal;

        [Inject] 
        private GlobalSignal.SaveLoadProgressSignal saveLoadProgressSignal;

        [Inject]
        private GlobalSignal.SaveLoadFinishSignal saveLoadFinishSignal;

        private Dictionary<string, IDisposable> saveStream;
        /// <summary>
        /// True while any key has an entry; entries are removed by a posted callback, so a finished
        /// save still counts until that callback runs.
        /// </summary>
        public bool IsSaveStreamRunning => saveStream.Count > 0;

        public void Initialize()
        {
            saveStream = new Dictionary<string, IDisposable>();
        }

        public void Dispose()
        {
            if (saveStream == null || saveStream.Count <= 0)
                return;
            
            foreach (var item in saveStream)
            {
                item.Value.Dispose();
            }

            saveStream.Clear();
        }

        public void CallSaveAction(string key, Action saveAction, bool force = false)
        {
            // Saves are dropped, not queued, until the player data has loaded properly; force
            // skips this gate.
            if (!force && !bookKeepingLoadData.playerDataLoadedProperly)
                return;
            
            if (saveAction == null)
                return;

            // Counts failures for this call only, since the retry callback below captures this
            // local.
            var tryCount = 0;

            MainThreadDispatcher.Post(_ =>
            {
                // A newer save for the same key replaces the older one, whose subscription is
                // disposed first.
                if (saveStream.ContainsKey(key) && saveStream[key] != null)
                {
                    saveStream[key].Dispose();
                    saveStream.Remove(key);
                }
                
                saveLoadProgressSignal.Fire(key, AnalyticsConst.SaveLoadType.SAVE);
                
                saveStream.Add(key, null);
                saveStream[key] = Observable.Create<Unit>(observer =>
                    {
                        try
                        {
                            saveAction.Invoke();
                            observer.OnNext(Unit.Default);
                            observer.OnCompleted();
                        }
                        catch(Exception ex)
                        {
                            observer.OnError(ex);
                        }

                        return Disposable.Empty;
                    })
                    .OnErrorRetry((Exception err) =>
                    {
                        // Runs on every failure; with a limit of 5, failures 1 to 4 log a retry
                        // such as "Retry Save key 2/5", and the fifth fires the fail signal and
                        // logs the stack trace.
                        tryCount++;

                        if (tryCount >= 5)
                        {
                            saveLoadFailSignal.Fire(key, AnalyticsConst.SaveLoadType.SAVE);
                            OnErrorSave(key, err);
                        }
                        else
                        {
                            OnRetrySave(key, tryCount);
                        }
                    }, 5, TimeSpan.FromMilliseconds(20))
                    .Finally(() =>
                    {
                        // Posted so the finish signal and the dictionary removal happen on the
                        // main thread, whichever thread ended the stream.
                        MainThreadDispatcher.Post(obj2 =>
                        {
                            saveLoadFinishSignal.Fire(key, AnalyticsConst.SaveLoadType.SAVE);
                            saveStream.Remove(key);
                        }, null);
                    })
                    .Subscribe();
            }, null);
        }

        private void OnRetrySave(string key, int tryCount)
        {
            Debug.LogWarning($"Retry Save {key} {tryCount}/{5}");
        }
        
        private void OnErrorSave(string key, Exception ex)
        {
            Debug.LogError("Failed Save " + key + "\n" + ex.StackTrace);
        }
    }
}
