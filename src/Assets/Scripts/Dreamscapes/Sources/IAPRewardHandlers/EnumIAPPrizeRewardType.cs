// The shop views' name for a prize's reward kind: None is the plain coin amount of a pack (shown as its price text, not as an extra reward item).
namespace Fentaza.Dreamscapes
{
    public static class EnumIAPPrizeRewardType
    {
        public const IAPPrizeType None = IAPPrizeType.COIN;
    }
}
