/*
 * Writes analytics counters and strings on the injected PlayerAnalyticsData. Set methods overwrite
 * a value, and Add methods increase it by the given amount, so a negative amount lowers it.
 * Zenject must fill the data field before any call. The win streak id is either carried over from
 * a previous id or, when none exists yet, built from the current UTC time.
 */
namespace Fentaza.Dreamscapes
{
    using CodeStage.AntiCheat.ObscuredTypes;
    using System;
    using Zenject;

    public class PlayerAnalyticsDataMutator
    {
        [Inject]
        PlayerAnalyticsData playerAnalyticsData;

        /// <summary>
        /// Produces a 14-digit text of year, month, day, hour, minute and second, so a new streak
        /// id is a timestamp string rather than a number.
        /// </summary>
        const string LAST_WIN_STREAK_ID_FORMAT = "yyyyMMddhhmmss";

        public void SetSessionCount(int val)
        {
            playerAnalyticsData.sessionCount.Value = val;
        }

        public void AddSessionCount(int val)
        {
            playerAnalyticsData.sessionCount.Value += val;
        }

        public void SetLastLevelPlayedName(string val)
        {
            playerAnalyticsData.lastLevelPlayedName.Value = val;
        }

        public void SetQuestFinishCount(int val)
        {
            playerAnalyticsData.questFinishCount.Value = val;
        }

        public void AddQuestFinishCount(int val)
        {
            playerAnalyticsData.questFinishCount.Value += val;
        }

        public void SetPlayId(int val)
        {
            playerAnalyticsData.playId.Value = val;
        }

        public void AddPlayId(int val)
        {
            playerAnalyticsData.playId.Value += val;
        }

        public void SetIAPCount(int val)
        {
            playerAnalyticsData.iapCount.Value = val;
        }

        public void AddIAPCount(int val)
        {
            playerAnalyticsData.iapCount.Value += val;
        }

        public void SetFirstPlayDate(string val)
        {
            playerAnalyticsData.firstPlayDate.Value = val;
        }


        /// <summary>
        /// Example: 2018 Dec, 27 at 11:54:53 AM = 20181227115453
        /// </summary>
        /// <param name="val"></param>
        public void SetLastWinStreakId(string val)
        {
            playerAnalyticsData.lastWinStreakId.Value = val;
        }

        /// <summary>
        /// Keeps an existing streak id. Null or empty input starts a fresh id from UtcNow, so this
        /// method never stores an empty id.
        /// </summary>
        public void SetLastWinStreakIdFromPreviousWinStreakId(string prevWinStreakId)
        {
            //if previous win streak id is still empty, input the current time
            if (string.IsNullOrEmpty(prevWinStreakId))
            {
                SetLastWinStreakId(DateTime.UtcNow.ToString(LAST_WIN_STREAK_ID_FORMAT));
            }
            else
            {
                SetLastWinStreakId(prevWinStreakId);
            }
        }
    }
}
