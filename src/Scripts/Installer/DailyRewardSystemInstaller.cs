/*
 * Registers the daily reward bookkeeping and the service as single shared instances, each bound to
 * its own type and its interfaces.
 */
using Zenject;

public class DailyRewardSystemInstaller : Installer<DailyRewardSystemInstaller>
{
    public override void InstallBindings()
	{
		Container.BindInterfacesAndSelfTo<BookKeepingDailyRewardData>().AsSingle();
		Container.BindInterfacesAndSelfTo<DailyRewardService>().AsSingle();
	}
}
