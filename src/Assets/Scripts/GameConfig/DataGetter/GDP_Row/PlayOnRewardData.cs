using System.Runtime.Serialization;

/// <summary>What continuing a lost level (play on) gives: the extra moves added to the rule limit.</summary>
[System.Serializable]
[DataContract]
public class PlayOnRewardData
{
    [DataMember]
    public int moveRuleExtend = 5;

    public PlayOnRewardData() { }

    public PlayOnRewardData(int moveRuleExtend)
    {
        this.moveRuleExtend = moveRuleExtend;
    }
}
