/// <summary>
/// Returns a reward's stored amount; virtual, so subclasses can supply a different amount.
/// </summary>
public class RewardAmountClaimer
{
    public RewardAmountClaimer()
    {

    }

    public virtual int GetAmount(IRewardData rewardData)
    {
        return rewardData.Amount;
    }
}
