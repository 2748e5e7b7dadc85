// Compares a player value with a segmented-offer condition's value by its operator (OperatorConst).
public static class RelationalOperatorHelper
{
    /// <summary>
    /// The player value is the left operand: 3 with GTE and 5 tests 3 &gt;= 5, which is false.
    /// </summary>
    public static bool DoComparison(float playerData, RelationalOperatorOfferPayload payload)
    {
        // A null condition never matches.
        if (payload == null)
            return false;

        // Operators other than the five handled fall to default and never match; EQ compares the
        // floats exactly.
        switch (payload.operatorType)
        {
            case OperatorConst.EQ: return playerData == payload.value;
            case OperatorConst.GTE: return playerData >= payload.value;
            case OperatorConst.LTE: return playerData <= payload.value;
            case OperatorConst.GT: return playerData > payload.value;
            case OperatorConst.LT: return playerData < payload.value;
            default: return false;
        }
    }
}
