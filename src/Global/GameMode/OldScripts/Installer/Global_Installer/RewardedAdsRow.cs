/*
 * One rewarded-ad configuration row: an id, a prize type and obscured numeric limits. Field
 * initializers give a new row its defaults: reward 100 to 200, cooldown 3600, unlock level 5 and
 * one watch.
 */
using System.Runtime.Serialization;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;

[System.Serializable]
[DataContract]
public class RewardedAdsRow
{
    [HideInInspector]
    public const string REWARD_ADS_ID_COINS = "COINS";

    [HideInInspector]
    public const string REWARD_ADS_ID_LIVES = "LIVES";

    [DataMember]
    public ObscuredString ID;

    [DataMember]
    public Fentaza.Dreamscapes.IAPPrizeType rewardType;

    [DataMember]
    public ObscuredInt rewardMin = 100;

    [DataMember]
    public ObscuredInt rewardMax = 200;

    [DataMember]
    public ObscuredInt cooldown = 3600;

    [DataMember]
    public ObscuredInt unlockedAtLevel = 5;

    [DataMember]
    public ObscuredInt maxWatch = 1;
}
