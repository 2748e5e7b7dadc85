// What the reward window shows next: its title, the rewards, whether its blocker is up, and the daily reward being claimed.
using System.Collections.Generic;
using UniRx;

namespace Fentaza.Dreamscapes
{
    public class BookKeepingRewardData
    {
        public ReactiveProperty<string> rewardTitle = new ReactiveProperty<string>(string.Empty);
        public ReactiveCollection<IRewardViewData> rewardViewData = new ReactiveCollection<IRewardViewData>();
        public ReactiveProperty<bool> rewardBlockerEnabled = new ReactiveProperty<bool>(false);
        public string dailyRewardId;

        public void SetRewardTitle(string title)
        {
            rewardTitle.Value = title;
        }

        public void SetRewardViewData(List<IRewardViewData> rewards)
        {
            // Cleared first so the collection ends up holding exactly the new list; a null list
            // leaves it empty, and subscribers see a reset followed by one add per reward.
            rewardViewData.Clear();
            if (rewards == null) return;
            for (int i = 0; i < rewards.Count; i++)
            {
                rewardViewData.Add(rewards[i]);
            }
        }

        public void SetDayCompleteRewardViewData(List<IRewardViewData> rewards)
        {
            // The title is set before the rewards, so a view that reacts to the new rewards
            // already sees the day-complete title key.
            SetRewardTitle("UI-new/window/title/day_complete");
            SetRewardViewData(rewards);
        }
    }
}
