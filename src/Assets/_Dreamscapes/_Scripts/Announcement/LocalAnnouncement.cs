// An announcement shipped with the game (Resources/Announcement Local Data): its "imageURL" names a texture in
// "Announcement Local Data/Textures" instead of a web address.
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
