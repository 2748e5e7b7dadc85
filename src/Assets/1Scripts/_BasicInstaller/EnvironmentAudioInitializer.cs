/*
 * When Zenject initializes this class, it spawns the footstep map and environment audio object
 * prefabs from Resources through the container, so their components receive injection.
 */
using Zenject;
using UnityEngine;

public class EnvironmentAudioInitializer : IInitializable
{
    [Inject]
    private DiContainer _container;

    public void Initialize()
    {
        if (Debug.isDebugBuild) { Debug.LogWarning("Initialize EnvironmentAudioListener"); }
        _container.InstantiatePrefabResource("Audio Environment FootStep Map");
        _container.InstantiatePrefabResource("Environment Audio Objects");
    }
}
