// Binds the announcement service and declares the signals it reports its loading progress with.
using Zenject;

public class AnnouncementInstaller : Installer<AnnouncementInstaller>
{
    public override void InstallBindings()
    {
        // These declare the start, progress, success, error and end signals of the announcement
        // config stream. Zenject needs each signal declared in the container before it can be
        // fired or subscribed.
        Container.DeclareSignal<InitialLoadSignal.AnnouncementSystemSignal.ConfigStream_Start_Signal>();
        Container.DeclareSignal<InitialLoadSignal.AnnouncementSystemSignal.ConfigStream_Progress_Signal>();
        Container.DeclareSignal<InitialLoadSignal.AnnouncementSystemSignal.ConfigStream_Success_Signal>();
        Container.DeclareSignal<InitialLoadSignal.AnnouncementSystemSignal.ConfigStream_Error_Signal>();
        Container.DeclareSignal<InitialLoadSignal.AnnouncementSystemSignal.ConfigStream_End_Signal>();
        // AnnouncementService is bound as one instance, resolvable by its own type and by each
        // interface it implements.
        Container.BindInterfacesAndSelfTo<AnnouncementService>().AsSingle();
    }
}
