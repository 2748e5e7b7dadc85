/// <summary>
/// Holds the display data for a reward widget, taking its ID from an announcement and its reward
/// list from the reward action data.
/// </summary>
public class RewardWidgetViewModelData : WidgetViewModelData
{
    public string rewardID;
    public RewardModel[] rewardModel;

    public RewardWidgetViewModelData()
    {
    }

    public RewardWidgetViewModelData(Announcement announcement, GetRewardActionData rewardActionData)
    {
        ID = announcement.GetId();
        timeBased = false;
        widgetType = WidgetType.REWARD;

        // ID and rewardID both hold the same announcement ID.
        rewardID = announcement.GetId();
        rewardModel = rewardActionData.rewards;
    }
}
