/*
 * Holds analytics state for scene changes, level and config update checks, boosters and scene load
 * timing, and derives a few analytics values from injected player data. Zenject fills the injected
 * fields only after construction, so the constructor sets plain defaults and touches none of them.
 * GetDayCount may write the first play date back through the mutator. The live-ops name is built
 * from whichever match-three events BookKeepingLoadData currently holds.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using System;
using System.Collections.Generic;
using UnityEngine;
using Zenject;

namespace Fentaza.Dreamscapes
{
	public class BookKeepingAnalyticsData
	{
	    [Inject] private PlayerAnalyticsData playerAnalyticsData;
	    [Inject] private PlayerAnalyticsDataMutator playerAnalyticsDataMutator;
	    [Inject] private BookKeepingLoadData bookKeepingLoadData;
		
	    /// <summary>
	    /// Joins the ids of the active match-three live-ops events into one string in
	    /// GetCurrentMatchThreeLiveOpsName.
	    /// </summary>
	    private const string MATCH_THREE_WIN_STREAK_LIVE_OPS_SEPARATOR = "#";

	    public string sceneOriginName = string.Empty;
	    public string sceneTargetName = string.Empty;
	    public AnalyticsConst.LevelUpdateCheck levelUpdateCheck;
	    public AnalyticsConst.LevelUpdateResult levelUpdateResult;
	    public AnalyticsConst.BoosterValueType boosterID;
	    public AnalyticsConst.BoosterFrom boosterFrom;
	    public int boosterAmount;
	    public AnalyticsConst.LevelUpdateCondition levelUpdateCondition;
	    
	    public AnalyticsConst.PeriodicLevelCheckSource periodicLevelCheckSource;
	    public AnalyticsConst.PeriodicLevelCheckResult periodicLevelCheckResult;
	    public AnalyticsConst.PeriodicLevelUpdateCondition periodicLevelUpdateCondition;
	    
	    public AnalyticsConst.ConfigCheckResult configCheckResult;
	    
	    public ConfigVersionContainer version;
	    public bool isLoadingScene;
	    public DateTime sceneStartTimeLoad;
	    public float sceneLoadTime;
	    
	    public BookKeepingAnalyticsData()
	    {
	        Init();
	    }
	    
	    /// <summary>
	    /// Runs from the constructor, before injection, so it may only set plain values and must
	    /// not use the injected dependencies.
	    /// </summary>
	    private void Init()
	    {
	        version = new ConfigVersionContainer();
	        levelUpdateCheck = AnalyticsConst.LevelUpdateCheck.NO_UPDATE;
	        levelUpdateResult = AnalyticsConst.LevelUpdateResult.NO_UPDATE;
	        levelUpdateCondition = AnalyticsConst.LevelUpdateCondition.SUCCESS;
	        
	        periodicLevelCheckSource = AnalyticsConst.PeriodicLevelCheckSource.LOADING;
	        periodicLevelCheckResult = AnalyticsConst.PeriodicLevelCheckResult.NO_UPDATE;
	        periodicLevelUpdateCondition = AnalyticsConst.PeriodicLevelUpdateCondition.SUCCESS;
	        
	        configCheckResult = AnalyticsConst.ConfigCheckResult.NO_UPDATE;
	    }
	    
		/// <summary>
		/// Returns whole days since the stored first play date, truncated toward zero, so 2.7
		/// elapsed days gives 2. With no stored date it records now and returns 0, and later calls
		/// count from that moment.
		/// </summary>
		public int GetDayCount(DateTime now)
		{
		    int dayCount = 0;
		    ObscuredString val = playerAnalyticsData.firstPlayDate.Value;

			if(String.IsNullOrEmpty(val))
			{
				dayCount = 0;
				// Written with now.ToString() and read back with DateTime.Parse, so the text only
				// round-trips under the same culture settings.
				playerAnalyticsDataMutator.SetFirstPlayDate(now.ToString());
			}
			else
			{
				dayCount = (int)now.Subtract(DateTime.Parse(val)).TotalDays;
			}

		    return dayCount;
		}
		
		/// <summary>
		/// error takes precedence over value. A false value with no error also sets the result to
		/// FAIL, while true leaves levelUpdateResult unchanged until SetLevelUpdateResult reports
		/// the outcome.
		/// </summary>
		public void SetLevelUpdateAvailable(bool value, bool error = false)
		{
		    if (error)
		    {
		        levelUpdateCheck = AnalyticsConst.LevelUpdateCheck.ERROR;
		    }
		    else
		    {
		        if (value)
		        {
		            levelUpdateCheck = AnalyticsConst.LevelUpdateCheck.UPDATE_AVAILABLE;
		        }
		        else
		        {
		            levelUpdateCheck = AnalyticsConst.LevelUpdateCheck.NO_UPDATE;
		            levelUpdateResult = AnalyticsConst.LevelUpdateResult.FAIL;
		        }
		    }
		}

		public void SetLevelUpdateResult(bool value)
		{
			if(value)
			{
				levelUpdateResult = AnalyticsConst.LevelUpdateResult.SUCCESS;
			}
			else
			{
				levelUpdateResult = AnalyticsConst.LevelUpdateResult.FAIL;
			}
		}
		
        /// <summary>
        /// With both events present the result is the win streak id, then "#", then the gown event
        /// id. With one event it is just that id, and with neither it is an empty string.
        /// </summary>
        public string GetCurrentMatchThreeLiveOpsName()
        {
            string liveOpsName = string.Empty;

			List<string> tempNameList = new List<string>();

			if(bookKeepingLoadData.IsWinStreakExists)
			{
			    tempNameList.Add(bookKeepingLoadData.currentBloomTheFlowerWinStreakId);
			}

			if(bookKeepingLoadData.IsWinLevelRewardExists)
			{
			    tempNameList.Add(bookKeepingLoadData.currentGownEventId);
			}
			
            liveOpsName = String.Join(MATCH_THREE_WIN_STREAK_LIVE_OPS_SEPARATOR, tempNameList.ToArray());
			
            return liveOpsName;
        }

        /// <summary>
        /// Only a WIN end result yields the player's last win streak id; every other result gives
        /// an empty string.
        /// </summary>
        public string GetWinStreakKey(AnalyticsConst.EndResult endResult)
        {
            string key =  string.Empty;
            
            switch (endResult)
            {
                case AnalyticsConst.EndResult.WIN:
                    return playerAnalyticsData.lastWinStreakId.Value;
            }
            
            return key;
        }
		
	}
}
