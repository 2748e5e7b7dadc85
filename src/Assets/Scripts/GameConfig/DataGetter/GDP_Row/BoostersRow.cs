// Booster part of the app config: coin prices of the hammers and loadout boosters, and how many one purchase gives.
using CodeStage.AntiCheat.ObscuredTypes;
using System.Runtime.Serialization;
using UnityEngine;

[System.Serializable]
[DataContract]
public class BoostersRow
{
    [HideInInspector, DataMember]
    public ObscuredString ID;
    [DataMember] public ObscuredInt shovelCoinCost = 300;
    [DataMember] public ObscuredInt shovelStripeCoinCost = 400;
    [DataMember] public ObscuredInt shovelAreaCoinCost = 500;
    [DataMember] public ObscuredInt boosterAmountPerPurchase = 3;
    [DataMember] public ObscuredInt booster1CoinCost = 300;
    [DataMember] public ObscuredInt booster2CoinCost = 400;
    [DataMember] public ObscuredInt booster3CoinCost = 500;
}
