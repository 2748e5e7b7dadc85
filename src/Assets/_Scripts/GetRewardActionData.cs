// Announcement action that gives the player rewards (shown as a reward widget until claimed).
using System;

[Serializable]
public class GetRewardActionData : ActionData
{
    public RewardModel[] rewards = new RewardModel[0];
}
