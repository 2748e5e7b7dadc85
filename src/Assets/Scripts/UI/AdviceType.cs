// What the advice window offers for a booster: use the ones owned, or buy more.
public enum AdviceType
{
    USE,
    BUY
}
