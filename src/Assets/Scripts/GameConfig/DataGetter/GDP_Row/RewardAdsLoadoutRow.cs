/*
 * Serializable config row for a rewarded-ad offer: the moves it adds, how far apart offers are in
 * seconds and in losses, and the lowest level it needs.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using System.Runtime.Serialization;

[System.Serializable]
[DataContract]
public class RewardedAdsLoadoutRow
{
    #region Reward Variables
    [DataMember]
    public ObscuredInt moveAddedAmount = 3;
    #endregion
    #region Availability Variables
    [DataMember]
    public ObscuredInt offerIntervalInSeconds = 900;
    [DataMember]
    public ObscuredInt offerIntervalInLoseCount = 3;
    [DataMember]
    public ObscuredInt minimumLevelRequirement = 17;
    #endregion
}
