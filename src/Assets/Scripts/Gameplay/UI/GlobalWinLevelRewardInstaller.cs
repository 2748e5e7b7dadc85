// Binds the win-level (gown) live event system and its UI book-keeping for the whole app.
using Zenject;

namespace Fentaza.Dreamscapes
{
    public class GlobalWinLevelRewardInstaller : Installer<GlobalWinLevelRewardInstaller>
    {
        public override void InstallBindings()
        {
            Container.Bind<GlobalWinLevelRewardSystem>().AsSingle();
            Container.Bind<BookKeepingUIWinLevelData>().AsSingle();
        }
    }
}
