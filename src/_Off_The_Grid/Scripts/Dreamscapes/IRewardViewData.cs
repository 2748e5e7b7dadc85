// A reward as shown on screen: its icon, amount and kind.
public interface IRewardViewData
{
    UnityEngine.Sprite Sprite { get; }
    int Amount { get; }
    Fentaza.Dreamscapes.IAPPrizeType RewardType { get; }
}
