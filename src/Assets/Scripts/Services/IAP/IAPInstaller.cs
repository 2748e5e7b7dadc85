/*
 * Registers the IAP services with Zenject, each as one shared instance per container.
 */
using Fentaza.Dreamscapes;
using Zenject;

public class IAPInstaller : MonoInstaller<IAPInstaller>
{
    public override void InstallBindings()
    {
        Container.BindInterfacesAndSelfTo<IAPPrizeGetter>().AsSingle();
        Container.BindInterfacesAndSelfTo<IAPPrizeClaimer>().AsSingle();
        Container.Bind<IAPService>().AsSingle();
    }
}
