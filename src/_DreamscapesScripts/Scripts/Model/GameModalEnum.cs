// The in-game dialog currently open during a match-three level.
namespace Fentaza.Dreamscapes
{
    public enum GameModal
    {
        NONE,
        DIALOG_HAMMER,
        DIALOG_BOOSTER_CHOOSE,
        DIALOG_SURRENDER
    }
}
