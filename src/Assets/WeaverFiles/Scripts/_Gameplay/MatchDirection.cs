// The line of a match that made a smart bomb.
public enum MatchDirection
{
    HORIZONTAL,
    VERTICAL,
    BOTH
}
