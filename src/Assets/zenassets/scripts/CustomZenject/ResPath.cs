/// <summary>
/// Holds resource path constants. Each GlobalSettings entry joins the shared "Global Settings/"
/// prefix to a name. Because both parts are const strings, the joined path is fixed at compile
/// time.
/// </summary>
public class ResPath
{
	public class GlobalSettings
	{
		private const string root = "Global Settings/";
        public const string AppConfig = root + "appConfig";
        public const string Version = root + "Version";
        public const string Gameplay = root + "Gameplay";
        public const string Boosters = root + "Boosters";
        public const string Misc = root + "Misc";
        public const string Ads = root + "Ads";
        public const string Analytics = root + "Analytics";
        public const string Localization = root + "Localization";
        public const string Multiplier = root + "Multiplier";
		//add more if needed
	}
}
