/*
 * Binds a single AppEnvironmentManager that resolves by its own type and its interfaces.
 */
using UnityEngine;
using Zenject;

public class AppDevSetupInstaller : MonoInstaller<AppDevSetupInstaller>
{
	public override void InstallBindings()
	{
		Container.BindInterfacesAndSelfTo<AppEnvironmentManager> ().AsSingle ();
	}
}
