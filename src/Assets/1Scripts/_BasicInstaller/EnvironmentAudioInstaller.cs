/*
 * Binds EnvironmentAudioListener as a single instance under its own type and interfaces, so it is
 * initialized and disposed. Also adds EnvironmentAudioInitializer as an IInitializable, which
 * spawns the environment audio prefabs.
 */
using Zenject;
using UnityEngine;

public class EnvironmentAudioInstaller : MonoInstaller<EnvironmentAudioInstaller>
{
    public GameObject audioFootStepMapPrefab;
    public GameObject audioEnvironmentObjectPrefab;

    public override void InstallBindings()
    {
        if (Debug.isDebugBuild) { Debug.LogWarning("Install EnvironmentAudioListener"); }
        Container.BindInterfacesAndSelfTo<EnvironmentAudioListener>().AsSingle();

        Container.Bind<IInitializable>().To<EnvironmentAudioInitializer>().AsSingle();
    }
}
