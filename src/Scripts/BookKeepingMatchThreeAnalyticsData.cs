/*
 * Collects the analytics figures of one match-three play: moves used, times, boosters, bombs,
 * coins, end result and advice offers. Reset clears the counters between plays and also creates
 * the bomb dictionaries, so it must run before either Match3_AddBomb method. Booster types are
 * mapped to analytics ids here, and play durations are derived from the stored times.
 */
using System.Collections.Generic;
using UnityEngine;
using Zenject;

namespace Fentaza.Dreamscapes
{
	public class BookKeepingMatchThreeAnalyticsData
	{
	    [Inject] PlayerAnalyticsData playerAnalyticsData;


		public string currentLevelName;
        public int numberOfLimitUsed;
        public MatchThreeSignal.EndPlaySignal.EndPlaySource endResult;
		public AnalyticsConst.EndResult analyticsEndResult;

		public float startPlayTime;
		public float endPlayTime;
		
		public int limitLeftWhenPlayerQuit;
        public AnalyticsConst.PlayMode playMode;
        public int coinGetCount;
        public int buyExtraMoveCount;
        
        public int sugarRushDuration;
        public int reshuffleCount;
        
        public int activeMusicianWizardBoosterCount;
        public int activeClownBoosterCount;
        public int activeDoubleArcherBoosterCount;
        
        public int currentLevelMove;
        public int goalLeftPercentage;
        public int goalRemaining;
        
        public float playOnTime;

        /// <summary>
        /// The difference of the stored times, truncated; a start of 12.4 and an end of 47.9 give
        /// 35.
        /// </summary>
        public int playDuration { get { return (int)(endPlayTime - startPlayTime); } }
        /// <summary>
        /// Measured from the start of play to playOnTime and truncated the same way; Reset does not
        /// clear playOnTime.
        /// </summary>
        public int noPlayOnDuration { get { return (int)(playOnTime - startPlayTime); } }

		public AnalyticsConst.AdviceOfferType adviceOfferType;
		public AnalyticsConst.BoosterValueType adviceBoosterId;

        public string currentMilestone;

        
        public Dictionary<AnalyticsConst.BombType, int> bombAvailableCounts;
        public Dictionary<AnalyticsConst.BombType, int> bombUsedCounts;

        public int specialPieceExplodedCount;

        public string lastWinStreakId;

        public bool isSugarRushSkipped;

		public BookKeepingMatchThreeAnalyticsData()
		{
			
		}

		/// <summary>
		/// Clears only the counters; level name, end results, play mode, advice fields, goal
		/// figures, playOnTime and currentMilestone keep their previous values. lastWinStreakId is
		/// copied from injected player data, so Reset needs injection to have happened.
		/// </summary>
		public void Reset()
		{
			numberOfLimitUsed = 0;
			
			startPlayTime = 0f;
			endPlayTime = 0f;
			limitLeftWhenPlayerQuit = 0;
			
			coinGetCount = 0;
			buyExtraMoveCount = 0;
			sugarRushDuration = 0;
			reshuffleCount = 0;
			activeMusicianWizardBoosterCount = 0;
			activeClownBoosterCount = 0;
			activeDoubleArcherBoosterCount = 0;
			
			currentLevelMove = 0;
            specialPieceExplodedCount = 0;

			isSugarRushSkipped = false;
		    lastWinStreakId = playerAnalyticsData.lastWinStreakId.Value;

			// The dictionaries are created once and then emptied, so the same instances are reused
			// across plays.
			if (bombAvailableCounts == null)
			{
				bombAvailableCounts = new Dictionary<AnalyticsConst.BombType, int>();
			}

			if (bombUsedCounts == null)
			{
				bombUsedCounts = new Dictionary<AnalyticsConst.BombType, int>();
			}

            bombAvailableCounts.Clear();
            bombUsedCounts.Clear();
		}

		/// <summary>
		/// Any other rule leaves playMode at its previous value.
		/// </summary>
		public void SetPlayMode(GameRule gameRule)
        {
			if(gameRule is TimeAttackRule)
			{
				playMode = AnalyticsConst.PlayMode.LIMITED_TIME;
			}
			else if(gameRule is MoveLimitRule)
			{
				playMode = AnalyticsConst.PlayMode.LIMITED_MOVE;
			}
        }
        
		/// <summary>
		/// A non-null list only sets to 1 the counts of boosters it names and never zeroes the
		/// others, so Reset must clear earlier counts. A null list zeroes all three counts.
		/// </summary>
		public void SetInitBoosterCount(List<BoosterData> boosterData)
		{
            if (boosterData != null)
            {
                for (int i = 0, count = boosterData.Count;
                    i < count;
                    i++)
                {
                    Match3_ActivateInitBooster(boosterData[i].boosterType);
                }
            }
            else
            {
                activeMusicianWizardBoosterCount = 0;
                activeClownBoosterCount = 0;
                activeDoubleArcherBoosterCount = 0;
            }
		}

		/// <summary>
		/// Sets rather than adds, so a booster listed twice still counts 1; other booster types are
		/// ignored.
		/// </summary>
		public void Match3_ActivateInitBooster(BoosterType boosterType)
		{
			switch (boosterType)
			{
				case BoosterType.STRIPE_AREA:
					activeMusicianWizardBoosterCount = 1;
					break;

				case BoosterType.RAINBOW:
					activeClownBoosterCount = 1;
					break;

				case BoosterType.DOUBLE_FLYING:
					activeDoubleArcherBoosterCount = 1;
					break;
			}
		}

		public void Advice_SetAdviceOfferType(AnalyticsConst.AdviceOfferType offerType)
		{
			adviceOfferType = offerType;
		}

		/// <summary>
		/// Booster types without a case leave adviceBoosterId unchanged.
		/// </summary>
		public void Advice_SetAdviceBoosterId(BoosterType boosterType)
		{
			switch (boosterType)
			{
				case BoosterType.STRIPE_AREA:
					adviceBoosterId = AnalyticsConst.BoosterValueType.MUSICIAN_WIZARD;
					break;

				case BoosterType.RAINBOW:
					adviceBoosterId = AnalyticsConst.BoosterValueType.CLOWN;
					break;

				case BoosterType.DOUBLE_FLYING:
					adviceBoosterId = AnalyticsConst.BoosterValueType.DOUBLE_ARCHER;
					break;
				
				case BoosterType.SHOVEL:
					adviceBoosterId = AnalyticsConst.BoosterValueType.SHOVEL;
					break;
				
				case BoosterType.SHOVEL_STRIPE:
					adviceBoosterId = AnalyticsConst.BoosterValueType.SHOVEL_STRIPE;
					break;
				
				case BoosterType.SHOVEL_AREA:
					adviceBoosterId = AnalyticsConst.BoosterValueType.SHOVEL_AREA;
					break;
			}
		}

		/// <summary>
		/// A missing key starts at 0, so adding 2 and then 1 for one bomb type gives 3.
		/// </summary>
		public void Match3_AddBombAvailable(AnalyticsConst.BombType bombType, int count = 1)
		{
            if(!bombAvailableCounts.ContainsKey(bombType))
			{
                bombAvailableCounts.Add(bombType, 0);
			}

            bombAvailableCounts[bombType] += count;
		}

		public void Match3_AddBombUsed(AnalyticsConst.BombType bombType, int count = 1)
		{
            if(!bombUsedCounts.ContainsKey(bombType))
			{
                bombUsedCounts.Add(bombType, 0);
			}

            bombUsedCounts[bombType] += count;
		}

        /// <summary>
        /// Counts every asset except explosives and matchable tiles, so non-matchable tiles and
        /// other data types add count.
        /// </summary>
        public void Match3_AddSpecialPieceExploded(AbstractAssetData data, int count = 1)
        {
            if (data is ExplosiveData)
            {
                return;
            }

            if (data is TileData)
            {
                TileData tileData = (TileData)data;

                if (tileData.matchable)
                {
                    return;
                }
            }

            specialPieceExplodedCount += count;
        }
	}
}
