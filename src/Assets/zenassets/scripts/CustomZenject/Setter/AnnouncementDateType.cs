// Where the date used to pick announcements comes from: a custom date, the remote config, or the server time.
public enum AnnouncementDateType
{
    CUSTOM,
    REMOTE,
    SERVER
}
