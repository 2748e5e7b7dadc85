/*
 * Binds one GameplayUIStateManager under its interfaces and own type, and the assigned IAP window
 * object under the "IAP Window" id, which consumers must request by that id.
 */
using UnityEngine;
using Zenject;
using Fentaza.Dreamscapes;

public class GameplayUIInstaller : MonoInstaller<GameplayUIInstaller>
{
    public GameObject iapWindow;

    public override void InstallBindings()
    {
        Container.BindInterfacesAndSelfTo<GameplayUIStateManager>()
            .AsSingle();

        Container.BindInstance(iapWindow)
            .WithId("IAP Window")
            .AsSingle();
    }
}
