// Ads part of the app config: how many levels are played between two interstitial ads.
using CodeStage.AntiCheat.ObscuredTypes;
using System.Runtime.Serialization;
using UnityEngine;

[System.Serializable]
[DataContract]
public class AdsRow
{
    [HideInInspector, DataMember]
    public ObscuredString ID;
    [DataMember] public ObscuredInt interstitialAdsInterval = 3;
}
