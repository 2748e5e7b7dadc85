// Cloud save kept in the data folder (Application.persistentDataPath/CloudSave): one file per key with its data version.
using System;
using System.IO;
using Fentaza.Dreamscapes;
using Newtonsoft.Json;
using UniRx;
using UnityEngine;
using Zenject;

namespace Fentaza.CloudSave
{
    public class CloudSaveService : ICloudSaveService
    {
        public const string PlayerDataKey = "CloudSave";
        private const string LoginVersionKey = "LoginVersion";
        private const int CurrentDataVersion = 1;

        [Inject] private PlayerDataManager playerDataManager;
        [Inject] private BookKeepingLoadData bookKeepingLoadData;

        private class StoredValue
        {
            public int dataVersion;
            public string value;
        }

        private class Result : ICloudSaveResult<string>
        {
            public int DataVersion { get; set; }
            public bool IsSuccess { get; set; }
            public string Key { get; set; }
            public string Value { get; set; }
            public string ErrorMessage { get; set; }
            public CloudSaveErrorType ErrorType { get; set; }
        }

        private static string Folder
        {
            get { return Path.Combine(Application.persistentDataPath, "CloudSave"); }
        }

        private static string FileOf(string key)
        {
            return Path.Combine(Folder, key + ".json");
        }

        public void SaveToCloud(string key, string value, Action<ICloudSaveResult<string>> resultCallback)
        {
            var result = new Result { Key = key, Value = value, DataVersion = CurrentDataVersion };
            try
            {
                Directory.CreateDirectory(Folder);
                File.WriteAllText(FileOf(key), JsonConvert.SerializeObject(new StoredValue { dataVersion = CurrentDataVersion, value = value }));
                result.IsSuccess = true;
                result.ErrorType = CloudSaveErrorType.None;
            }
            catch (Exception ex)
            {
                result.ErrorMessage = ex.Message;
                result.ErrorType = CloudSaveErrorType.ServiceError;
            }
            if (resultCallback != null) resultCallback(result);
        }

        public void LoadFromCloud(string key, Action<ICloudSaveResult<string>> resultCallback)
        {
            var result = new Result { Key = key };
            try
            {
                if (!File.Exists(FileOf(key)))
                {
                    result.ErrorType = CloudSaveErrorType.CloudSaveEmpty;
                    result.ErrorMessage = "No cloud data for " + key;
                }
                else
                {
                    StoredValue stored = JsonConvert.DeserializeObject<StoredValue>(File.ReadAllText(FileOf(key)));
                    result.DataVersion = stored.dataVersion;
                    result.Value = stored.value;
                    if (stored.dataVersion > CurrentDataVersion)
                    {
                        result.ErrorType = CloudSaveErrorType.InvalidVersion;
                        result.ErrorMessage = "Cloud data was written by a newer version";
                    }
                    else
                    {
                        result.IsSuccess = true;
                        result.ErrorType = CloudSaveErrorType.None;
                    }
                }
            }
            catch (Exception ex)
            {
                result.ErrorMessage = ex.Message;
                result.ErrorType = CloudSaveErrorType.ServiceError;
            }
            if (resultCallback != null) resultCallback(result);
        }

        // Compares the cloud player data with the local one; when they differ the cloud copy is kept for the player to choose.
        public void CheckDataConflict(Action<CloudSaveErrorType> onCheckComplete)
        {
            LoadFromCloud(PlayerDataKey, result =>
            {
                CloudSaveErrorType outcome = result.ErrorType;
                if (result.IsSuccess)
                {
                    outcome = CloudSaveErrorType.None;
                    if (result.Value != playerDataManager.LoadLocalPlayerDataJSON())
                    {
                        try
                        {
                            bookKeepingLoadData.cloudPlayerData = playerDataManager.LoadPlayerDataFromJSON(result.Value);
                            bookKeepingLoadData.cloudPlayerDataConflict = true;
                            outcome = CloudSaveErrorType.DataConflict;
                        }
                        catch (Exception ex)
                        {
                            Debug.LogWarning("[CloudSave] Cloud player data unreadable: " + ex.Message);
                            outcome = CloudSaveErrorType.ServiceError;
                        }
                    }
                }
                if (onCheckComplete != null) onCheckComplete(outcome);
            });
        }

        // Data of the game's older cloud backend is not kept here, so there is nothing to migrate.
        public IObservable<Unit> MigrateCloudData()
        {
            return Observable.ReturnUnit();
        }

        public IObservable<bool> IsAccountNeedingDataMigration()
        {
            return Observable.Return(false);
        }

        public IObservable<Unit> SaveLoginVersionData()
        {
            return Observable.Create<Unit>(obs =>
            {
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
