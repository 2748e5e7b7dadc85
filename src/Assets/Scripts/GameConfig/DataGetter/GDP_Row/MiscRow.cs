/*
 * Holds one config row of tunable numbers: the life refill timer and cap, coin prices and grants,
 * and the player levels at which UI features and live-ops events appear. Each value is an
 * ObscuredInt, so it is kept encoded in memory, and each is a DataMember for contract-based
 * serialization. The field initializers give the values a newly constructed row starts with.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using System.Runtime.Serialization;
using UnityEngine;

[System.Serializable]
[DataContract]
public class MiscRow
{
    #region Lose Condition Fields
    /// <summary>
    /// Hidden from the Unity inspector but still a DataMember, so it is serialized even though it
    /// can't be edited there.
    /// </summary>
    [HideInInspector, DataMember]
    public ObscuredString ID;
    /// <summary>
    /// This is a count of seconds: the default 1800 is 30 minutes.
    /// </summary>
    [DataMember] public ObscuredInt lifeRefreshSeconds = 1800;
    [DataMember] public ObscuredInt lifeMaximum = 5;
    #endregion

    #region Coin Consumption Fields

    [DataMember] public ObscuredInt coinForReplenishLife = 900;
    [DataMember] public ObscuredInt coinPerQuestWaitSeconds = 1;
    [DataMember] public ObscuredInt coinChangeDecor = 50;

    #region Unity Reward Fields
    [DataMember] public ObscuredInt coinConnectFB = 1000;
    #endregion

    [DataMember] public ObscuredInt initialCoin = 1000;
    #endregion

    #region UI Rate Us Fields
    [DataMember] public ObscuredInt rateUsStartLevel = 16;
    [DataMember] public ObscuredInt rateUsRepeatLevel = 10;
    #endregion

    #region UI Daily Reward Fields
    [DataMember] public ObscuredInt dailyRewardUILevel = 10;
    #endregion

    #region UI Tournament Fields
    [DataMember] public ObscuredInt announcementUILevel = 12;
    #endregion

    #region UI Remote IAP Fields
    [DataMember] public ObscuredInt remoteIAPUILevel = 28;
    #endregion

    #region UI Forced Ads Fields
    [DataMember] public ObscuredInt forcedAdsUILevel = 12;
    [DataMember] public ObscuredInt winStreakLiveOpsLevel = 17;
    #endregion

    #region UI Periodic Challenge Fields
    [DataMember] public ObscuredInt periodicChallengeLevel = 16;
    [DataMember] public ObscuredInt timeOutOperationDuration = 30;
    #endregion

    #region UI Win Level Gown Fields
    [DataMember] public ObscuredInt winLevelGownLiveOpsLevel = 32;

    #endregion

    #region Reward UI Fields
    [DataMember] 
    public ObscuredInt announcementRewardLevel = 16;
    #endregion

    #region Daily Deal Fields

    [DataMember] public ObscuredInt dailyDealLevel = 16;

    #endregion
}
