/// <summary>
/// Operator codes for relational payloads, each equal to its own name.
/// </summary>
public class OperatorConst
{
    public const string EQ = "EQ";
    public const string GTE = "GTE";
    public const string LTE = "LTE";
    public const string GT = "GT";
    public const string LT = "LT";
}
