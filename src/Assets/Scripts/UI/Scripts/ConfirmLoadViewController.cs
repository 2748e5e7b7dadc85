/*
 * Handles the confirm-load dialog: close and cancel both just close the modal, while OK checks the
 * typed word. If the word matches, OK replaces the local player data with the pending cloud copy
 * held in bookKeepingLoadData. After loading, it saves login version data, claims the daily reward
 * and loads scene "02-Splash". The scene still loads if the reward claim fails, and if the save
 * fails the claim is skipped but the scene loads anyway. A wrong word, or an exception while
 * loading, shows the same failure modal.
 */
using System;
using UnityEngine;
using UnityEngine.SceneManagement;
using Zenject;
using UniRx;
using Fentaza.CloudSave;
using Debug = UnityEngine.Debug;
using Fentaza.Dreamscapes;
using Fentaza.Dreamscapes.UI;

[RequireComponent(typeof(ConfirmLoadView))]
public class ConfirmLoadViewController : MonoBehaviour
{
    [Inject]
    private UIEvent _UIEvent;
    [Inject]
    private PlayerDataManager playerDataManager;
    [Inject]
    private BookKeepingLoadData bookKeepingLoadData;
    [Inject]
    private ICloudSaveService cloudSaveService;
    [Inject]
    private PeriodicChallengeSystem periodicChallengeSystem;
    [Inject]
    private DailyRewardService dailyRewardService;

    /// <summary>
    /// The word the player must type. The comparison is exact and case-sensitive, but the view
    /// upper-cases the input first.
    /// </summary>
    private const string CONFIRM_INPUT = "SOLLERIO";
    private ConfirmLoadView confirmLoadView;

    private void Awake()
    {
        confirmLoadView = this.GetComponent<ConfirmLoadView>();
    }

    private void OnEnable()
    {
        confirmLoadView.OnButtonCloseClicked += ConfirmLoadView_OnButtonCloseClicked;
        confirmLoadView.OnButtonOkClicked += ConfirmLoadView_OnButtonOkClicked;
        confirmLoadView.OnButtonCancelClicked += ConfirmLoadView_OnButtonCancelClicked;
    }
    private void OnDisable()
    {
        confirmLoadView.OnButtonCloseClicked -= ConfirmLoadView_OnButtonCloseClicked;
        confirmLoadView.OnButtonOkClicked -= ConfirmLoadView_OnButtonOkClicked;
        confirmLoadView.OnButtonCancelClicked -= ConfirmLoadView_OnButtonCancelClicked;
    }
    private void ConfirmLoadView_OnButtonCloseClicked()
    {
        Close();
    }

    private void ConfirmLoadView_OnButtonOkClicked()
    {
        if (confirmLoadView.inputField.text.Equals(CONFIRM_INPUT))
        {
            // Blocks further input with a transition modal while the load and the calls below run.
            _UIEvent.ShowModal(EnumState.Transition_BlockerModal);

            try
            {
                CloudSaveDataHelper.LoadPlayerDataFromCloud(bookKeepingLoadData.cloudPlayerData, playerDataManager, periodicChallengeSystem);
                // Clears the pending cloud copy so the synchronization window, which fills its
                // panels only when this is non-null, does not show it again.
                bookKeepingLoadData.cloudPlayerData = null;

                cloudSaveService.SaveLoginVersionData()
                    .Subscribe(saveResult => {
                        Debug.Log("Save login version on load cloud successful");

                        dailyRewardService.ClaimDailyReward(res => {
                            SceneManager.LoadScene("02-Splash");
                        }, err => {
                            SceneManager.LoadScene("02-Splash");
                        });
                    }, ex =>
                    {
                        Debug.LogException(ex);
                        SceneManager.LoadScene("02-Splash");
                    });
            }
            catch (Exception)
            {
                // Only exceptions thrown synchronously inside the try reach here, such as one from
                // LoadPlayerDataFromCloud. Errors from the save observable go to its own error
                // callback instead.
                _UIEvent.TriggerChangeActiveState(EnumButtonBehavior.GoToState, EnumState.Modal, 
                    new ModalStruct("cloudSave-confirm-failed", null, null, null));
            }
        }
        else
        {
            _UIEvent.TriggerChangeActiveState(EnumButtonBehavior.GoToState, EnumState.Modal, new ModalStruct("cloudSave-confirm-failed", null, null, null));
        }
    }

    private void ConfirmLoadView_OnButtonCancelClicked()
    {
        Close();
    }

    private void Close()
    {
        _UIEvent.CloseModal();
    }
}
