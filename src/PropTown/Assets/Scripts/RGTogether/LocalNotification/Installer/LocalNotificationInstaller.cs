using UnityEngine;
using Zenject;

public class LocalNotificationInstaller : MonoInstaller<LocalNotificationInstaller>
{
	public override void InstallBindings()
	{
		// Shares the static method, so other containers can get the same binding.
		Install(Container);
	}

	public static void Install(DiContainer Container)
	{
		// One shared instance, resolvable as its own type and as each interface it implements.
		Container.BindInterfacesAndSelfTo<LocalNotificationService>().AsSingle();
	}

}
