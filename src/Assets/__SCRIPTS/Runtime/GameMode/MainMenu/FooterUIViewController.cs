/*
 * Drives the main-menu footer: a level/play button, an encyclopedia button and a quest indicator.
 * Awake creates the subscription container, and OnEnable wires both click handlers, refreshes the
 * labels and subscribes to the star count, the unseen-new-quest count and the unseen finished
 * quest, each of which recomputes the indicator. OnDisable removes the handlers and clears those
 * subscriptions. The buttons route through _uiEvent: the level button opens the loadout, the lives
 * screen or a coming-soon screen, and the encyclopedia button opens quests or the coming-soon
 * screen.
 */
using System;
using CodeStage.AntiCheat.ObscuredTypes;
using Dreamscapes.Quest;
// using FentaZa.BuildSystem;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UniRx;
using Zenject;

namespace Fentaza.Dreamscapes.UI
{
    public class FooterUIViewController : PrefabBasedMono
    {
        [Header("Encyclopedia")]
        public Button buttonEncyclopedia;
        
        public GameObject questIndicator;
        
        [Header("Level")]
        public Text labelLevel;
        public Button buttonLevel;
        public GameObject playButtonNormalLevelObject;
        public GameObject playButtonHardLevelObject;

        [Inject] private PlayerStateData playerStateData;
        [Inject] private PlayerQuestData playerQuestData;
        [Inject] private PlayerLevelProgressSystem playerLevelProgressSystem;

        [Inject] private BookKeepingPlayerData bookKeepingPlayerData;
        [Inject] private BookKeepingQuestData bookKeepingQuestData;
        [Inject] private BookKeepingMatchThreeLoadData bookKeepingMatchThreeLoadData;
        
        /// <summary>
        /// Optional, so it can be null; the play-button variants and the play path are skipped
        /// without it.
        /// </summary>
        [Inject(Optional = true)] private LevelGoalModel _levelGoalModel;

        [Inject] private QuestSystem questSystem;
        [Inject] private UIEvent _uiEvent;
        [Inject] private BookKeepingUiData bookKeepingUiData;

        /// <summary>
        /// Holds the reactive subscriptions made in OnEnable.
        /// </summary>
        private CompositeDisposable disposables;

        #region Reset
        public override void Reset()
        {

        }
        #endregion

        void Awake()
        {
            disposables = new CompositeDisposable();
        }

        void OnEnable()
        {
            buttonLevel.onClick.AddListener(HandleLevelButtonClick);
            buttonEncyclopedia.onClick.AddListener(HandleEncyclopediaButtonClick);
            UpdateView();

            playerStateData.star.Subscribe((ObscuredInt obj) =>
            {
               UpdateQuestIndicator();
            }).AddTo(disposables);
            
            playerQuestData.unseenNewQuest.ObserveCountChanged().Subscribe((int a) =>
            {
                UpdateQuestIndicator();
            }).AddTo(disposables);
            
            playerQuestData.unseenFinishQuest.Subscribe((ObscuredString a) =>
            {
                UpdateQuestIndicator();
            }).AddTo(disposables);
        }

        void OnDisable()
        {
            buttonLevel.onClick.RemoveListener(HandleLevelButtonClick);
            buttonEncyclopedia.onClick.RemoveListener(HandleEncyclopediaButtonClick);
            // Clear disposes the current subscriptions but leaves the composite usable, so the
            // next OnEnable can add to it again; Dispose would not allow that.
            disposables.Clear();
        }

        void UpdateView()
        {
            if (labelLevel != null)
            {
                labelLevel.text = playerLevelProgressSystem.GetLevelValue().ToString();
            }

            // Shows either the normal or the hard play-button art, never both, when a level goal
            // is available.
            if (_levelGoalModel != null)
            {
                if (playButtonNormalLevelObject != null)
                {
                    playButtonNormalLevelObject.SetActive(!_levelGoalModel.isHardLevel);
                }

                if (playButtonHardLevelObject != null)
                {
                    playButtonHardLevelObject.SetActive(_levelGoalModel.isHardLevel);
                }
            }

            UpdateQuestIndicator();
        }

        void HandleLevelButtonClick()
        {
            // The else branch is also taken when the goal model is missing even though max level
            // is not reached, so the player then sees the coming-soon screen with the LEVEL
            // reason.
            if (!bookKeepingPlayerData.IsMaxLevelReached && _levelGoalModel != null)
            {
                // With zero or fewer lives, the lives screen opens instead of the loadout.
                if (playerStateData.life.Value <= 0)
                {
                    _uiEvent.TriggerChangeActiveState(EnumButtonBehavior.GoToState, EnumState.Lives);
                    return;
                }
                
                bookKeepingMatchThreeLoadData.currentLoadoutData = new LoadoutData(_levelGoalModel, false);
                // Rebuilds the loadout data with a second action that pops the UI state; the first
                // action is passed as null.
                bookKeepingMatchThreeLoadData.currentLoadoutData = bookKeepingMatchThreeLoadData.currentLoadoutData.WithAction(null, () =>
                {
                    _uiEvent.TriggerChangeActiveState(EnumButtonBehavior.PopState, EnumState.None);
                });

                _uiEvent.TriggerChangeActiveState(EnumButtonBehavior.GoToState, EnumState.Generic_Loadout);
            }
            else
            {
                // The reason is stored before the state change, so it is already set when the
                // coming-soon state becomes active.
                bookKeepingUiData.progressMaxReason.Value = ProgressMaxReason.LEVEL;
                _uiEvent.TriggerChangeActiveState(EnumButtonBehavior.GoToState, EnumState.MainMenu_ComingSoon);
            }
        }

        void HandleEncyclopediaButtonClick()
        {
            if (!bookKeepingPlayerData.IsMaxQuestReached)
            {
                _uiEvent.TriggerChangeActiveState(EnumButtonBehavior.GoToState, EnumState.Encyclopedia_Quest);
            }
            else
            {
                bookKeepingUiData.progressMaxReason.Value = ProgressMaxReason.QUEST;
                _uiEvent.TriggerChangeActiveState(EnumButtonBehavior.GoToState, EnumState.MainMenu_ComingSoon);
            }
            
        }

        private void UpdateQuestIndicator()
        {
            bool isVisible = true;
            bool isDustEnough = questSystem.IsDustEnough();
            bool havePendingAnimatedQuest = bookKeepingQuestData.HavePendingAnimatedQuest;
            bool isMaxQuestReached = bookKeepingPlayerData.IsMaxQuestReached;
            // Shown when dust suffices or an animated quest is pending, and hidden once max quest
            // is reached. For example, enough dust with max quest reached gives false.
            isVisible = (isDustEnough || havePendingAnimatedQuest) && !isMaxQuestReached;
            questIndicator.SetActive(isVisible);
        }
    }
}
