/*
 * Binds one shared PeriodicChallengeSystem under its own type and under all of its interfaces.
 */
using UnityEngine;
using Zenject;

public class PeriodicChallengeGlobalInstaller : Installer<PeriodicChallengeGlobalInstaller>
{
    public override void InstallBindings()
    {
        Container.BindInterfacesAndSelfTo<PeriodicChallengeSystem>().AsSingle();
    }
}
