/*
 * Serializable data for a periodic challenge: its config plus an ordered list of per-level reward
 * entries. Each entry names a level, its rewards and a checkpoint level, and the length of the
 * list is the challenge's level count.
 */
using System.Collections.Generic;
using Fentaza.Dreamscapes;

[System.Serializable]
public class LevelRewardData
{
    public string levelID;
    public GenericReward[] rewards;
    public int checkpointLevel = 1;

    public LevelRewardData() { }

    public LevelRewardData(string levelRewardId, GenericReward[] rewards)
    {
        this.levelID = levelRewardId;
        this.rewards = rewards;
    }

    /// <summary>
    /// A null or empty reward array counts as having no reward.
    /// </summary>
    public bool HasReward { get { return rewards != null && rewards.Length > 0; } }
}

namespace Fentaza.Dreamscapes
{
    [System.Serializable]
    public class PeriodicChallengeData
    {
        public PeriodicChallengeConfigData configData;
        public List<LevelRewardData> levelRewardData;

        public PeriodicChallengeData()
        {
            configData = new PeriodicChallengeConfigData();
            levelRewardData = new List<LevelRewardData>();
        }

        public int MaxLevel { get { return levelRewardData.Count; } }
        public bool HasReward { get { return levelRewardData != null && levelRewardData.Count > 0; } }
    }
}
