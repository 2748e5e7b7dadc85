/*
 * Binds one shared BookKeepingSplashData instance, under its own type and its interfaces, in the
 * splash scene's container.
 */
using Fentaza.Dreamscapes;
using UnityEngine;
using Zenject;

public class SplashInstaller : MonoInstaller<SplashInstaller>
{
    public override void InstallBindings()
    {
        Container.BindInterfacesAndSelfTo<BookKeepingSplashData>().AsSingle();
    }
}
