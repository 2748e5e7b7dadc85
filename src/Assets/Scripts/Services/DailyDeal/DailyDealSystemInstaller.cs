// Binds the daily deal service and its bookkeeping in the ProjectContext.
using Zenject;

namespace Fentaza.Dreamscapes
{
    public class DailyDealSystemInstaller : Installer<DailyDealSystemInstaller>
    {
        public override void InstallBindings()
        {
            Container.Bind<BookKeepingDailyDealData>().AsSingle();
            Container.Bind<DailyDealService>().AsSingle();
        }
    }
}
