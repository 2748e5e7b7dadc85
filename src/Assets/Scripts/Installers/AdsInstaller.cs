/*
 * Registers the ads service, the interstitial ads service and the gameplay and main-menu ads
 * systems as single shared instances, each bound to its interfaces and its own type. It also makes
 * the IronSource settings assigned in the inspector injectable.
 */
using UnityEngine;
using Zenject;
using Newtonsoft.Json;
using UniRx;

public class AdsInstaller : MonoInstaller<AdsInstaller> {
	public AdsServiceSettings.IronSource ironSourceSettings;

	public override void InstallBindings() {
		Container.BindInterfacesAndSelfTo<Fentaza.Dreamscapes.AdsService>()
			.AsSingle();

		Container.BindInterfacesAndSelfTo<Fentaza.Dreamscapes.InterstitialAdsService>()
			.AsSingle();

		Container.BindInterfacesAndSelfTo<AdsGameplaySystem>()
			.AsSingle();

		Container.BindInterfacesAndSelfTo<AdsMainMenuSystem>()
			.AsSingle();

		Container.BindInstance(ironSourceSettings).AsSingle();
	}
}
