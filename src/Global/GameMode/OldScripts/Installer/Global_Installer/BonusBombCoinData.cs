/*
 * Pairs an explosive type with a coin amount; the field initializer keeps coin at 1 when the
 * parameterless constructor is used.
 */
using UnityEngine;

[System.Serializable]
public class BonusBombCoinData
{

    public ExplosiveType explosiveType;

    public int coin = 1;

    public BonusBombCoinData()
    {
    }

    public BonusBombCoinData(ExplosiveType explosiveType, int coin)
    {
        this.explosiveType = explosiveType;
        this.coin = coin;
    }
}
