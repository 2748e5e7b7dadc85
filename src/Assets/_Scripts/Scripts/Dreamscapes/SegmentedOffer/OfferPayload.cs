/// <summary>
/// Empty base payload, used by conditions decided by a flag alone.
/// </summary>
public class OfferPayload
{ 
}
