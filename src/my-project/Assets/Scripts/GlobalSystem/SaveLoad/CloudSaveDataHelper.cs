using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Fentaza.CloudSave;
using Fentaza.Dreamscapes;
using Fentaza.Dreamscapes.UI;
using UnityEngine;
using Formatting = Newtonsoft.Json.Formatting;

public class CloudSaveDataHelper
{
    /// <summary>
    /// Handle data conflict
    /// </summary>
    /// <param name="errorType">Error type</param>
    /// <param name="cloudSaveService">Cloud save service</param>
    /// <param name="uiEvent">UI event</param>
    /// <param name="onDone">On done callback</param>
    public static void ResolveDataConflict(CloudSaveErrorType errorType, ICloudSaveService cloudSaveService, UIEvent uiEvent, System.Action onDone)
    {
        switch (errorType)
        {
            case CloudSaveErrorType.InvalidVersion:
                uiEvent.ShowModal(EnumState.Splash_Update_Required);
                break;
            case CloudSaveErrorType.None:
            case CloudSaveErrorType.CloudSaveEmpty:
                break;
            case CloudSaveErrorType.ServiceError:
                var modalStruct = new ModalStruct("cloud-save-service-error", null, null, null);
                uiEvent.TriggerChangeActiveState(EnumButtonBehavior.GoToState, EnumState.Modal, modalStruct);
                break;
            case CloudSaveErrorType.DataConflict:
                uiEvent.TriggerChangeActiveState(EnumButtonBehavior.GoToState, EnumState.Cloud_Save_Synchronization, default(ModalStruct));
                break;
        }
        onDone.SafeInvokeCallback();
    }

    /// <summary>
    /// Load current player cloud save data to local player data
    /// </summary>
    /// <param name="cloudPlayerData">Cloud player data</param>
    /// <param name="playerDataManager">Player data manager</param>
    /// <param name="periodicChallengeSystem">Periodic challenge system</param>
    public static void LoadPlayerDataFromCloud(PlayerData cloudPlayerData, PlayerDataManager playerDataManager, PeriodicChallengeSystem periodicChallengeSystem)
    {
        periodicChallengeSystem.UnregisterCurrentLifeModel();
        playerDataManager.SavePlayerDataFromObject(cloudPlayerData);
        periodicChallengeSystem.RegisterCurrentLifeModel();
    }
}
