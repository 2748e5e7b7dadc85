/*
 * Serializable config row for play-on rewarded ads: the reward given, the offer spacing in
 * seconds, a float goal requirement and an on/off switch. The constructor creates the reward data,
 * so it starts non-null.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using System.Runtime.Serialization;
using Fentaza.Dreamscapes;

[System.Serializable]
[DataContract]
public class RewardedAdsPlayOnRow
{
    #region Reward Variables
    [DataMember]
    public PlayOnRewardData adsPlayOnRewardData;
    #endregion
    #region Availability Variables
    [DataMember]
    public ObscuredInt offerIntervalInSeconds = 14400;
    [DataMember]
    public float goalRequirementForPlayOnAds = 0.5f;
    [DataMember]
    public bool isPlayOnAdsEnabled = true;
    #endregion
    public RewardedAdsPlayOnRow()
    {
        adsPlayOnRewardData = new PlayOnRewardData();
    }
}
