// One day of the remote announcement manifest: the date and the ids of the announcements for that day.
using System;

[Serializable]
public class AnnouncementManifestData
{
    public DateTime date;
    public string[] announcementIds = new string[0];
}
