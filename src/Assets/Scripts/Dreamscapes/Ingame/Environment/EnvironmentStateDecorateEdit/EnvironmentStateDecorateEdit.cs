/*
 * Runs the environment state that lists already finished quests so the player can pick one to
 * redecorate. Activate listens for UI state changes and for the decorate-edit signal, feeds the
 * finished quest ids to the view model and shows it. Deactivate removes both listeners and hides
 * the view model. Choosing an entry switches to the Decorate state for that quest id, and popping
 * the edit screen's UI switches to Default.
 */
using System;
using Dreamscapes.Quest;
using Fentaza.Dreamscapes.UI;
using Fentaza.Dreamscapes.Environment.UI;
using UnityEngine;
using UnityEngine.Serialization;
using Zenject;

namespace Fentaza.Dreamscapes.Environment
{
    public class EnvironmentStateDecorateEdit : EnvironmentState
    {
        #region Constructs
        /// <summary>
        /// Inspector-assigned prefabs and pool manager used to build the grid of finished quests.
        /// </summary>
        [Serializable]
        public class DataSettings
        {
            // Data for the grid of quests that were already decorated
            [SerializeField]
            [AdvancedInspector.DontAllowSceneObjectAttribute]
            private DecorateEditViewModel decorateEditViewModelPrefab;

            [SerializeField]
            [AdvancedInspector.DontAllowSceneObjectAttribute]
            private DecorateEditButton editButtonPrefab;

            /// <summary>
            /// FormerlySerializedAs keeps values Unity saved under the older field name when
            /// loading.
            /// </summary>
            [SerializeField]
            [AdvancedInspector.DontAllowSceneObjectAttribute]
            [FormerlySerializedAs("EnvironmentPoolManager")]
            private DynamicPoolManager environmentPoolManager;

            public DecorateEditButton EditButtonPrefab { get { return this.editButtonPrefab; } }
            public DynamicPoolManager EnvironmentPoolManager { get { return this.environmentPoolManager; } }

            public DecorateEditViewModel DecorateEditViewModelPrefab { get { return this.decorateEditViewModelPrefab; } }
        }

        #region Dependencies

        [Inject] private ChangeStateSignal uiChangeStateSignal;
        [Inject] private UIModel uiModel;

        /// <summary>
        /// Injected view model that is filled by Scan and then shown in Activate.
        /// </summary>
        [Inject] private DecorateEditViewModel decorateEditViewModel;
        [Inject] private QuestSystem questSystem;

        [Inject] private EnvironmentSignal.DecorateEditSignal decorateEditSignal;
        #endregion Dependencies

        public EnvironmentStateDecorateEdit(EnvironmentStateHandler stateHandler) : base(stateHandler) { }

        /// <summary>
        /// Listeners are added here and removed in Deactivate, so the pair must stay in step.
        /// </summary>
        public override void Activate()
        {
            this.uiChangeStateSignal.Listen(this.OnUiChangeState);
            this.decorateEditSignal.Listen(this.OnDecorate);

            this.ActivateViewModel(isActivate: true);
        }

        public override void Deactivate()
        {
            this.uiChangeStateSignal.Unlisten(this.OnUiChangeState);
            this.decorateEditSignal.Unlisten(this.OnDecorate);

            this.ActivateViewModel(isActivate: false);
        }
        #endregion

        private void ActivateViewModel(bool isActivate)
        {
            if (isActivate)
            {
                // Only quests the quest system reports as finished appear in the grid.
                string[] questIds = this.questSystem.GetFinishedQuestIds().ToStringArray();

                this.decorateEditViewModel.Scan(questIds);
                this.decorateEditViewModel.Show();
            }
            else
            {
                this.decorateEditViewModel.Hide();
            }

        }

        /// <summary>
        /// Reacts only to pops: popping with the previous UI state DecorateEdit or None goes to
        /// Default; a pop from any other state, or a push, is ignored.
        /// </summary>
        private void OnUiChangeState(EnumButtonBehavior enumButtonBehaviour, EnumState enumState)
        {
            if (enumButtonBehaviour != EnumButtonBehavior.PopState) return;

            UIState prevState = this.uiModel.prevState;

            if (prevState.Name != EnumState.DecorateEdit)
            {
                if (this.uiModel.prevState.Name != EnumState.None) return;
            }

            this.stateHandler.ChangeState(EnvironmentStates.Default);
        }

        /// <summary>
        /// Passes the chosen quest id as the single constructor argument of the Decorate state.
        /// </summary>
        private void OnDecorate(string id)
        {
            this.stateHandler.ChangeState(EnvironmentStates.Decorate, new object[] { id });
        }
    }
}
