// What continuing a lost level (play on) gives: the extra moves added to the rule limit, and its price in coins.
using System.Runtime.Serialization;

[System.Serializable]
[DataContract]
public class PlayOnRewardData
{
    /// <summary>
    /// By default, play on adds 5 moves to the rule limit for 900 coins.
    /// </summary>
    [DataMember]
    public int moveRuleExtend = 5;

    [DataMember]
    public int coinCost = 900;
}
