/*
 * Registers the migration bookkeeping and the migration service as single shared instances under
 * their own types and interfaces. Zenject therefore injects the bookkeeping into the service and
 * calls the service's Initialize and Dispose.
 */
using Zenject;

using UnityEngine;
using Fentaza.Auth;
using Fentaza.Auth.Cotc;

public class CloudDataMigrationInstaller : Installer<CloudDataMigrationInstaller>
{
    public override void InstallBindings()
    {
        Container.BindInterfacesAndSelfTo<BookKeepingCloudDataMigration>().AsSingle();
        Container.BindInterfacesAndSelfTo<CloudDataMigrationService>().AsSingle();
    }
}
