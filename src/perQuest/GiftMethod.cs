// How a quest gift changes the amount: set it to the gift amount, or add the gift amount.
public enum GiftMethod
{
    SET,
    ADD
}
