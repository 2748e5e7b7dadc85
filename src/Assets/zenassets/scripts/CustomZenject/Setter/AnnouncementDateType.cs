// Where the date used to pick announcements comes from: a custom date, or the server's time (the date setter's
// "Server" toggle sets it as REMOTE, the announcement service reads it as SERVER: one value under both names).
public enum AnnouncementDateType
{
    CUSTOM,
    SERVER,
    REMOTE = SERVER
}
