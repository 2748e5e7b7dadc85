// The win-streak (bloom the flower) live event: resets the streak for a new event and tells when a streak earns a reward.
using Zenject;

namespace Fentaza.Dreamscapes
{
    public class GlobalWinStreakRewardSystem
    {
        [Inject] private BookKeepingLoadData bookKeepingLoadData;
        [Inject] private PlayerStateData playerStateData;
        [Inject] private PlayerStateDataMutator playerStateDataMutator;

        // Called when the announcements (which carry the event) have been loaded.
        public void RefreshWinStreak()
        {
            if (!bookKeepingLoadData.IsWinStreakExists)
                return;

            string eventId = bookKeepingLoadData.currentBloomTheFlowerWinStreakId ?? string.Empty;
            if (!eventId.Equals((string)playerStateData.playerWinStreakLastEventId.Value))
            {
                playerStateDataMutator.SetWinStreakLastEventId(eventId);
                playerStateDataMutator.SetWinStreakCount(0);
                playerStateDataMutator.ResetWinStreakResetableCount();
            }
        }

        public WinStreakRewardActionData GetCurrentWinStreakRewardActionData()
        {
            return bookKeepingLoadData.bloomTheFlowerWinStreakData;
        }

        public bool IsWinStreakRewardForCurrentWinStreak()
        {
            var data = bookKeepingLoadData.bloomTheFlowerWinStreakData;
            if (data == null || !data.IsDateValid())
                return false;
            int streak = (int)playerStateData.playerWinStreakResetableCount.Value;
            return data.winStreakData.Exists(x => x.winStreakCount == streak);
        }
    }
}
