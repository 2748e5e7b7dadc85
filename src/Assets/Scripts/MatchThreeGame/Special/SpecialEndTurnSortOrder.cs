/// <summary>
/// End-turn sort keys. Water stream defaults to 0, and clover receiver and hoppler share 3.
/// </summary>
public static class SpecialEndTurnSortOrder
{
    public static int END_TURN_ORDER_WATER_STREAM;
    public static int END_TURN_ORDER_COLOR_SWITCHER = 1;
    public static int END_TURN_ORDER_CHOCOLATE = 2;
    public static int END_TURN_ORDER_CLOVER_RECEIVER = 3;
    public static int END_TURN_ORDER_HOPPLER = 3;
}
