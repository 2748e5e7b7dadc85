/*
 * Key-value cloud storage. Saves and loads report a result object through callbacks, and conflict
 * checks report an error category. Migration, the migration-needed check and the login-version
 * save return UniRx observables.
 */
using System;
using UniRx;

namespace Fentaza.CloudSave
{
    public interface ICloudSaveService
    {
        void SaveToCloud(string key, string value, Action<ICloudSaveResult<string>> resultCallback);
        void LoadFromCloud(string key, Action<ICloudSaveResult<string>> resultCallback);
        void CheckDataConflict(Action<CloudSaveErrorType> onCheckComplete);
        System.IObservable<Unit> MigrateCloudData();
        System.IObservable<bool> IsAccountNeedingDataMigration();
        System.IObservable<Unit> SaveLoginVersionData();
    }
}
