// The win-level (gown) part of a scene's UI framework. Everything its windows inject (GlobalWinLevelRewardSystem,
// BookKeepingUIWinLevelData, RewardSpriteData, the UI signals) is already bound app-wide or by UIFrameworkInstaller,
// so the scene adds no bindings of its own.
using Zenject;

public class WinLevelUIInstaller : Installer<WinLevelUIInstaller>
{
    public override void InstallBindings()
    {
    }
}
