// Why the player cannot progress further for now (shown by the Coming Soon window).
public enum ProgressMaxReason
{
    LEVEL,
    QUEST
}
