// Binds the shared service containers that the board's tiles and grids are injected with.
using Zenject;

public class InjectContainerInstaller : Installer<InjectContainerInstaller>
{
    public override void InstallBindings()
    {
        Container.Bind<TileInjectContainer>().AsSingle();
        Container.Bind<GridInjectContainer>().AsSingle();
    }
}
