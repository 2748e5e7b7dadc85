/// <summary>
/// Relational condition payload: an integer threshold and an operator code.
/// </summary>
public class RelationalOperatorOfferPayload : OfferPayload
{
    public int value;
    public string operatorType = string.Empty;
}
