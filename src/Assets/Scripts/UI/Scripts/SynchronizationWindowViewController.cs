/*
 * Drives the window for conflicting cloud and local player data. It fills both columns from the
 * local save and from the pending cloud copy in bookKeepingLoadData, then acts on the player's
 * choice. Choosing local, or closing the window, clears the pending copy and the conflict flag,
 * uploads the local save and pops the window. Choosing cloud opens the Cloud_Save_Confirm_Load
 * modal.
 */
using System;
using UniRx;
using UnityEngine;
using Zenject;
using Debug = UnityEngine.Debug;
using Fentaza.CloudSave;
using Fentaza.Dreamscapes;
using Fentaza.Dreamscapes.UI;

[RequireComponent(typeof(SynchronizationWindowView))]
public class SynchronizationWindowViewController : MonoBehaviour
{
    [Inject]
    private UIEvent _UIEvent;
    [Inject]
    private BookKeepingLoadData bookKeepingLoadData;
    [Inject]
    private ICloudSaveService cloudSaveService;
    [Inject]
    private PlayerDataManager playerDataManager;
    [Inject]
    private CloudDataMigrationService cloudDataMigrationService;

    private PlayerData cloudPlayerData;
    private PlayerData localPlayerData;
    private SynchronizationWindowView synchronizationWindowView;

    private UIWindowBehaviour uiWindow;

    private void Awake()
    {
        synchronizationWindowView = GetComponent<SynchronizationWindowView>();
        // The UIWindowBehaviour must be on the same GameObject; it is looked up here rather than
        // required by an attribute.
        uiWindow = GetComponent<UIWindowBehaviour>();
        // Subscribed in Awake and removed in OnDestroy, so this handler stays attached across
        // enable and disable cycles, unlike the button handlers.
        uiWindow.OnWindowActive_Evt += Handle_OnWindowActive_Evt;
    }

    private void OnDestroy()
    {
        uiWindow.OnWindowActive_Evt -= Handle_OnWindowActive_Evt;
    }

    private void OnEnable()
    {
        synchronizationWindowView.OnCloseButtonClicked += SynchronizationWindowView_OnCloseButtonClicked;
        synchronizationWindowView.OnLoadCloudButtonClicked += SynchronizationWindowView_OnLoadCloudButtonClicked;
        synchronizationWindowView.OnLoadLocalButtonClicked += SynchronizationWindowView_OnLoadLocalButtonClicked;
    }

    private void Start()
    {
        ///load conflict data
        if (bookKeepingLoadData.cloudPlayerData != null)
        {
            // Start fills the panels for the first display, and Handle_OnWindowActive_Evt
            // refreshes them on later activations. With no pending cloud copy, the panels keep
            // their previous text.
            SetLocalPlayerData(playerDataManager.LoadLocalPlayerDataObject());
            SetCloudPlayerData(bookKeepingLoadData.cloudPlayerData);
        }
    }

    private void OnDisable()
    {
        synchronizationWindowView.OnCloseButtonClicked -= SynchronizationWindowView_OnCloseButtonClicked;
        synchronizationWindowView.OnLoadCloudButtonClicked -= SynchronizationWindowView_OnLoadCloudButtonClicked;
        synchronizationWindowView.OnLoadLocalButtonClicked -= SynchronizationWindowView_OnLoadLocalButtonClicked;
    }

    private void Handle_OnWindowActive_Evt()
    {
        if (bookKeepingLoadData.cloudPlayerData != null)
        {
            SetLocalPlayerData(playerDataManager.LoadLocalPlayerDataObject());
            SetCloudPlayerData(bookKeepingLoadData.cloudPlayerData);
        }
    }

    private void SynchronizationWindowView_OnCloseButtonClicked()
    {
        LoadLocal();
        _UIEvent.TriggerChangeActiveState(EnumButtonBehavior.PopState, EnumState.None, default(ModalStruct));
    }

    private void SynchronizationWindowView_OnLoadCloudButtonClicked()
    {
        // Nothing is changed here before the modal opens, so the loading itself happens elsewhere.
        _UIEvent.ShowModal(EnumState.Cloud_Save_Confirm_Load);
    }

    private void SynchronizationWindowView_OnLoadLocalButtonClicked()
    {
        LoadLocal();
        _UIEvent.TriggerChangeActiveState(EnumButtonBehavior.PopState, EnumState.None, default(ModalStruct));
    }

    private void LoadLocal()
    {
        // Clears the pending copy and the flag before uploading, so later activations of this
        // window do not refill the panels.
        bookKeepingLoadData.cloudPlayerData = null;
        bookKeepingLoadData.cloudPlayerDataConflict = false;

        SaveToCloud();
        cloudDataMigrationService.MigrateUserData(null, null);
    }

    public void SetCloudPlayerData(PlayerData playerData)
    {
        cloudPlayerData = playerData;
        synchronizationWindowView.SetCloudPlayerData(playerData);
    }

    public void SetLocalPlayerData(PlayerData playerData)
    {
        localPlayerData = playerData;
        synchronizationWindowView.SetLocalPlayerData(playerData);
    }

    private void SaveToCloud()
    {
        // Sends the local save's JSON under the name "CloudSave".
        cloudSaveService.SaveToCloud("CloudSave", playerDataManager.LoadLocalPlayerDataJSON(), result => {
            if (result.IsSuccess)
            {
                Debug.Log("Save To Cloud Done");
            }
            else
            {
                Debug.Log("Save To Cloud Error : " + result.ErrorMessage);
            }

            // Runs after the upload callback whatever its result, so login version data is saved
            // even when the upload failed. Both outcomes are only logged.
            cloudSaveService.SaveLoginVersionData()
                .Subscribe(res =>
                {
                    Debug.Log("Save to cloud on load local data successful.");
                }, ex =>
                {
                    Debug.LogException(ex);
                });
        });
    }
}
