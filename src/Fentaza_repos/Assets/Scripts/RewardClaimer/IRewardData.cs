// A reward: what kind of prize and how many.
public interface IRewardData
{
    Fentaza.Dreamscapes.IAPPrizeType RewardType { get; set; }
    int Amount { get; set; }
}
