/*
 * Serializable shapes of the server's daily reward reply. Each day has a claim date, a claimed
 * flag and its rewards, and claimTarget holds the index of the day that can be claimed now.
 */
using System;
using System.Collections.Generic;
using Fentaza.Dreamscapes;
using UnityEngine;

[Serializable]
public class DailyRewardDayResultData 
{
    public string claimDate;
    public bool isClaimed;
    public List<global::Fentaza.Dreamscapes.GenericReward> rewards;

    public DateTime ClaimDate
    {
        get
        {
            DateTime dt = DateTime.Now;
            // If claimDate is null or unparsable, TryParse writes DateTime.MinValue into dt, so
            // MinValue is returned rather than the initial Now. Parsing follows the current
            // culture.
            DateTime.TryParse(claimDate, out dt);
            return dt;
        }
    }
}

[Serializable]
public class DailyRewardResultData
{
    public int claimTarget = -1; // -1 not claimable, index target claimable
    public string created;
    public List<DailyRewardDayResultData> dayRewardList;

    public DailyRewardDayResultData GetCurrentDayReward
    {
        get
        {
            // Returns null for claimTarget -1 or for an index past the end. For example,
            // claimTarget 3 with three days yields null.
            if(dayRewardList != null && claimTarget >= 0 && claimTarget < dayRewardList.Count)
            {
                return dayRewardList[claimTarget];
            }
            return null;
        }
    }

    public DateTime Created
    {
        get 
        {
            DateTime dt = DateTime.Now;
            // Same parsing rule as ClaimDate: unparsable text yields DateTime.MinValue.
            DateTime.TryParse(created, out dt);
            return dt;
        }
    }
}
