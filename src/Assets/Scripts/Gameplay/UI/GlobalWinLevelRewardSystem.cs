// The win-level (gown) live event: resets the count for a new event and answers its state, progress and checkpoints.
using Zenject;

namespace Fentaza.Dreamscapes
{
    public class GlobalWinLevelRewardSystem
    {
        [Inject] private BookKeepingLoadData bookKeepingLoadData;
        [Inject] private BookKeepingUIWinLevelData bookKeepingUIWinLevelData;
        [Inject] private BookKeepingPlayerData bookKeepingPlayerData;
        [Inject] private PlayerStateData playerStateData;
        [Inject] private PlayerStateDataMutator playerStateDataMutator;

        public bool IsEventActive
        {
            get { return bookKeepingLoadData.IsWinLevelRewardExists && bookKeepingLoadData.gownEventData.IsDateValid(); }
        }

        private int WinCount
        {
            get { return (int)playerStateData.playerGownWinLevelCount.Value; }
        }

        // Called when the announcements (which carry the event) have been loaded.
        public void RefreshWinLevelReward()
        {
            if (!bookKeepingLoadData.IsWinLevelRewardExists)
                return;

            string eventId = bookKeepingLoadData.currentGownEventId ?? string.Empty;
            if (!eventId.Equals((string)playerStateData.playerGownWinLevelLastEventId.Value))
            {
                playerStateDataMutator.SetPlayerGownWinLevelLastEventId(eventId);
                playerStateDataMutator.ResetPlayerGownWinLevelCount();
                bookKeepingUIWinLevelData.isNewGownEvent = true;
            }
            else if (!bookKeepingPlayerData.ShouldShowWinLevelGown)
                bookKeepingUIWinLevelData.isNewGownEvent = true;   // not seen yet: its START waits for the live features' level
            bookKeepingUIWinLevelData.playerWinLevelProgress.Value = WinCount;
        }

        public WinLevelRewardActionData GetCurrentWinLeveRewardActionData()
        {
            return bookKeepingLoadData.gownEventData;
        }

        public bool IsWinLevelCountCompleted()
        {
            var data = bookKeepingLoadData.gownEventData;
            return data != null && data.TopWinLevel > 0 && WinCount >= data.TopWinLevel;
        }

        // How many reward checkpoints a win count has reached.
        public int GetCheckpointWonCount(int winCount)
        {
            var data = bookKeepingLoadData.gownEventData;
            if (data == null)
                return 0;
            return data.winCountRewardData.FindAll(x => x.winLevelCount <= winCount).Count;
        }

        // The checkpoint reached exactly at this win count, or -1.
        public int GetCheckpointIndexBasedOnWinCount(float winCount)
        {
            var data = bookKeepingLoadData.gownEventData;
            if (data == null)
                return -1;
            return data.winCountRewardData.FindIndex(x => x.winLevelCount == (int)winCount);
        }
    }
}
