using Fentaza.Dreamscapes;

/// <summary>One reward of a server announcement (type and amount); the same shape as GenericReward.</summary>
[System.Serializable]
public class RewardModel : GenericReward
{
    public RewardModel() { }

    public RewardModel(IAPPrizeType rewardType, int amount) : base(rewardType, amount) { }
}
