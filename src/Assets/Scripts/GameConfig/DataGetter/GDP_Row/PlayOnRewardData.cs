// What continuing a lost level (play on) gives: the extra moves added to the rule limit.
using System.Runtime.Serialization;

[System.Serializable]
[DataContract]
public class PlayOnRewardData
{
    [DataMember]
    public int moveRuleExtend = 5;
}
