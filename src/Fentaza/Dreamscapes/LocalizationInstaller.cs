// Binds the localization system for the whole app.
using Zenject;

namespace Fentaza.Dreamscapes
{
    public class LocalizationInstaller : Installer<LocalizationInstaller>
    {
        public override void InstallBindings()
        {
            // Binding the interfaces too registers IInitializable, so Initialize runs at startup.
            Container.BindInterfacesAndSelfTo<LocalizationSystem>().AsSingle();
            Container.DeclareSignal<OnLocalizeSignal>();
        }
    }
}
