// The kinds of booster: the in-game hammers (shovels) and the loadout boosters.
public enum BoosterType
{
    NONE,
    SHOVEL,
    SHOVEL_STRIPE,
    SHOVEL_AREA,
    DOUBLE_FLYING,
    STRIPE_AREA,
    RAINBOW,
    STRIPE_AREA_RANDOM,
    // The second loadout booster's other names, as the buy and advice windows price it.
    MADNESS = RAINBOW,
    HORIZONTAL_STRIPED = RAINBOW,
    DOUBLE_STRIPE = RAINBOW
}
