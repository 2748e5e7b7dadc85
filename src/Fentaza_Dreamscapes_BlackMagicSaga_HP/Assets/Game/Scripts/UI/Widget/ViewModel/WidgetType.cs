/// <summary>Kind of event widget shown on the home screen.</summary>
public enum WidgetType
{
    REWARD,
    IAP_OFFER,
    PERIODIC_CHALLENGE,
    WIN_STREAK_REWARD
}
