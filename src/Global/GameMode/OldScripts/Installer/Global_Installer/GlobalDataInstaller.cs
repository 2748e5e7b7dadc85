/*
 * Zenject installer asset that registers global services, configs, player data, bookkeeping data
 * and data mutators as container-wide singletons, and runs several feature installers into the
 * same container. InstallBindings calls InstallGlobalData, which splits the data bindings into
 * four public static steps. Each step takes a DiContainer, so the same bindings can go into any
 * container. BindInterfacesAndSelfTo with AsSingle makes the concrete type and each of its
 * interfaces resolve to one shared instance.
 */
using Fentaza.Dreamscapes;
using Zenject;

/// <summary>
/// CreateAssetMenu lets this asset be created from the Unity editor menu under Installers.
/// </summary>
[UnityEngine.CreateAssetMenu(fileName = "GlobalDataInstaller", menuName = "Installers/GlobalDataInstaller")]
public class GlobalDataInstaller : ScriptableObjectInstaller<GlobalDataInstaller>
{
    /// <summary>
    /// Each type is bound once per container here; binding the same type again in the same
    /// container would make resolving a single instance ambiguous.
    /// </summary>
    public override void InstallBindings()
    {
        Container.BindInterfacesAndSelfTo<PlayerDataSaveQueueManager>().AsSingle();

        InstallGlobalData(Container);
        
        Container.BindInterfacesAndSelfTo<PlayerDataEventListener>().AsSingle();

        Container.BindInterfacesAndSelfTo<LevelConfigManager>().AsSingle();
        Container.BindInterfacesAndSelfTo<LevelDataLoader>().AsSingle();

        Container.BindInterfacesAndSelfTo<LevelGoalModelLoader>().AsSingle();

        Container.BindInterfacesAndSelfTo<PlayerLevelProgressSystem>().AsSingle();
        
        Container.BindInterfacesAndSelfTo<AppEnvironmentData>().AsSingle();
   
        Container.BindInterfacesAndSelfTo<AnnouncementDateData>().AsSingle();

        // Installer<T>.Install runs that installer's bindings into this same container, so the
        // types it binds and the singletons bound here can resolve each other.
        Installer<CloudSaveInstaller>.Install(Container);

        Installer<DailyRewardSystemInstaller>.Install(Container);

        Installer<SocialSystemInstaller>.Install(Container);

        Installer<DailyDealSystemInstaller>.Install(Container);
        
        Installer<CloudDataMigrationInstaller>.Install(Container);

        // Plain Bind registers AnalyticsService only under its own type, unlike the other calls,
        // so it cannot be resolved through an interface it implements.
        Container.Bind<AnalyticsService>().AsSingle();
        Container.BindInterfacesAndSelfTo<AnalyticsEventListener>().AsSingle();
    }

    /// <summary>
    /// Runs the four data steps in a fixed sequence: settings, player data, bookkeeping, then
    /// mutators.
    /// </summary>
    public static void InstallGlobalData(DiContainer Container)
    {
        InstallGameSetting(Container);
        InstallPlayerData(Container);
        InstallBookKeepingData(Container);
        InstallMutator(Container);
    }

    /// <summary>
    /// Also pulls in the multiplier and periodic challenge installers, so calling this step alone
    /// still registers their bindings.
    /// </summary>
    public static void InstallGameSetting(DiContainer Container)
    {
        Container.BindInterfacesAndSelfTo<GameEconomyConfig>().AsSingle();
        Container.BindInterfacesAndSelfTo<GameAnalyticsConfig>().AsSingle();
        Container.BindInterfacesAndSelfTo<GameSettingManager>().AsSingle();

        Installer<MultiplierSystemInstaller>.Install(Container);

        Container.BindInterfacesAndSelfTo<GameConfigGetter>().AsSingle();
        Container.BindInterfacesAndSelfTo<RewardClaimerSystem>().AsSingle();
        Container.BindInterfacesAndSelfTo<RewardAmountClaimer>().AsSingle();
        
        //NOTE: Periodic Challenge
        Installer<PeriodicChallengeGlobalInstaller>.Install(Container);
    }

    /// <summary>
    /// The container creates each player data type through its constructor, so the fields those
    /// constructors set up are ready when first injected.
    /// </summary>
    public static void InstallPlayerData(DiContainer Container)
    {
        Container.BindInterfacesAndSelfTo<PlayerStateData>().AsSingle();
        Container.BindInterfacesAndSelfTo<PlayerBoosterData>().AsSingle();
        Container.BindInterfacesAndSelfTo<PlayerQuestData>().AsSingle();
        Container.BindInterfacesAndSelfTo<PlayerDecorationData>().AsSingle();
        Container.BindInterfacesAndSelfTo<PlayerTutorialData>().AsSingle();
        Container.BindInterfacesAndSelfTo<PlayerAudioSettingData>().AsSingle();
        Container.BindInterfacesAndSelfTo<PlayerAnalyticsData>().AsSingle();
        Container.BindInterfacesAndSelfTo<PlayerIAPData>().AsSingle();
        Container.BindInterfacesAndSelfTo<PlayerSaveMetaData>().AsSingle();

        // Periodic challenge data is bound as the list container, not per challenge, so every
        // consumer shares one list.
        Container.BindInterfacesAndSelfTo<PlayerPeriodicChallengeDataContainer>().AsSingle();
        Container.BindInterfacesAndSelfTo<PlayerDataManager>().AsSingle();
    }

    public static void InstallBookKeepingData(DiContainer Container)
    {
        Container.BindInterfacesAndSelfTo<BookKeepingDecorationData>().AsSingle();
        Container.BindInterfacesAndSelfTo<BookKeepingDialogueData>().AsSingle();
        Container.BindInterfacesAndSelfTo<BookKeepingQuestData>().AsSingle();
        Container.BindInterfacesAndSelfTo<BookKeepingPlayerData>().AsSingle();
        Container.BindInterfacesAndSelfTo<BookKeepingMatchThreeData>().AsSingle();
        Container.BindInterfacesAndSelfTo<BookKeepingMatchThreeAnalyticsData>().AsSingle();
        Container.BindInterfacesAndSelfTo<BookKeepingMatchThreeLoadData>().AsSingle();
        Container.BindInterfacesAndSelfTo<BookKeepingTutorialData>().AsSingle();
        Container.BindInterfacesAndSelfTo<BookKeepingAdsData>().AsSingle();
        Container.BindInterfacesAndSelfTo<BookKeepingIAPData>().AsSingle();
        Container.BindInterfacesAndSelfTo<BookKeepingAnalyticsData>().AsSingle();
        Container.BindInterfacesAndSelfTo<BookKeepingMiscData>().AsSingle();
        Container.BindInterfacesAndSelfTo<BookKeepingLoadData>().AsSingle();
        Container.BindInterfacesAndSelfTo<BookKeepingRewardData>().AsSingle();
        Container.BindInterfacesAndSelfTo<BookKeepingUiData>().AsSingle();
    }

    /// <summary>
    /// Binds ten mutator singletons, named after the player data types bound in InstallPlayerData.
    /// </summary>
    public static void InstallMutator(DiContainer Container)
    {
        Container.BindInterfacesAndSelfTo<PlayerStateDataMutator>().AsSingle();
        Container.BindInterfacesAndSelfTo<PlayerBoosterDataMutator>().AsSingle();
        Container.BindInterfacesAndSelfTo<PlayerQuestDataMutator>().AsSingle();
        Container.BindInterfacesAndSelfTo<PlayerDecorationDataMutator>().AsSingle();
        Container.BindInterfacesAndSelfTo<PlayerTutorialDataMutator>().AsSingle();
        Container.BindInterfacesAndSelfTo<PlayerAudioSettingDataMutator>().AsSingle();
        Container.BindInterfacesAndSelfTo<PlayerAnalyticsDataMutator>().AsSingle();
        Container.BindInterfacesAndSelfTo<PlayerIAPDataMutator>().AsSingle();
        Container.BindInterfacesAndSelfTo<PlayerSaveMetaDataMutator>().AsSingle();
        
        Container.BindInterfacesAndSelfTo<PlayerPeriodicChallengeDataMutator>().AsSingle();
    }
}
