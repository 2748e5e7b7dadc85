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
    MADNESS,
    HORIZONTAL_STRIPED,
    DOUBLE_STRIPE
}
