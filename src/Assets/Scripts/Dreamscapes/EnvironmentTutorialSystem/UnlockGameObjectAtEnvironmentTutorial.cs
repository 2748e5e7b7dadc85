/*
 * Shows this object only while the player's level meets the tutorial's level requirement. It
 * re-checks on each level value the injected progress system publishes, until the object is
 * destroyed.
 */
using Fentaza.Dreamscapes;
using Fentaza.Dreamscapes.Tutorial;
using UnityEngine;
using Zenject;
using CodeStage.AntiCheat.ObscuredTypes;
using System;
using UniRx;

public class UnlockGameObjectAtEnvironmentTutorial : MonoBehaviour
{
    [Inject]
    private PlayerLevelProgressSystem playerLevelProgressSystem;
    public EnvironmentTutorialSequenceData environmentTutorial;

    private IDisposable disposable;
    
    void Start()
    {
        disposable = playerLevelProgressSystem.GetLevel()
            .Subscribe(HandleOnLevelChanged);
    }

    private void OnDestroy()
    {
        // Ends the subscription so later level values no longer toggle a destroyed object.
        disposable.Dispose();
    }

    void HandleOnLevelChanged(ObscuredInt val)
    {
        bool shouldBeActive = val >= environmentTutorial.LevelRequirement;
        gameObject.SetActive(shouldBeActive);
    }

}
