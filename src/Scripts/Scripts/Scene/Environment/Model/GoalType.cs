// The kinds of match-three goal.
public enum GoalType
{
    CLEAR_TILE,
    CHECK_TILE,
    GNOME
}
