/*
 * Drives the quest window, rebuilding it each time the UI switches to the quest screen. The
 * refresh destroys every quest item, spawns one item for the last finished quest and one for each
 * active quest, and sets the day label and the progress bar. When a finished quest is still
 * waiting to be shown, a coroutine then plays it out in order: check mark, progress bar fill,
 * removal of the finished item, and a staggered reveal of new quests. While this runs, back and
 * close are blocked. Clearing a quest compares the player's star value with its cost and then
 * either finishes the quest or opens the not-enough-dust screen.
 */
using Newtonsoft.Json;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Fentaza.Dreamscapes;
using Fentaza.Dreamscapes.UI;
using Fentaza.Dreamscapes.GlobalSignal;
using UnityEngine;
using UnityEngine.UI;
using CodeStage.AntiCheat.ObscuredTypes;
using Zenject;

namespace Dreamscapes.UI
{
    using Dreamscapes.Quest;

    public class QuestViewController : PrefabBasedMono
    {

        #region Injected Components
        [Inject] private DiContainer _container = null;
        [Inject] private QuestSystem questSystem = null;
        [Inject] private UIModel uiModel = null;
        [Inject] private UIEvent uiEvent = null;
        [Inject] private AdsMainMenuSystem _adsMainMenuSystem = null;
        [Inject] private GameConfigGetter gameConfigGetter = null;
        /// <summary>
        /// Fired after FinishQuest has stored the finished quest in bookkeeping, so listeners can
        /// read it.
        /// </summary>
        [Inject] private QuestFinishedPendingSignal questFinishedPendingSignal = null;
        [Inject] private UIModelStateChangedSignal uiModelStateChangedSignal = null;
        [Inject] private PlayerStateData playerStateData = null;
        [Inject] private RewardSpriteData rewardSpriteData = null;
        [Inject] private PlayerStateDataMutator playerStateDataMutator = null;
        [Inject] private BookKeepingQuestData bookKeepingQuestData = null;
        [Inject] private BookKeepingRewardData bookKeepingRewardData = null;
        [Inject] private BookKeepingAdsData bookKeepingAdsData = null;
        [Inject] private BookKeepingUiData bookKeepingUiData = null;
        #endregion Injected Components

        #region Componenets

        public Button blockerButton;
        public Button closeButton;

        [Header("Quest Item")]
        public GameObject QuestItemPrefab;
        public GameObject QuestItemParent;

        /// <summary>
        /// Upper end of the slider range that UpdateProgressBar maps 0..1 progress into;
        /// bottomRange is the lower end and stays 0 unless assigned.
        /// </summary>
        private float topRange = 1.0f;


        [Space(10)]
        [Header("Quest Progress")]
        public Slider questProgressSlider;
        public Text questProgressText;
        private float bottomRange;

        public Text currentDayText;

        #endregion Components


        #region Event
        static public event Vellaro.Event.EventDelegates.StringEvent OnQuestFinished;
        #endregion Event

        [Space(10)]
        [Header("Animation Time")]
        public float checkAnimationDelay = 0.5f;
        public float questProgressAnimationTime = 1.0f;
        public float questAddAnimationTime = 2.0f;
        public float questAddIndividualDelay = 0.3f;

        /// <summary>
        /// Maps quest id to its spawned item; ids must be unique, because SortedList.Add throws on
        /// a duplicate key.
        /// </summary>
        private SortedList<string, QuestLayoutElementViewController> questItemDict;

        private bool isAdsQuestShown;

        private string adsQuestDescription = "Get FREE REWARDS!";
        private string adsQuestInfo = "Watch a video ad, get some FREE coins!";
        private string adsQuestButtonString = "Watch";

        private bool isInit;

        private GameObject adsQuestGO;

        /// <summary>
        /// True between OnBeginAnimate and OnFinishAnimate; CloseWindow ignores taps while it is
        /// set.
        /// </summary>
        private bool isAnimating;


        private const string strReward = "Rewards";

        /// <summary>
        /// Zenject calls this inject method during injection, so the dictionary exists before
        /// OnEnable can trigger a refresh.
        /// </summary>
        [Inject]
        private void Construct()
        {
            questItemDict = new SortedList<string, QuestLayoutElementViewController>();
            isAdsQuestShown = false;
            isInit = false;
        }

        public override void Reset()
        {

        }

        private void OnEnable()
        {
            // Both the blocker and the close button route to CloseWindow, so either one is ignored
            // while animating.
            uiModelStateChangedSignal.Listen(HandleOnUIStateChanged);

            blockerButton.onClick.AddListener(CloseWindow);
            closeButton.onClick.AddListener(CloseWindow);

        }

        private void OnDisable()
        {
            uiModelStateChangedSignal.Unlisten(HandleOnUIStateChanged);
            blockerButton.onClick.RemoveListener(CloseWindow);
            closeButton.onClick.RemoveListener(CloseWindow);

        }

        private void HandleOnUIStateChanged(EnumButtonBehavior buttonBehavior, EnumState newState)
        {
            // The screen is read from uiModel's current active state, not from the newState
            // argument.
            var newScreen = uiModel.activeState.Name;

            if (newScreen.Equals(EnumState.Encyclopedia_Quest))
            {
                // Order matters here: the refresh and the progress update read
                // lastFinishedQuestId, lastAddedQuestId and HavePendingAnimatedQuest, and
                // TryAnimateNewQuest clears the ids through OnBeginAnimate, so it must come last.
                RefreshActiveQuestView();
                RefreshQuestProgress();
                TryAnimateNewQuest();
            }
        }

        /// <summary>
        /// Spawns one quest item under QuestItemParent, keeping local layout because
        /// worldPositionStays is false, and registers it under questId.
        /// </summary>
        private void HandleOnQuestAdded(string questId, Quest quest)
        {

            var questItemGameObject = Instantiate(QuestItemPrefab, QuestItemParent.transform, false);
            // Instantiate alone does not inject, so the item's own [Inject] fields are filled
            // here.
            _container.InjectGameObject(questItemGameObject);
            var questItem = questItemGameObject.GetComponent<QuestLayoutElementViewController>();


            questItem.AddButtonClearAction(() =>
            {
                // Taps are dropped while the UI is not interactable, for example during a
                // transition.
                if (!bookKeepingUiData.IsInteractable)
                {
                    return;
                }
                //get the current collected resource in the book keeping data and prevent overwritten data
                TryFinishQuest(quest);
            });
            questItem.SetQuestItem(quest);
            questItemDict.Add(questId, questItem);
        }

        private void HandleOnQuestRemoved(string questId)
        {
            //destroy the prefab, remove them from	the active quest List here
            questItemDict[questId].RemoveButtonClearAction();
            // The id must be present, since the indexer throws KeyNotFoundException; callers check
            // ContainsKey or iterate existing keys.
            Destroy(questItemDict[questId].gameObject);
            questItemDict.Remove(questId);
        }

        private bool TryShowRewardedAds()
        {
            if (_adsMainMenuSystem.CheckValidShowAds("COINS"))
            {
                //show rewarded ads
                var questItemGameObject = Instantiate(QuestItemPrefab, QuestItemParent.transform, false);
                adsQuestGO = questItemGameObject;
                _container.InjectGameObject(questItemGameObject);
                var questItem = questItemGameObject.GetComponent<QuestLayoutElementViewController>();


                questItem.AddButtonClearAction(() =>
                {
                    uiEvent.TriggerChangeActiveState(EnumButtonBehavior.GoToState, EnumState.Transition_BlockerModal);
                    _adsMainMenuSystem.ShowRewardedAds((isSuccess, isSkipped) =>
                    {
                        if (isSuccess == true)
                        {
                            var coinReward = bookKeepingAdsData.GetAdsCoinReward();
                            playerStateDataMutator.AddCoin(coinReward, AnalyticsConst.CoinSource.INCENTIVE_VIDEO);

                            bookKeepingRewardData.SetRewardTitle(strReward);
                            bookKeepingRewardData.SetRewardViewData(rewardSpriteData.GetRewardViewData(IAPPrizeType.COIN, coinReward));

                            uiEvent.TriggerChangeActiveState(EnumButtonBehavior.GoToState, EnumState.MainMenu_Reward);
                        }
                        else
                        {
                            uiEvent.TriggerChangeActiveState(EnumButtonBehavior.GoToState, EnumState.Modal, 
                                new ModalStruct("notif-ads-failed"));
                        }
                    });
                });

                questItem.SetAdsQuestItem(adsQuestButtonString, adsQuestDescription, adsQuestInfo);
                return true;
            }


            return false;
        }

        /// <summary>
        /// The star value is cast to int before the comparison, so a fractional value such as 12.9
        /// becomes 12 and a cost of 13 is refused.
        /// </summary>
        private void TryFinishQuest(Quest quest)
        {
            //Basically if player has enough dust then emit finish quest signal
            //if player doesnt have enough, emit not enough dust signal

            int currentPlayerDust = (int)playerStateData.star.Value;

            if (currentPlayerDust >= quest.Cost)
            {
                FinishQuest(quest);
            }
            else
            {
                //emit send not enough signal
                uiEvent.TriggerChangeActiveState(EnumButtonBehavior.GoToState, EnumState.Encyclopedia_NotEnoughDust);
            }


        }

        /// <summary>
        /// Rebuilds the list from bookkeeping: first the last finished quest, so the coroutine can
        /// animate checking it off, then all active quests.
        /// </summary>
        private void RefreshActiveQuestView()
        {
            //- Instantiate every active quest here.

            Quest quest;

            // Keys are copied first because HandleOnQuestRemoved changes the dictionary, and
            // enumerating it directly would throw.
            List<string> keys = questItemDict.Keys.ToList();
            foreach (var key in keys)
            {
                HandleOnQuestRemoved(key);
            }

            if (isAdsQuestShown)
            {
                Destroy(adsQuestGO);
            }


            if (!string.IsNullOrEmpty(bookKeepingQuestData.lastFinishedQuestId))
            {
                quest = questSystem.GetQuest(bookKeepingQuestData.lastFinishedQuestId);

                var isValidFinishedQuestId = true;

                // A quest in a group is only shown as finished when it is its group's final
                // progress step; otherwise its item is not re-added.
                if (quest.HasGroup == true)
                {
                    if (quest.IsFinalProgress == true)
                    {
                        isValidFinishedQuestId = true;
                    }
                    else
                    {
                        isValidFinishedQuestId = false;
                    }
                }

                if (isValidFinishedQuestId == true)
                {
                    HandleOnQuestAdded(bookKeepingQuestData.lastFinishedQuestId, quest);
                }

            }

            // Ids that GetQuest cannot resolve are skipped instead of spawning an empty item.
            var questIdList = new List<ObscuredString>(questSystem.GetActiveQuests().ToList());
            foreach (var questid in questIdList)
            {
                quest = questSystem.GetQuest(questid);
                if (quest != null)
                {
                    HandleOnQuestAdded(questid, quest);
                }
            }

            //init last added quests - like before what happen when cleared.
            int lastAddedQuestLength = bookKeepingQuestData.lastAddedQuestId.Count;
            // Only quests that were just added and have an item get InitAnimateNewQuest, ahead of
            // their reveal in the coroutine.
            for (int i = 0; i < lastAddedQuestLength; i++)
            {
                if (questItemDict.ContainsKey(bookKeepingQuestData.lastAddedQuestId[i].ToString()))
                {
                    questItemDict[bookKeepingQuestData.lastAddedQuestId[i].ToString()].InitAnimateNewQuest();
                }
            }
        }

        private void TryAnimateNewQuest()
        {
            if (bookKeepingQuestData.HavePendingAnimatedQuest)
            {
                var lastFinishedQuestId = bookKeepingQuestData.lastFinishedQuestId;
                // The ids are copied into locals because OnBeginAnimate clears the stored
                // bookkeeping values before the coroutine reads them.
                var lastAddedQuestId = new List<string>(bookKeepingQuestData.lastAddedQuestId.ToStringList());


                OnBeginAnimate();
                StartCoroutine(Coroutine_FinishQuestAnimation(lastFinishedQuestId, lastAddedQuestId));
            }
        }

        private void RefreshQuestProgress()
        {
            var questProgress = questSystem.QuestProgressCurrentDay;

            //if have pending quest animated, that will be affected of this.
            if (bookKeepingQuestData.HavePendingAnimatedQuest == true)
            {
                // While an animation is pending, the bar starts at the progress before the
                // finished quest, so the coroutine can fill it from there.
                questProgress = questSystem.QuestProgressBeforeCurrentDay(bookKeepingQuestData.lastFinishedQuestId);
            }

            UpdateProgressBar(questProgress);

            var activeQuestIdList = questSystem.GetActiveQuests();

            if (activeQuestIdList.Count > 0)
            {

                //get by highest day
                var currentDayQuestId = activeQuestIdList[0];

                // The day number comes from the first active quest id, decrypted and parsed by
                // QuestSystem, and replaces the {[DAY_COUNT]} placeholder in the localized label.
                // With no active quests the label is blanked.
                currentDayText.text = LocalizationWrapper.GetTranslation("UI-new/encyclopedia/quest/day").Replace("{[DAY_COUNT]}", QuestSystem.GetDayFromQuestID(currentDayQuestId.GetDecrypted()).ToString());
            }
            else
            {
                currentDayText.text = string.Empty;
            }

        }

        private void UpdateProgressBar(float progress)
        {
            // Maps 0..1 into bottomRange..topRange; with bottomRange 0.1 and topRange 1, progress
            // 0.25 gives 0.25 * 0.9 + 0.1 = 0.325.
            var processedValue = (progress * (topRange - bottomRange)) + bottomRange;

            questProgressSlider.value = processedValue;

            // The percentage is truncated, not rounded: 0.999 shows as 99%.
            questProgressText.text = string.Format("{0}%", (int)((progress) * 100));
        }

        /// <summary>
        /// Plays the quest-finished sequence step by step, waiting between steps, and only
        /// re-enables the back button at the very end.
        /// </summary>
        private IEnumerator Coroutine_FinishQuestAnimation(string lastFinishedQuestId, List<string> lastAddedQuestId)
        {
            //first animate the check mark. that cant be done if the button back is broken. so dont do that here. it will be interrupted by modal
            if (questItemDict.ContainsKey(lastFinishedQuestId))
            {
                // The finished quest is checked off and its panel hidden; both are skipped if it
                // was not re-added during the refresh.
                questItemDict[lastFinishedQuestId].AnimateCheckProgress(true);
                questItemDict[lastFinishedQuestId].AnimatePanel(false);

                yield return new WaitForSeconds(checkAnimationDelay);
            }


            //then add progress - hard one if group
            //animate the progress bar ran out if there is new quest
            var lastAddedQuestCount = lastAddedQuestId.Count;
            var isHaveGroup = false;
            // At most one grouped new quest gets a check animation; the break stops after the
            // first one that has an item.
            for (int i = 0; i < lastAddedQuestCount; i++)
            {
                var quest = questSystem.GetQuest(lastAddedQuestId[i]);
                if (quest.HasGroup == true)
                {
                    //animate a check mark in one of them
                    if (questItemDict.ContainsKey(lastAddedQuestId[i]))
                    {
                        questItemDict[lastAddedQuestId[i]].AnimateCheckProgress(false);
                        yield return new WaitForSeconds(checkAnimationDelay);
                        break;
                    }
                }
            }

            //from the old to the new progress with duration of questProgressAnimationTime
            var origin = questSystem.QuestProgressBeforeCurrentDay(lastFinishedQuestId);
            var target = questSystem.QuestProgressCurrentDay;
            var timer = 0.0f;

            // timer is the normalized progress, so the fill lasts about questProgressAnimationTime
            // seconds; 1.0 second at 60 fps is about 60 frames. Clamping to 1 makes the last frame
            // land exactly on target.
            while (timer < 1)
            {
                timer += Time.deltaTime / questProgressAnimationTime;
                if (timer > 1)
                {
                    timer = 1.0f;
                }
                UpdateProgressBar(Mathf.Lerp(origin, target, timer));
                yield return null;
            }

            //uncheck animation
            if (questItemDict.ContainsKey(lastFinishedQuestId))
            {
                // The finished quest's item is removed only after the bar has filled.
                HandleOnQuestRemoved(lastFinishedQuestId);
            }


            //then add the new quest
            for (int i = 0; i < lastAddedQuestCount; i++)
            {
                // New quests are revealed one by one, each followed by questAddIndividualDelay;
                // with three items and 0.3 seconds this adds 0.9 seconds before the final
                // questAddAnimationTime wait.
                if (questItemDict.ContainsKey(lastAddedQuestId[i]))
                {
                    questItemDict[lastAddedQuestId[i]].AnimatePanel(true);
                    yield return new WaitForSeconds(questAddIndividualDelay);
                }
            }

            yield return new WaitForSeconds(questAddAnimationTime);
            //if have multiple, the process for each of them has delay


            //enaable back button
            OnFinishAnimate();
            yield return null;
        }

        #region Animation Event
        private void OnBeginAnimate()
        {
            // Blocks back navigation and CloseWindow, and clears the pending ids so the next
            // refresh does not treat them as pending again.
            bookKeepingUiData.IsBackButtonEnabled = false;
            isAnimating = true;
            bookKeepingQuestData.lastFinishedQuestId = string.Empty;

            bookKeepingQuestData.lastAddedQuestId.Clear();
        }

        private void OnFinishAnimate()
        {
            bookKeepingUiData.IsBackButtonEnabled = true;
            isAnimating = false;
        }
        #endregion
        /// <summary>
        /// Pops the quest screen unless the finish animation is running.
        /// </summary>
        public void CloseWindow()
        {
            if (!isAnimating)
            {
                uiEvent.TriggerChangeActiveState(EnumButtonBehavior.PopState);
            }
        }
        /// <summary>
        /// Pops this window first, then notifies listeners of the static event with the quest id,
        /// stores the quest as finished and fires the pending signal.
        /// </summary>
        private void FinishQuest(Quest quest)
        {
            //inform the reward stack to get rid of this window and not. this can be undone
            uiEvent.TriggerChangeActiveState(EnumButtonBehavior.PopState);
            if (OnQuestFinished != null)
            {
                OnQuestFinished(quest.questId);
            }
            bookKeepingQuestData.finishedQuest = new FinishedQuest(quest);
            questFinishedPendingSignal.Fire();
        }
    }
}
