/*
 * Watches UI state changes and, when a GoToState change leaves the loadout screen active, asks the
 * tutorial system to start each environment booster tutorial sequence that is set for the player's
 * current level and not yet completed. Initialize and Dispose pair the subscription to the UI
 * state signal, so Dispose must run to stop the callbacks.
 */
using System;
using UnityEngine;
using Zenject;
using Fentaza.Dreamscapes;
using Fentaza.Dreamscapes.Tutorial;
using Fentaza.Dreamscapes.UI;

public class EnvironmentBoosterTutorialListener : IInitializable, IDisposable
{
    [Inject] private PlayerLevelProgressSystem playerLevelProgressSystem;
    [Inject] private PlayerTutorialDataMutator tutorialDataMutator;
    [InjectOptional] private EnvironmentTutorialSignals.SignalOnTriggerSequence signalOnTriggerSequence;
    [Inject] private UIModelStateChangedSignal uiModelStateChangedSignal;
    [Inject] private UIModel _uiModel;

    private readonly SceneSettings sceneSettings;

    /// <summary>
    /// SceneSettings comes in through the constructor, while the other dependencies are
    /// field-injected.
    /// </summary>
    public EnvironmentBoosterTutorialListener(SceneSettings sceneSettings)
    {
        this.sceneSettings = sceneSettings;
    }

    public void Initialize()
    {
        uiModelStateChangedSignal.Listen(HandleUIModelStateChanged);
    }

    public void Dispose()
    {
        uiModelStateChangedSignal.Unlisten(HandleUIModelStateChanged);
    }

    private void HandleUIModelStateChanged(EnumButtonBehavior buttonBehavior, EnumState newState)
    {
        if (buttonBehavior != EnumButtonBehavior.GoToState)
        {
            return;
        }

        // Reads the UI model's active state, not the newState argument; a GoToState change to any
        // other screen returns here.
        if (_uiModel.activeState.Name != EnumState.Generic_Loadout)
        {
            return;
        }

        for (int i = 0; i < sceneSettings.environmentBoosterTutorialSequenceDatas.Length; i++)
        {
            // Level matching is exact equality, so an entry with LevelRequirement 5 fires only
            // while the level value is 5, not after it. Several entries with the same level each
            // fire, in array order.
            if (sceneSettings.environmentBoosterTutorialSequenceDatas[i].LevelRequirement != playerLevelProgressSystem.GetLevelValue())
            {
                continue;
            }

            // Entries with an empty id are logged and skipped, and completed ones are skipped
            // without a log.
            if (string.IsNullOrEmpty(sceneSettings.environmentBoosterTutorialSequenceDatas[i].Id))
            {
                Debug.Log("Sequence id is empty or null");
            }
            else if (!tutorialDataMutator.IsTutorialDone(sceneSettings.environmentBoosterTutorialSequenceDatas[i].Id))
            {
                signalOnTriggerSequence.Fire(sceneSettings.environmentBoosterTutorialSequenceDatas[i].Id);
            }
        }
    }

    [Serializable]
    public class SceneSettings
    {
        public EnvironmentTutorialSequenceData[] environmentBoosterTutorialSequenceDatas;
    }
}
