// The daily reward window (state DailyReward, queued at home when a claimed reward is unseen): the week's days with
// their rewards, the one just claimed marked; Collect shows the claimed rewards in the reward window (MainMenu_Reward).
using System.Collections.Generic;
using System.Linq;
using Fentaza.Dreamscapes;
using Fentaza.Dreamscapes.UI;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

public class DailyRewardWindowViewController : MonoBehaviour
{
    [Inject] private UIEvent uiEvent = null;
    [Inject] private BookKeepingDailyRewardData bookKeepingDailyRewardData = null;
    [Inject] private BookKeepingRewardData bookKeepingRewardData = null;
    [Inject] private RewardSpriteData rewardSpriteData = null;

    public Text[] textDays;
    public Button buttonCollect;

    /// <summary>
    /// The result drawn last. Update redraws only when the bookkeeping holds a different result
    /// object, so each claimed reward is laid out once rather than every frame.
    /// </summary>
    private DailyRewardResultData shown;

    /// <summary>
    /// The listener is added on enable and removed on disable, so reopening the window does not
    /// stack Collect handlers.
    /// </summary>
    private void OnEnable()
    {
        buttonCollect.onClick.AddListener(HandleCollectClicked);
    }

    private void OnDisable()
    {
        buttonCollect.onClick.RemoveListener(HandleCollectClicked);
    }

    private void Update()
    {
        var data = bookKeepingDailyRewardData.unseenDailyRewardResultData;
        if (data == null || data == shown) return;
        shown = data;
        for (int i = 0; i < textDays.Length; i++)
        {
            // Labels beyond the reward list are blanked. With claimTarget 2 and one reward of 100
            // coins, label index 2 reads "Day 3: Coin x100 - today". The today marker takes
            // precedence over claimed.
            var day = i < data.dayRewardList.Count ? data.dayRewardList[i] : null;
            textDays[i].text = day == null ? string.Empty : string.Format("Day {0}: {1}{2}", i + 1,
                string.Join(", ", day.rewards.Select(r => r.RewardType + " x" + r.Amount)),
                i == data.claimTarget ? " - today" : day.isClaimed ? " - claimed" : string.Empty);
        }
    }

    private void HandleCollectClicked()
    {
        // The current day's reward is read before the next line drops the unseen result, because
        // that result is the only reference to it.
        var today = bookKeepingDailyRewardData.unseenDailyRewardResultData?.GetCurrentDayReward;
        bookKeepingDailyRewardData.unseenDailyRewardResultData = null;
        // The window pops itself first. When there is no current-day reward, it simply closes.
        uiEvent.TriggerChangeActiveState(EnumButtonBehavior.PopState, EnumState.None);
        if (today == null) return;
        bookKeepingRewardData.SetRewardTitle("Daily reward");
        // The title and view data are set before going to MainMenu_Reward, so that state finds
        // them ready when it opens.
        bookKeepingRewardData.SetRewardViewData(rewardSpriteData.ConvertRewardsToRewardViewDatas(today.rewards.Cast<IRewardData>().ToList()));
        uiEvent.TriggerChangeActiveState(EnumButtonBehavior.GoToState, EnumState.MainMenu_Reward);
    }
}
