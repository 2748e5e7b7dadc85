/*
 * Serializable tuning values for stripe, flying, area and rainbow bombs, chocolate and bee
 * behaviour, plus win-level UI timing. The initializers are defaults for new instances, and values
 * saved in the inspector replace them.
 */
using UnityEngine;

[System.Serializable]
public class MatchThreeSpecialSetting
{
    public bool enableTutorial;

    /// <summary>
    /// Header only labels the following group of fields in the inspector; it changes no behaviour.
    /// </summary>
    [Header("Stripe Bomb")]
    public bool stripeEnableDelay;
    public float stripeInitialDelay = 0.5f;
    public float stripeBombSpeed = 10;
    public float stripeBombForceMultiplier = 1;

    public float stripeAreaComboInitialDelay = 0.2f;
    public float stripeAreaComboDelay = 0.5f;
    public float stripeAreaMiddleDelay = 0.05f;

    [Header("Flying Bomb")]
    public bool flyingEnableDelay;
    public float flyingInitialDelay = 0.5f;
    public float flyingRocketSpeed = 10;
    public float flyingBombForceMultiplier = 1;


    [Header("Area Bomb")]
    public bool areaEnableDelay;
    public float areaInitialDelay = 0.5f;
    /// <summary>
    /// Ranges are whole numbers, with a separate value for the double area bomb.
    /// </summary>
    public int areaBombRange = 3;
    public int doubleAreaBombRange = 4;
    public float areaBombForceMultiplier = 1;

    [Header("Rainbow")]
    public bool rainbowEnableDelay;
    public float rainbowInitialDelay = 0.5f;
    public float rainbowSummonLineDelay = 0.05f;
    public float rainbowAnimateTimes = 10;
    public float rainbowNormalDelay = 0.5f;
    public float doubleRainbowSummonTrailDelay = 0.1f;
    public int doubleRainbowTrailCount = 5;
    public float doubleRainbowDelayPerExplode = 0.2f;
    public float delayRainbowChangeToExplosive = 1f;
    public float delayRainbowExplosiveSequence = 0.5f;
    public float rainbowAnimationEndDuration = 0.25f;

    /// <summary>
    /// Integer chocolate limits, unlike the float delays and durations of the other groups.
    /// </summary>
    [Header("Chocolate")]
    public bool requireChocoNotDestroyed;
    public int maxChocolateReplicate = 1;
    public int chocoSpawnerTargetChance = 50;

    [Header("Bee")]
    public float beeStartAnimationDuration = 1f;
    public float beeFlyingDuration = 1f;
    public float beeEndAnimationDuration = 1f;
}

/// <summary>
/// Kept apart from MatchThreeSpecialSetting: SpecialInstaller binds an instance of each on its own,
/// so they are injected independently.
/// </summary>
[System.Serializable]
public class MatchThreeSpecialUISetting
{
    public float winLevelUIIncreaseInitialDelay = 1f;
    public float winLevelUIIncreaseDuration = 1.5f;
}
