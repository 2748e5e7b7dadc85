// The player currencies that PlayerProgress reports changes of.
namespace Fentaza.Dreamscapes
{
    /// <summary>
    /// COIN is 0, which is the default of an unset CurrencyEnum value.
    /// </summary>
    public enum CurrencyEnum
    {
        COIN,
        LIFE,
        STAR,
        SHOVEL,
        BOOSTER
    }
}
