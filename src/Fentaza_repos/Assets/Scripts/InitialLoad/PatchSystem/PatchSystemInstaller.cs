/*
 * Registers the config patch pipeline's services with Zenject as single instances bound to their
 * own types and interfaces. It also declares the config stream signals that PatchSystem injects
 * and fires.
 */
using Zenject;

public class PatchSystemInstaller : Installer<PatchSystemInstaller>
{
    public PatchSystemInstaller()
    {
    }

    public override void InstallBindings()
    {
        // RemoteAssetsConfig supplies the config download URL used by PatchSystem.
        Container.BindInterfacesAndSelfTo<RemoteAssetsConfig>().AsSingle();
        InstallLevelPatchSystem();
        InstallMainPatchSystem();

        // Each signal PatchSystem fires during the config stream is declared here so its injected
        // field can be resolved.
        Container.DeclareSignal<InitialLoadSignal.PatchSystemSignal.ConfigStream_Start_Signal>();
        Container.DeclareSignal<InitialLoadSignal.PatchSystemSignal.ConfigStream_Progress_Signal>();
        Container.DeclareSignal<InitialLoadSignal.PatchSystemSignal.ConfigStream_Success_Signal>();
        Container.DeclareSignal<InitialLoadSignal.PatchSystemSignal.ConfigStream_Error_Signal>();
        Container.DeclareSignal<InitialLoadSignal.PatchSystemSignal.ConfigStream_End_Signal>();
    }

    void InstallLevelPatchSystem()
    {
        Container.BindInterfacesAndSelfTo<PatchLevelDataManifestSystem>().AsSingle();
    }

    void InstallMainPatchSystem()
    {
        Container.BindInterfacesAndSelfTo<LocalConfigManager>().AsSingle();
        Container.BindInterfacesAndSelfTo<AppConfigValidator>().AsSingle();
        Container.BindInterfacesAndSelfTo<GameConfigMutator>().AsSingle();
        Container.BindInterfacesAndSelfTo<SollerioCrypto>().AsSingle();
        Container.BindInterfacesAndSelfTo<PatchSystem>().AsSingle();
        Container.BindInterfacesAndSelfTo<PatchSystemDebugger>().AsSingle();
    }
}
