/*
 * Zenject installer that binds the two inspector-assigned debug objects as single instances, so
 * they can be injected elsewhere.
 */
using Fentaza.Dreamscapes;
using UnityEngine;
using Zenject;

public class CheatInstaller : MonoInstaller<CheatInstaller>
{
	public override void InstallBindings()
	{
		Container.Bind<SRDebuggerCheatMediator>().FromInstance( cheatMediatorPrefab ).AsSingle();
		Container.Bind<TempCheatScript>().FromInstance( cheatScript ).AsSingle();
	}

	public SRDebuggerCheatMediator cheatMediatorPrefab;

	public TempCheatScript cheatScript;
}
