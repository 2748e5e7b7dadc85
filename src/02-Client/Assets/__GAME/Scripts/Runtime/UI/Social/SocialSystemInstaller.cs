// Binds the social service (friends, life requests) and its bookkeeping in the ProjectContext.
using Zenject;

namespace Fentaza.Dreamscapes
{
    public class SocialSystemInstaller : Installer<SocialSystemInstaller>
    {
        public override void InstallBindings()
        {
            Container.Bind<BookKeepingSocialData>().AsSingle();
            Container.Bind<SocialService>().AsSingle();
        }
    }
}
