/*
 * Adds checkpoint progress view data to loadout data. The constructor starts with an empty
 * checkpoint object, the chainable call replaces it with reward levels, and SetProgress writes
 * into whichever checkpoint object is current.
 */
using System.Collections.Generic;

namespace Fentaza.Dreamscapes
{
    public class LoadoutEventData : LoadoutData
    {
        public ProgressCheckPointViewData progressCheckPointData;

        public LoadoutEventData(LevelGoalModel levelGoalModel, bool retry)
            : base(levelGoalModel, retry)
        {
            progressCheckPointData = new ProgressCheckPointViewData();
        }

        /// <summary>
        /// Returns this same instance so it can be chained after the constructor.
        /// </summary>
        public LoadoutEventData WithRewardedLevelList(int currentProgress, List<LevelRewardData> levels, List<string> claimedReward)
        {
            progressCheckPointData = new ProgressCheckPointViewData(currentProgress, levels, claimedReward);
            return this;
        }

        /// <summary>
        /// Calling WithRewardedLevelList afterwards replaces the checkpoint object, which discards
        /// this value.
        /// </summary>
        public void SetProgress(int progress)
        {
            progressCheckPointData.levelProgress = progress;
        }
    }
}
