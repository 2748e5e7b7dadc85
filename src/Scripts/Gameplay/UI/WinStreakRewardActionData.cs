using System;
using System.Collections.Generic;

namespace Fentaza.Dreamscapes
{
    /// <summary>Announcement action of the win-streak ("bloom the flower") event: rewards per streak length and the active period (local time).</summary>
    [Serializable]
    public class WinStreakRewardActionData : ActionData
    {
        public List<WinStreakRewardData> winStreakData = new List<WinStreakRewardData>();
        public DateTime startDate;
        public DateTime expiryDate;

        public bool IsDateValid()
        {
            DateTime now = DateTime.Now;
            return now >= startDate && now < expiryDate;
        }
    }
}
