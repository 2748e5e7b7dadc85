/*
 * Binds the loading scene's inspector-assigned tips settings and loading view controller as single
 * instances, next to one container-built TipsSystem.
 */
using UnityEngine;
using Zenject;

public class LoadingSceneInstaller : MonoInstaller<LoadingSceneInstaller>
{
    public TipsSystem.Settings tipsSettings;
    public LoadingViewController loadingViewController;

    public override void InstallBindings()
    {
        Container.BindInstance(tipsSettings).AsSingle();
        Container.BindInstance(loadingViewController).AsSingle();
        Container.Bind<TipsSystem>().AsSingle();
    }
}
