using System.Collections.Generic;
using Fentaza.Dreamscapes;

/// <summary>A checkpoint of the win-level (gown) event: the rewards given once winLevelCount levels have been won.</summary>
[System.Serializable]
public class WinLevelRewardData
{
    public int winLevelCount;
    public List<GenericReward> rewards = new List<GenericReward>();
}
