// Gameplay part of the app config: coins and stars per level, moves per continue, sugar-rush coins, last playable level.
using System.Collections.Generic;
using System.Runtime.Serialization;
using CodeStage.AntiCheat.ObscuredTypes;

[System.Serializable]
[DataContract]
public class GameplayRow
{
    [DataMember] public ObscuredInt baseCoinPerNormalLevel = 10;
    [DataMember] public ObscuredInt baseCoinPerHardLevel = 20;
    [DataMember] public ObscuredInt starPerNormalLevel = 1;
    [DataMember] public ObscuredInt starPerHardLevel = 2;
    [DataMember] public ObscuredInt addTurnPerContinue = 5;
    [DataMember] public ObscuredInt sugarRushCoinPerBombMin = 1;
    [DataMember] public ObscuredInt sugarRushCoinPerBombMax = 5;
    [DataMember] public List<BonusBombCoinData> sugarRushCoinData = new List<BonusBombCoinData>();
    [DataMember] public ObscuredInt maxPlayableLevelLimit = 1000;

    public GameplayRow() { }
}
