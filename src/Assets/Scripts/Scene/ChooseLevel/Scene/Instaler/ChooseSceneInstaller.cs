/*
 * Zenject scene installer for the choose-level scene that binds nothing.
 */
using UnityEngine;
using Zenject;

public class ChooseSceneInstaller : MonoInstaller<ChooseSceneInstaller> {

	public override void InstallBindings() {
		
	}
}
