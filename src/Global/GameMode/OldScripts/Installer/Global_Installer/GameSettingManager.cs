// The app-wide game settings service bound by GlobalDataInstaller. The settings themselves live in
// GameEconomyConfig and GameAnalyticsConfig (read through GameConfigGetter); no code asks this class for anything.
public class GameSettingManager
{
}
