namespace Fentaza.Dreamscapes
{
    /// <summary>Who changed the player's booster count: the player (bought/used) or the game (reward/gift).</summary>
    public enum PlayerBoosterSource
    {
        /// <summary>
        /// The declaration order fixes the underlying values: PLAYER is 0 and SYSTEM is 1.
        /// </summary>
        PLAYER,
        SYSTEM
    }
}
