// What a reward multiplier applies to.
public enum MultiplierTargetKey
{
    NONE,
    IAP_COIN
}
