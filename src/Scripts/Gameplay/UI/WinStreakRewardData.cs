using System.Collections.Generic;
using Fentaza.Dreamscapes;

/// <summary>What the player gets at the start of a level after winning winStreakCount levels in a row.</summary>
[System.Serializable]
public class WinStreakRewardData
{
    [System.Serializable]
    public class WinStreakReward
    {
        public WinStreakRewardType rewardType;
        public int amount;
    }

    public int winStreakCount;
    public List<WinStreakReward> rewards = new List<WinStreakReward>();
}
