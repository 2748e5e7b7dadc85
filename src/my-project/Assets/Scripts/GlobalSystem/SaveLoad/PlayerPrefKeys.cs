/// <summary>
/// Holds shared string keys, named for player preferences, for music and sound settings, day and
/// session counts, the last level played, quest and purchase counts, play ID, and first and last
/// play dates.
/// </summary>
public static class PlayerPrefKeys
{
	public static string playerPrefsMusic = "Music";
	public static string playerPrefsSFX = "SFX";
	public static string playerPrefsDayCount = "dayCount";
	public static string playerPrefsSessionCount = "sessionCount";
	public static string playerPrefsLastLevelPlayed = "lastLevelNamePlayed";
	public static string playerPrefsQuestFinishedCount = "questFinishCount";
    public static string playerPrefsPlayId = "playID";
	public static string playerpPrefsIAPID = "IAPCount";
    public static string playerPrefsFirstPlayDate = "FirstPlayDate";
    public static string playerPrefsLastPlayDate = "LastPlayDate";
    public static string playerPrefsTutorialFinishedAnalytics = "TutorFinAnalytics-";
}
