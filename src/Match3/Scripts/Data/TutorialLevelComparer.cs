namespace Fentaza.Dreamscapes
{
    /// <summary>How a tutorial's level number is compared with the current level to decide whether it shows.</summary>
    public enum TutorialLevelComparer
    {
        EQUAL_TO,
        EQUAL_OR_GREATER_THAN,
        GREATER_THAN
    }
}
