// Binds the asset loader (downloaded asset bundles and their sprites) for the whole app.
using Zenject;

public class AssetLoaderInstaller : Installer<AssetLoaderInstaller>
{
    public override void InstallBindings()
    {
        Container.BindInterfacesAndSelfTo<AssetLoader>().AsSingle();
    }
}
