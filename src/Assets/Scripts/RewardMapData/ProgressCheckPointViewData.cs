/*
 * Builds view data for a progress bar with checkpoints. It holds the current and maximum progress,
 * plus one checkpoint for each level that has rewards. A checkpoint is marked claimed when its
 * level ID is in the claimed list.
 */
using System.Collections.Generic;
using System.Linq;
using Fentaza.Dreamscapes;

public class ProgressCheckPointViewData : ProgressViewData, IProgressCheckPointData
{
    public List<CheckPointViewData> checkpoints;

    public ProgressCheckPointViewData()
    {
        checkpoints = new List<CheckPointViewData>();
    }

    public ProgressCheckPointViewData(int levelProgress, int maxProgress) : base(levelProgress, maxProgress)
    {
        checkpoints = new List<CheckPointViewData>();
    }

    /// <summary>
    /// Example: five levels where only indices 1 and 4 have rewards give checkpoints at positions 2
    /// and 5, and maxProgress is 5.
    /// </summary>
    public ProgressCheckPointViewData(int currentProgress, List<LevelRewardData> levels, List<string> claimedReward) : base(currentProgress, levels.Count)
    {
        int maxProgress = levels.Count;
        this.levelProgress = currentProgress;
        this.maxProgress = maxProgress;
        this.checkpoints = new List<CheckPointViewData>();

        for (int i = 0; i < maxProgress; i++)
        {
            if (levels[i].HasReward)
            {
                bool isClaimed = claimedReward.Contains(levels[i].levelID);

                // Positions are one-based, so level index i becomes checkpoint i + 1.
                this.checkpoints.Add(new CheckPointViewData(i + 1, isClaimed, levels[i].rewards.Cast<IRewardData>().ToList()));
            }
        }
    }

    public int CurrentProgress { get { return levelProgress; } }
    public int MaxProgress { get { return maxProgress; } }
    public List<CheckPointViewData> CheckPoints { get { return checkpoints; } }
}
