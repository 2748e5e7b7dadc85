// An entity that acts at the end of each turn (in endTurnOrder) and reports when it has finished.
public interface ISpecialEndTurn
{
    int endTurnOrder { get; }
    /// <summary>
    /// The setter lets the entity or the caller mark the end-of-turn action as done.
    /// </summary>
    bool finishSpecial { get; set; }
    void OnSpecialEndTurn();
}
