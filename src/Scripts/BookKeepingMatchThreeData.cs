/*
 * Tracks the live state of a match-three level: combos, collected coins including bonus coins from
 * leftover bombs after a win, goal progress, turn and booster flags, and play-on counts. The
 * constructor creates the reactive counters before CommonReset writes to them. Reset needs
 * injection and stores the player's coin balance as coinBegin. Zenject calls Initialize to load
 * the BoosterData assets, and ReInitGoal builds goalProgresses for the goal queries.
 */
using System;
using System.Collections.Generic;
using UniRx;
using Zenject;

namespace Fentaza.Dreamscapes
{
    public class BookKeepingMatchThreeData : IInitializable
    {
        [Inject] private PlayerStateData playerStateData;
        [Inject] private GameConfigGetter gameConfigGetter;
        
		public int solutionComboCount;
		public int coinBegin;
		/// <summary>
		/// collectedCoin is the coin total; collectedCoinText is a separate counter raised only by
		/// TryToAddBonusBombGoldText.
		/// </summary>
		public IntReactiveProperty collectedCoin;
        public IntReactiveProperty collectedCoinText;
        public List<GoalProgress> goalProgresses;
        public float bombRushBegin;

        public bool Win;

		public bool endTurnTriggered;
		public bool playerAlreadyMove;
        public bool onInGameBooster;
        public bool currentMoveUseBooster;

        /// <summary>
        /// The tutorial fields, originLevel, the two origin win streak counts and boosterData lie
        /// outside CommonReset, so Reset keeps their values.
        /// </summary>
        public bool hasLevelTutorial;
        public bool hasUnseenEntityTutorial;
		public bool tutorialEnd = true;
		public int unseenTutorialIndex = -1;
        public int originLevel = 1;

		public int playOnCount;

		public int loseCount;
        public bool forceLose;

        public bool bombSpawnerStart;
        public bool despawnBombStarted;

        public int sugarRushCalculatedCoin;
        
        public bool isUsingPlayOnRewardedAds;
        
        public int originWinStreakCount;
        public int originWinStreakResetableCount;

        public int totalPullStack;

        public BoosterData[] boosterData;

		public BookKeepingMatchThreeData()
		{
			collectedCoin = new IntReactiveProperty(0);
            collectedCoinText = new IntReactiveProperty();
            goalProgresses = new List<GoalProgress>();
			CommonReset();
        }
        
        /// <summary>
        /// True while the config still has a play-on reward for this lose count and ads choice, and
        /// false whenever forceLose is set.
        /// </summary>
        public bool CanPlayOn
        {
            get { return gameConfigGetter.GameConfig_PlayOn_GetPlayOnRewardData(loseCount, isUsingPlayOnRewardedAds) != null && !forceLose; }
        }

		public void Initialize()
        {
            boosterData = UnityEngine.Resources.LoadAll<BoosterData>("ScriptableObject/Booster Data");
        }
        
		/// <summary>
		/// Called from the constructor before injection, so it must not use playerStateData or
		/// gameConfigGetter.
		/// </summary>
		private void CommonReset()
		{
            solutionComboCount = 0;
            coinBegin = 0;
			collectedCoin.Value = 0;
            collectedCoinText.Value = 0;
            bombRushBegin = 0;
            Win = false;
			endTurnTriggered = false;
			playerAlreadyMove = false;
            onInGameBooster = false;
            currentMoveUseBooster = false;
			playOnCount = 0;
			loseCount = 0;
            forceLose = false;
            bombSpawnerStart = false;
            despawnBombStarted = false;
            sugarRushCalculatedCoin = 0;
            isUsingPlayOnRewardedAds = false;

            totalPullStack = 0;
		}

		public void Reset()
        {
            CommonReset();

            // Stores the coin balance at level start, truncated to int; it reads injected
            // playerStateData.
            coinBegin = (int)playerStateData.coin.Value;
        }

        public void ClearGoal()
        {
            goalProgresses.Clear();
        }

        /// <summary>
        /// Replaces any existing progress with one GoalProgress per level goal, in the level's
        /// order.
        /// </summary>
        public void ReInitGoal(LevelData levelData)
        {
            ClearGoal();
            
            List<Goal> goals = levelData.GetGoals();

            for (int i = 0, j = goals.Count; i < j; i ++)
            {
                goalProgresses.Add(new GoalProgress(goals[i]));
            }
        }

        public bool ContainGoal(TileData tileData)
        {
            for (int i = 0, count = goalProgresses.Count; i < count; i++)
            {
                var goal = goalProgresses[i].goal;
                if (goal.dataTarget.Equals(tileData))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Returns the first goal whose target Equals the tile data, or null when none matches.
        /// </summary>
        public Goal GetGoal(TileData tileData)
        {
            for (int i = 0, count = goalProgresses.Count; i < count; i++)
            {
                var goal = goalProgresses[i].goal;
                if (goal.dataTarget.Equals(tileData))
                {
                    return goal;
                }
            }

            return null;
        }

        /// <summary>
        /// Sums Target minus progress over all goals and truncates: targets 10 and 5 with progress
        /// 4 and 5 leave 6.
        /// </summary>
        public int GetGoalLeftCount()
        {
            float leftCount = 0;
            for (int i = 0, count = goalProgresses.Count; i < count; i++)
            {
                leftCount += goalProgresses[i].Target - goalProgresses[i].progress;
            }

            return (int)leftCount;
        }

        /// <summary>
        /// Returns the remaining amount as a whole percentage of the total target, so 6 left of 15
        /// gives (int)(600 / 15) = 40.
        /// </summary>
        public int GetGoalLeftPercentage()
        {
            float leftCount = 0;
            float max = 0;

            for (int i = 0, count = goalProgresses.Count; i < count; i++)
            {
                leftCount += goalProgresses[i].Target - goalProgresses[i].progress;
                max += goalProgresses[i].Target;
            }

            return (int)((leftCount * 100f) / max);
        }

        /// <summary>
        /// Returns a new list, empty when goalProgresses is null, so callers can change it without
        /// touching goalProgresses.
        /// </summary>
        public List<GoalProgress> GetAllUncompletedGoals()
        {
            List<GoalProgress> result = new List<GoalProgress>();

            if (goalProgresses != null)
            {
                result = goalProgresses.FindAll((x) =>
                {
                    return !x.IsCompleted;
                });
            }

            return result;
        }

        /// <summary>
        /// Adds coins only after a win and only for bombs from BONUS_RULE or PLAYER_KEEP. The
        /// amount is the configured coins per bomb for the explosive type, truncated to int, and
        /// coinValue is 0 whenever this returns false.
        /// </summary>
        public bool TryToAddBonusBombGold(AnalyticsConst.BombSource bombSource, out int coinValue, ExplosiveType expType)
        {
            coinValue = 0;

            if(Win)
            {
                if (bombSource == AnalyticsConst.BombSource.BONUS_RULE || bombSource == AnalyticsConst.BombSource.PLAYER_KEEP)
                {
                    coinValue = (int)gameConfigGetter.GameConfig_Gameplay_GetSugarRushCoinPerBomb(expType).Value;
                    collectedCoin.Value += coinValue;
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Raises collectedCoinText only while Win is set and the game state is not yet ON_WIN.
        /// </summary>
        public void TryToAddBonusBombGoldText(int value, GameState currentGameState)
        {
            if (Win && currentGameState!= GameState.ON_WIN)
            {
                collectedCoinText.Value += value;
            }
        }

        public bool GoalContainData(AbstractAssetData aad)
        {
            for (int i = 0, count = goalProgresses.Count; i < count; i++)
            {
                if (goalProgresses[i].goal.dataTarget.Equals(aad))
                {
                    return true;
                }
            }

            return false;
        }
    }
}
