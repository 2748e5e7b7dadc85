// Binds the social service (friends, life requests), its bookkeeping and the platform game services sign-in in the ProjectContext.
using Zenject;

namespace Fentaza.Dreamscapes
{
    public class SocialSystemInstaller : Installer<SocialSystemInstaller>
    {
        public override void InstallBindings()
        {
            Container.Bind<BookKeepingSocialData>().AsSingle();
            // Resolvable by each interface it implements and by its own type, as one shared
            // instance.
            Container.BindInterfacesAndSelfTo<SocialService>().AsSingle();
            Container.Bind<AppStoreServices>().AsSingle();
        }
    }
}
