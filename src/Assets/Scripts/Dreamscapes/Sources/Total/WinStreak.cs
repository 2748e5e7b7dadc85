/*
 * Win streak reward types: four explosive kinds and an extra-move reward.
 */
namespace Fentaza.Dreamscapes
{
    public enum WinStreakRewardType
    {
        EXPLOSIVE_RAINBOW,
        EXPLOSIVE_AREA,
        EXPLOSIVE_ARCHER,
        EXPLOSIVE_STRIPE,
        ADD_MOVE,
    }
}
