// Where an offer bundle comes from: built into the game, or sent by the server schedule.
public enum OfferBundleTypes
{
    LOCAL,
    ONLINE
}
