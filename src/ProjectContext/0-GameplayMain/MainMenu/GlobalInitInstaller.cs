/*
 * Registers game-wide services and signals in one container. InstallBindings binds the start-up,
 * life and ad-life systems as singletons, runs the asset loader installer and binds the image
 * downloader. It then declares the shared signals and runs the localization, win streak and
 * win-level reward installers. Signal declaration sits in a public static method that takes a
 * DiContainer, so the same set can be declared on any container, not only this installer's.
 */
using Facebook.Unity;
using Fentaza.Dreamscapes;
using Fentaza.Dreamscapes.GlobalSignal;
using UnityEngine;
using Zenject;

public class GlobalInitInstaller : MonoInstaller<GlobalInitInstaller>
{

    public override void InstallBindings()
    {

        // BindInterfacesAndSelfTo registers each class under its own type and under every
        // interface it implements, so the container calls any Zenject lifecycle interfaces these
        // classes implement.
        Container.BindInterfacesAndSelfTo<GameIniator>().AsSingle();
        Container.BindInterfacesAndSelfTo<LifeSystem>().AsSingle();

        Container.BindInterfacesAndSelfTo<AdsLifeSystem>().AsSingle();

        // Install runs the named installer's bindings straight into this same container, so its
        // services share the global scope.
        Container.Install<AssetLoaderInstaller>();
        // ImageDownloader is bound to its own type only, as one shared instance, and not under its
        // interfaces.
        Container.Bind<ImageDownloader>().AsSingle();
        // The signals are declared on this installer's own container by the same static path any
        // other caller would use.
        InstallGlobalSignals(Container);

        // These three installers run after the global signals already exist in the container.
        Container.Install<LocalizationInstaller>();
        Container.Install<GlobalWinStreakInstaller>();
        Container.Install<GlobalWinLevelRewardInstaller>();
    }

    /// <summary>
    /// Declares each signal type on the container passed in, so that container can inject the
    /// signal and have it fired and listened to.
    /// </summary>
    public static void InstallGlobalSignals(DiContainer Container)
    {
        Container.DeclareSignal<CoinGetSignal>();
        Container.DeclareSignal<CoinUseSignal>();
        Container.DeclareSignal<BoosterGetSignal>();
        Container.DeclareSignal<BoosterBoughtSignal>();
        Container.DeclareSignal<InGameBoosterBoughtSignal>();
        Container.DeclareSignal<InGameBoosterUsedSignal>();
        Container.DeclareSignal<InGameBoosterActivatedSignal>();
        Container.DeclareSignal<TutorialStartSignal>();
        Container.DeclareSignal<TutorialFinishedSignal>();
        Container.DeclareSignal<IncentAdsShowSignal>();
        Container.DeclareSignal<ForceAdsShowSignal>();
        Container.DeclareSignal<QuestFinishedSignal>();
        Container.DeclareSignal<QuestFinishedPendingSignal>();
        Container.DeclareSignal<IntroCutsceneBeginSignal>();
        Container.DeclareSignal<IntroCutsceneFinishedSignal>();
        Container.DeclareSignal<RefillLiveSignal>();
        Container.DeclareSignal<IAPWindowOpenedSignal>();
        Container.DeclareSignal<IAPOfferSignal>();
        Container.DeclareSignal<EncounterIAPSignal>();
        Container.DeclareSignal<IAPSuccessSignal>();
        Container.DeclareSignal<ClickLogSignal>();
        Container.DeclareSignal<OnApplicationFocusSignal>();
        Container.DeclareSignal<OnApplicationPauseSignal>();
        Container.DeclareSignal<OnApplicationQuitSignal>();
        Container.DeclareSignal<GetRewardSignal>();
        Container.DeclareSignal<ClaimAnnouncementRewardSignal>();
        Container.DeclareSignal<AnnouncementStartSignal>();
        Container.DeclareSignal<AnnouncementClickedSignal>();
        Container.DeclareSignal<PlayerPlayMatchThreeSignal>();
        Container.DeclareSignal<InitialLoadingStartSignal>();
        Container.DeclareSignal<InitialLoadingFinishSignal>();
        Container.DeclareSignal<SplashPlayButtonClickedSignal>();
        Container.DeclareSignal<FirstDialogueStartSignal>();
        Container.DeclareSignal<LevelCheckStartSignal>();
        Container.DeclareSignal<LevelCheckResultSignal>();
        Container.DeclareSignal<LevelUpdateResultSignal>();
        Container.DeclareSignal<LevelUpdateRetrySignal>();
        Container.DeclareSignal<LevelUpdateConditionSignal>();
        Container.DeclareSignal<ConfigCheckResultSignal>();
        Container.DeclareSignal<MaxLevelReachedSignal>();
        Container.DeclareSignal<PlayOnRewardedAdsOfferedSignal>();
        Container.DeclareSignal<SaveLoadFailSignal>();
        Container.DeclareSignal<SaveLoadProgressSignal>();
        Container.DeclareSignal<SaveLoadFinishSignal>();
        Container.DeclareSignal<SaveDataCorruptSignal>();
        Container.DeclareSignal<LoginFacebookSignal>();
        // These types live in namespaces that are not imported at the top of the file, so they are
        // written with fully qualified names.
        Container.DeclareSignal<Fentaza.Dreamscapes.PeriodicChallengeSignal.LifeChangedSignal>();
        Container.DeclareSignal<Fentaza.Dreamscapes.PeriodicChallengeSignal.LevelChangedSignal>();
        Container.DeclareSignal<Fentaza.Dreamscapes.PeriodicChallengeSignal.PeriodicChallengeClaimRewardSignal>();
        Container.DeclareSignal<Fentaza.Dreamscapes.PeriodicChallengeSignal.PeriodicChallengeFinishedSignal>();
        Container.DeclareSignal<Fentaza.Dreamscapes.PeriodicChallengeSignal.PeriodicLevelCheckSignal>();
        Container.DeclareSignal<Fentaza.Dreamscapes.PeriodicChallengeSignal.PeriodicLevelCheckResultSignal>();
        Container.DeclareSignal<Fentaza.Dreamscapes.PeriodicChallengeSignal.PeriodicLevelUpdateConditionSignal>();
        Container.DeclareSignal<Fentaza.Dreamscapes.EnvironmentSignal.ChangeDecorationSignal>();
        Container.DeclareSignal<Fentaza.Dreamscapes.MatchThreeSignal.EndPlaySignal>();
        Container.DeclareSignal<BoosterRewardedAdsSelectedSignal>();
        Container.DeclareSignal<BoosterRewardedAdsWatchSuccessfulSignal>();
        Container.DeclareSignal<ClaimDailyRewardSignal>();
        Container.DeclareSignal<PurchaseDailyDealSignal>();
        Container.DeclareSignal<SendSocialEventSignal>();
        Container.DeclareSignal<ReceiveSocialEventSignal>();
        Container.DeclareSignal<ClaimLifeSignal>();
        Container.DeclareSignal<AnalyticsEventFireSignal>();

    }

}
