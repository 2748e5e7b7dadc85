/// <summary>Why the player cannot progress further for now (shown by the Coming Soon window).</summary>
public enum ProgressMaxReason
{
    LEVEL,
    QUEST
}
