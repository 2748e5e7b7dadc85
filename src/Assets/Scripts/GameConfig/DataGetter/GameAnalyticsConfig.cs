// The analytics part of the app config in use.
public class GameAnalyticsConfig
{
    public AnalyticsRow analyticsRow = new AnalyticsRow();
}
