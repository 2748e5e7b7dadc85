/*
 * Sets up the UI framework for a scene. It declares the UI state, window, modal, dialogue and
 * back-button signals, then has one UI prefab supply the core UI components. In the 04-Environment
 * scene only, it also binds the current level's goal model, and it finishes by adding the
 * win-level UI bindings.
 */
using System;
using UnityEngine;
using Zenject;
using Fentaza.Dreamscapes.UI;
using UnityEngine.SceneManagement;
using Fentaza.Dreamscapes;
using Dreamscapes.UI;

public class UIFrameworkInstaller : MonoInstaller<UIFrameworkInstaller>
{
    /// <summary>
    /// Injected before InstallBindings runs, so these come from bindings outside this installer;
    /// they are read only in the 04-Environment branch below.
    /// </summary>
    [Inject] LevelGoalModelLoader levelGoalModelLoader;
    [Inject] PlayerLevelProgressSystem playerLevelProgressSystem;

    public GameObject uiPrefab;
    public Transform uiParentTransform;

    public override void InstallBindings()
    {
        InstallSignals();

        // With no parent assigned in the inspector, the UI goes under this installer's topmost
        // transform.
        if (uiParentTransform == null)
        {
            uiParentTransform = transform.root;
        }

        // One prefab instance serves all five types: AsSingle shares it, so the prefab is
        // instantiated once, on first resolve, and each type is taken from a component on it or
        // its children.
        Container
            .Bind(typeof(UIModel), typeof(UIHierarchyGenerator), typeof(UIEventHandler), typeof(UIEvent), typeof(DialogueUIController))
            .FromComponentInNewPrefab(uiPrefab)
            .UnderTransform(uiParentTransform)
            .AsSingle();

        // Other scenes get no LevelGoalModel binding from this installer.
        if (SceneManager.GetActiveScene().name == "04-Environment")
        {
            Container.BindInstance<LevelGoalModel>
                (levelGoalModelLoader.GetLevelFromLevelNumber(playerLevelProgressSystem.GetLevelValue()));
        }

        InstallSupportUI();
    }

    private void InstallSignals()
    {
        Container.DeclareSignal<ChangeStateSignal>();
        Container.DeclareSignal<UIModelStateChangedSignal>();
        Container.DeclareSignal<ChangeWindowSignal>();
        Container.DeclareSignal<ChangeTabSignal>();
        Container.DeclareSignal<SetMainCanvasVisibilitySignal>();
        Container.DeclareSignal<SetModalSignal>();
        Container.DeclareSignal<ShowModalSignal>();
        Container.DeclareSignal<CloseModalSignal>();
        Container.DeclareSignal<ShowUISignal>();
        Container.DeclareSignal<HideUISignal>();
        Container.DeclareSignal<AddDialogueSignal>();
        Container.DeclareSignal<DialogueFinishedSignal>();
        Container.DeclareSignal<CloseDialogueSignal>();
        Container.DeclareSignal<UpdateDialogueSignal>();
        Container.DeclareSignal<ChangeDialogueTextSignal>();
        Container.DeclareSignal<PlayerBackButtonSignal>();
    }
    
    private void InstallSupportUI()
    {
        Container.Install<WinLevelUIInstaller>();
    }
}
