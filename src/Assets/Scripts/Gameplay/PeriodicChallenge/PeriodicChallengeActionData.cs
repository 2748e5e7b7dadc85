// Announcement action of a periodic challenge: its levels and rewards, banner images and active period (local time).
using System;

namespace Fentaza.Dreamscapes
{
    [Serializable]
    public class PeriodicChallengeActionData : ActionData
    {
        public PeriodicChallengeData periodicChallengeData = new PeriodicChallengeData();
        public string startImageURL;
        public string endImageURL;
        public string expiryImageURL;
        public DateTime startDate;
        public DateTime expiryDate;

        public DateTime ExpiryDate
        {
            get { return expiryDate; }
        }

        public bool IsDateValid()
        {
            DateTime now = DateTime.Now;
            return now >= startDate && now < expiryDate;
        }

        public TimeSpan GetRemaningTime()
        {
            return expiryDate.Subtract(DateTime.Now);
        }
    }
}
