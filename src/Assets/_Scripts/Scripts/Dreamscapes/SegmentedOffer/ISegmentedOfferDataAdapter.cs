// The player facts that segmented-offer conditions are evaluated against.
using System.Collections.Generic;

public interface ISegmentedOfferDataAdapter
{
    /// <summary>
    /// Facts about the state of the player's offers: active, online, rejected, shown, and whether a
    /// local offer may appear.
    /// </summary>
    bool HasActiveOffer { get; }
    bool HasOnlineOffer { get; }
    IEnumerable<string> RejectedOffers { get; }
    IEnumerable<string> ShowedOffers { get; }
    bool CanShowLocalOffer { get; }

    /// <summary>
    /// Facts about the player's current lives, coins, level, area and infinite lives.
    /// </summary>
    int PlayerLives { get; }
    int PlayerCoins { get; }
    int PlayerLevel { get; }
    int PlayerArea { get; }
    bool HasInfiniteLives { get; }

    /// <summary>
    /// Facts about purchase history. The transaction total is a float, unlike the purchase count.
    /// </summary>
    int TotalIapCount { get; }
    float TotalIapTransaction { get; }

    /// <summary>
    /// Each booster comes as a pair: whether it is unlocked and how many the player holds.
    /// </summary>
    bool IsMagicWandBoosterUnlocked { get; }
    int MagicWandBoosterAmount { get; }
    bool IsRainbowBoosterUnlocked { get; }
    int RainbowBoosterAmount { get; }
    bool IsUrnScepterBoosterUnlocked { get; }
    int UrnScepterBoosterAmount { get; }
    bool IsDoubleArcherBoosterUnlocked { get; }
    int DoubleArcherBoosterAmount { get; }
}
