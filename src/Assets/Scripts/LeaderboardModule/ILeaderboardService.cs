/*
 * Game service access through leaderboard and achievement ids. Sign-in, score reports, achievement
 * progress and unlocks report success as a bool callback. Loads return Unity's IScore,
 * IAchievement and IAchievementDescription arrays through callbacks. The Show calls open the
 * service's own UI.
 */
using UnityEngine.SocialPlatforms;

namespace Fentaza.Leaderboard
{
    public interface ILeaderboardService
    {
        //=========================================================================
        // user control	
        //=========================================================================
        void SignIn(System.Action<bool> callback);
        /// <summary>
        /// Takes no callback, so callers get no report of when sign-out finishes.
        /// </summary>
        void SignOut();

        //=========================================================================
        // leaderboard
        //=========================================================================
        void ReportScore(string boardId /* score leaderboard id */, long score, System.Action<bool> callback);
        /// <summary>
        /// Hands the scores of one leaderboard to the callback as an IScore array.
        /// </summary>
        void LoadScores(string boardId /* score leaderboard id */, System.Action<IScore[]> callback);
        void ShowLeaderboardUI();

        //=========================================================================
        // achievements
        //=========================================================================
        void IncrementalAchievement(string achievementId, int steps, System.Action<bool> callback);
        /// <summary>
        /// Progress is given as a double here, while IncrementalAchievement takes a whole step
        /// count.
        /// </summary>
        void ReportProgress(string achievementId, double progress, System.Action<bool> callback);
        /// <summary>
        /// Unlocks by id alone, with no step count or progress value.
        /// </summary>
        void UnlockAchievement(string achievementId, System.Action<bool> callback);
        void LoadAchievements(System.Action<IAchievement[]> callback);
        void LoadAchievementDescriptions(System.Action<IAchievementDescription[]> callback);
        void ShowAchievementsUI();
    }
}
