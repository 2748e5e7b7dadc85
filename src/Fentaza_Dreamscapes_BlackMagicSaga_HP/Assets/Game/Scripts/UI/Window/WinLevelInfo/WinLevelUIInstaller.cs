// The win-level (gown) UI installer: what its windows inject is already bound app-wide or by UIFrameworkInstaller.
using Zenject;

public class WinLevelUIInstaller : Installer<WinLevelUIInstaller>
{
    public override void InstallBindings()
    {
    }
}
