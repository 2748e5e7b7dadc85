/*
 * Zenject installer for the initial-load module. It declares the signal types for the login check,
 * for player-data loading and for the overall load, and it runs the patch and announcement
 * installers inside the same container. It also binds CheckLoginSystem and InitialLoadSystem as
 * single instances under their interfaces and their own types. The static helpers take the
 * container as a parameter, so other installers can call them as well.
 */
using UnityEngine;
using Zenject;

public class InitialLoadInstaller : MonoInstaller<InitialLoadInstaller>
{
    public override void InstallBindings()
    {
        InstallCheckLoginSystem(Container);
        InstallLoadPlayerDataSignal(Container);
        Installer<PatchSystemInstaller>.Install(Container);
        Installer<AnnouncementInstaller>.Install(Container);
        InstallInitialLoadSignal(Container);
        // AsSingle makes every interface binding of InitialLoadSystem resolve to one shared
        // instance.
        Container.BindInterfacesAndSelfTo<InitialLoadSystem>().AsSingle();
    }

    /// <summary>
    /// Declares all five lifecycle signals of the login check and then binds the system itself.
    /// </summary>
    public static void InstallCheckLoginSystem(DiContainer Container)
    {
        Container.DeclareSignal<InitialLoadSignal.CheckLoginSystemSignal.ConfigStream_Start_Signal>();
        Container.DeclareSignal<InitialLoadSignal.CheckLoginSystemSignal.ConfigStream_Progress_Signal>();
        Container.DeclareSignal<InitialLoadSignal.CheckLoginSystemSignal.ConfigStream_Success_Signal>();
        Container.DeclareSignal<InitialLoadSignal.CheckLoginSystemSignal.ConfigStream_Error_Signal>();
        Container.DeclareSignal<InitialLoadSignal.CheckLoginSystemSignal.ConfigStream_End_Signal>();
        Container.BindInterfacesAndSelfTo<CheckLoginSystem>().AsSingle();
    }

    /// <summary>
    /// Only declares signals; no system is bound here for player data.
    /// </summary>
    public static void InstallLoadPlayerDataSignal(DiContainer Container)
    {
        Container.DeclareSignal<InitialLoadSignal.LoadPlayerDataSignal.ConfigStream_Start_Signal>();
        Container.DeclareSignal<InitialLoadSignal.LoadPlayerDataSignal.ConfigStream_Progress_Signal>();
        Container.DeclareSignal<InitialLoadSignal.LoadPlayerDataSignal.ConfigStream_Success_Signal>();
        Container.DeclareSignal<InitialLoadSignal.LoadPlayerDataSignal.ConfigStream_Error_Signal>();
        Container.DeclareSignal<InitialLoadSignal.LoadPlayerDataSignal.ConfigStream_End_Signal>();
    }

    /// <summary>
    /// These are the top-level signals that describe the initial load as a whole, apart from any
    /// subsystem.
    /// </summary>
    public static void InstallInitialLoadSignal(DiContainer Container)
    {
        Container.DeclareSignal<InitialLoadSignal.Start_Signal>();
        Container.DeclareSignal<InitialLoadSignal.Progress_Signal>();
        Container.DeclareSignal<InitialLoadSignal.Success_Signal>();
        Container.DeclareSignal<InitialLoadSignal.Error_Signal>();
        Container.DeclareSignal<InitialLoadSignal.End_Signal>();
    }
}
