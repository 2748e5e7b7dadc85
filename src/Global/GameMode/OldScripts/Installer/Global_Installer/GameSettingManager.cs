// The app-wide game settings service bound by GlobalDataInstaller; no code asks it for anything (settings come from GameConfigGetter).
public class GameSettingManager
{
}
