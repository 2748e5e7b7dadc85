// The kinds of bomb a match can make.
public enum ExplosiveType
{
    NONE,
    STRIPE,
    AREA,
    FLYING,
    RAINBOW
}
