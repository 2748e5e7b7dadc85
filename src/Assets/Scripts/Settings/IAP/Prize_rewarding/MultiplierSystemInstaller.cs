// Binds the reward multiplier system for the whole app.
using Zenject;

public class MultiplierSystemInstaller : Installer<MultiplierSystemInstaller>
{
    public override void InstallBindings()
    {
        Container.Bind<MultiplierSystem>().AsSingle();
    }
}
