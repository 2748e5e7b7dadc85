namespace Fentaza.Dreamscapes
{
    /// <summary>How a match-three level is limited: by moves or by time.</summary>
    public enum RuleType
    {
        /// <summary>
        /// Values are implicit, so LIMITED_MOVE is 0, the value of an unset field.
        /// </summary>
        LIMITED_MOVE,
        TIME_ATTACK
    }
}
