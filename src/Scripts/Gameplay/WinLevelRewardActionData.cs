using System;
using System.Collections.Generic;
using Fentaza.Dreamscapes;

/// <summary>Announcement action of the win-level (gown) event: reward checkpoints by number of levels won and the active period.</summary>
[Serializable]
public class WinLevelRewardActionData : ActionData
{
    public List<WinLevelRewardData> winCountRewardData = new List<WinLevelRewardData>();
    public DateTime startDate;
    public DateTime expiryDate;

    /// <summary>Wins needed for the last checkpoint.</summary>
    public int TopWinLevel
    {
        get
        {
            int top = 0;
            for (int i = 0; i < winCountRewardData.Count; i++)
            {
                top = Math.Max(top, winCountRewardData[i].winLevelCount);
            }
            return top;
        }
    }

    public bool IsDateValid()
    {
        DateTime now = DateTime.Now;
        return now >= startDate && now < expiryDate;
    }
}
