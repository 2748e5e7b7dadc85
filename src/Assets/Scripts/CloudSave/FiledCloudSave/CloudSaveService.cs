// Cloud save kept with the logged-in CotC gamer (the gamer's storage): one value per key with its data version.
using System;
using CotcSdk;
using Fentaza.Auth.Cotc;
using Fentaza.Dreamscapes;
using UniRx;
using UnityEngine;
using Zenject;

namespace Fentaza.CloudSave
{
    /// <summary>
    /// gamer is set only by the CotC login event. Until Initialize has run and a login has
    /// happened, every save and load fails at once with "Not logged in". Otherwise the callbacks
    /// run later, from the CotC promise.
    /// </summary>
    public class CloudSaveService : ICloudSaveService, IInitializable, IDisposable
    {
        /// <summary>
        /// CheckDataConflict reads the serialized PlayerData under this key.
        /// </summary>
        public const string PlayerDataKey = "CloudSave";
        /// <summary>
        /// SaveLoginVersionData stores Application.version under this key.
        /// </summary>
        private const string LoginVersionKey = "LoginVersion";
        /// <summary>
        /// Every save writes this version. A loaded value with a higher version fails as
        /// InvalidVersion.
        /// </summary>
        private const int CurrentDataVersion = 1;

        [Inject] private PlayerDataManager playerDataManager;
        [Inject] private BookKeepingLoadData bookKeepingLoadData;
        [Inject] private BookKeepingCloudDataMigration bookKeepingCloudDataMigration;
        [Inject] private CloudDataMigrationService cloudDataMigrationService;

        private Gamer gamer;

        /// <summary>
        /// One instance is filled along whichever path a call takes. Fields left unset keep their
        /// defaults, so IsSuccess stays false unless a path sets it.
        /// </summary>
        private class Result : ICloudSaveResult<string>
        {
            public int DataVersion { get; set; }
            public bool IsSuccess { get; set; }
            public string Key { get; set; }
            public string Value { get; set; }
            public string ErrorMessage { get; set; }
            public CloudSaveErrorType ErrorType { get; set; }
        }

        public void Initialize()
        {
            CotcService.OnLoggedIn += HandleLoggedIn;
        }

        public void Dispose()
        {
            CotcService.OnLoggedIn -= HandleLoggedIn;
        }

        private void HandleLoggedIn(Gamer loggedIn, bool isResumeSession)
        {
            // Every login replaces the gamer, resumed sessions included, so later calls use the
            // newest one.
            gamer = loggedIn;
        }

        /// <summary>
        /// Any exception is marked ServiceError; IsSuccess stays as it was, which is false on every
        /// path that calls this.
        /// </summary>
        private static Result Failed(Result result, Exception ex)
        {
            result.ErrorMessage = ex.Message;
            result.ErrorType = CloudSaveErrorType.ServiceError;
            return result;
        }

        public void SaveToCloud(string key, string value, Action<ICloudSaveResult<string>> resultCallback)
        {
            var result = new Result { Key = key, Value = value, DataVersion = CurrentDataVersion };
            // A null callback becomes a no-op, so the code below can call it without checks.
            Action<ICloudSaveResult<string>> callback = resultCallback ?? (r => { });
            if (gamer == null)
            {
                callback(Failed(result, new Exception("Not logged in")));
                return;
            }
            // The value is wrapped with its version as {dataVersion, value}; LoadFromCloud reads
            // these two field names back.
            var stored = Bundle.CreateObject();
            stored["dataVersion"] = CurrentDataVersion;
            stored["value"] = value;
            gamer.GamerVfs.SetValue(key, stored).Done(done =>
            {
                result.IsSuccess = true;
                result.ErrorType = CloudSaveErrorType.None;
                callback(result);
            }, ex => callback(Failed(result, ex)));
        }

        // A key that was never saved, or that holds what the log-in created for a new gamer, is empty.
        public void LoadFromCloud(string key, Action<ICloudSaveResult<string>> resultCallback)
        {
            var result = new Result { Key = key };
            Action<ICloudSaveResult<string>> callback = resultCallback ?? (r => { });
            if (gamer == null)
            {
                callback(Failed(result, new Exception("Not logged in")));
                return;
            }
            gamer.GamerVfs.GetValue(key).Done(stored =>
            {
                // A stored value without dataVersion is reported as CloudSaveEmpty with IsSuccess
                // false, the same as a key never saved.
                if (stored["dataVersion"].IsEmpty)
                {
                    result.ErrorType = CloudSaveErrorType.CloudSaveEmpty;
                    result.ErrorMessage = "No cloud data for " + key;
                }
                else
                {
                    result.DataVersion = stored["dataVersion"].AsInt();
                    result.Value = stored["value"];
                    // Versions up to the current one are accepted. For example, stored version 2
                    // against current 1 gives InvalidVersion, although Value still holds the
                    // stored string.
                    result.IsSuccess = result.DataVersion <= CurrentDataVersion;
                    result.ErrorType = result.IsSuccess ? CloudSaveErrorType.None : CloudSaveErrorType.InvalidVersion;
                }
                callback(result);
            }, ex =>
            {
                var cotcException = ex as CotcException;
                // CotC's KeyNotFound error marks a key never saved, so it is reported as empty,
                // not as a service error.
                if (cotcException != null && cotcException.ErrorInformation == "KeyNotFound")
                {
                    result.ErrorType = CloudSaveErrorType.CloudSaveEmpty;
                    result.ErrorMessage = "No cloud data for " + key;
                    callback(result);
                }
                else
                {
                    callback(Failed(result, ex));
                }
            });
        }

        // The cloud copy conflicts with the local data when they differ in what the player sees of them: level and coins.
        public void CheckDataConflict(Action<CloudSaveErrorType> onCheckComplete)
        {
            LoadFromCloud(PlayerDataKey, result =>
            {
                // A failed load passes its error type through unchanged; only a successful load is
                // compared.
                CloudSaveErrorType outcome = result.ErrorType;
                if (result.IsSuccess)
                {
                    try
                    {
                        PlayerData cloud = playerDataManager.LoadPlayerDataFromJSON(result.Value);
                        PlayerData local = playerDataManager.LoadLocalPlayerDataObject();
                        // Only level and coins are compared, so data differing in anything else
                        // counts as no conflict.
                        bool conflict = cloud.playerStateData.level.Value != local.playerStateData.level.Value
                            || cloud.playerStateData.coin.Value != local.playerStateData.coin.Value;
                        // The cloud copy is kept only on conflict. Otherwise it is cleared, so a
                        // copy left from an earlier check is not used.
                        bookKeepingLoadData.cloudPlayerData = conflict ? cloud : null;
                        bookKeepingLoadData.cloudPlayerDataConflict = conflict;
                        outcome = conflict ? CloudSaveErrorType.DataConflict : CloudSaveErrorType.None;
                    }
                    catch (Exception ex)
                    {
                        Debug.LogWarning("[CloudSave] Cloud player data unreadable: " + ex.Message);
                        // Unreadable JSON becomes ServiceError and leaves bookKeepingLoadData
                        // untouched.
                        outcome = CloudSaveErrorType.ServiceError;
                    }
                }
                if (onCheckComplete != null) onCheckComplete(outcome);
            });
        }

        // The log-in changed the gamer: the data of the gamer logged in before moves to this one.
        public IObservable<Unit> MigrateCloudData()
        {
            return Observable.Create<Unit>(obs =>
            {
                // After a successful migration, the stream continues with SaveLoginVersionData, so
                // it emits once the version is saved. A migration error string becomes an
                // exception. Disposing does not cancel the migration.
                cloudDataMigrationService.MigrateUserData(ok => SaveLoginVersionData().Subscribe(obs), error => obs.OnError(new Exception(error)));
                return Disposable.Empty;
            });
        }

        public IObservable<bool> IsAccountNeedingDataMigration()
        {
            // True only with a gamer, a previous user recorded as logged in, and that user's id
            // differing from the current gamer's. This is evaluated when the method is called, not
            // on subscribe.
            return Observable.Return(gamer != null && bookKeepingCloudDataMigration.IsUserLoggedIn
                && bookKeepingCloudDataMigration.lastLoggedInUserId != gamer.GamerId);
        }

        public IObservable<Unit> SaveLoginVersionData()
        {
            return Observable.Create<Unit>(obs =>
            {
                // Each subscription triggers a new save.
                SaveToCloud(LoginVersionKey, Application.version, result =>
                {
                    if (result.IsSuccess)
                    {
                        obs.OnNext(Unit.Default);
                        obs.OnCompleted();
                    }
                    else
                    {
                        obs.OnError(new Exception(result.ErrorMessage));
                    }
                });
                return Disposable.Empty;
            });
        }
    }
}
