// Binds the win-streak live event system for the whole app.
using Zenject;

namespace Fentaza.Dreamscapes
{
    public class GlobalWinStreakInstaller : Installer<GlobalWinStreakInstaller>
    {
        public override void InstallBindings()
        {
            Container.Bind<GlobalWinStreakRewardSystem>().AsSingle();
        }
    }
}
