// The announcements currently known, in the order they will be shown.
using System.Collections.Generic;

public class AnnouncementData : List<Announcement>
{
}
