using System;
using UniRx;

namespace Fentaza.CloudSave
{
    public interface ICloudSaveService
    {
        void SaveToCloud(string key, string value, Action<ICloudSaveResult<string>> resultCallback);
        void LoadFromCloud(string key, Action<ICloudSaveResult<string>> resultCallback);
        void CheckDataConflict(Action<CloudSaveErrorType> onCheckComplete);
        UniRx.IObservable<Unit> MigrateCloudData();
        UniRx.IObservable<bool> IsAccountNeedingDataMigration();
        UniRx.IObservable<Unit> SaveLoginVersionData();
    }
}
