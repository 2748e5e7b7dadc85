// An announcement shipped with the game (Resources/Announcement Local Data); its imageURL names a local texture.
public class LocalAnnouncement : Announcement
{
    public LocalAnnouncement(string json) : base(json)
    {
    }

    public string GetLocalizedImageLocalPath(string languageCode)
    {
        return GetLocalizedImageURL(languageCode);
    }
}
