/*
 * Wires the match-three scene into its Zenject container. It binds the main camera under an id,
 * declares the scene's signals, and registers the input, data, board, pool, controller, gameplay,
 * support and effect types, each as one shared instance. InstallBindings is the only entry point
 * and calls the private helpers in a fixed sequence; they share nothing but Container. Apart from
 * the camera lookup and the coroutine manager's GameObject, objects are created by the container
 * when first resolved, not here.
 */
using UnityEngine;
using Zenject;
using Fentaza.Dreamscapes;
using DG.Tweening;
using MatchThreeSignal = Fentaza.Dreamscapes.MatchThreeSignal;

public class MatchThreeInstaller : MonoInstaller<MatchThreeInstaller>
{
    /// <summary>
    /// Zenject injects installers before calling InstallBindings, so this value must come from a
    /// binding that already exists then, not from one made below.
    /// </summary>
    [Inject] Fentaza.Dreamscapes.BookKeepingMatchThreeLoadData bookKeepingMatchThreeLoadData;

    public override void InstallBindings()
    {
        // Camera.main is read now, during installation, so the bound camera is whichever one is
        // tagged MainCamera at that moment; consumers must request it with the "MainCamera" id.
        Container.Bind<Camera>().WithId("MainCamera").FromInstance(Camera.main).AsSingle();

        // BindInterfacesAndSelfTo with AsSingle gives one instance per container, resolvable as
        // its own type and as each interface it implements; this is how Zenject finds
        // IInitializable or ITickable implementers to drive.
        Container.BindInterfacesAndSelfTo<PlayerInputController>().AsSingle();
        // Install runs InjectContainerInstaller's bindings into this same container immediately,
        // before the signal declarations that follow.
        Container.Install<InjectContainerInstaller>();
        // These calls declare signal types rather than bind objects; by default a SignalBus raises
        // an error when a type with no declaration is fired or subscribed to.
        InstallSignal();
        InstallAdditionalSignals();
        Container.BindInterfacesAndSelfTo<MatchThreeDataInitiator>().AsSingle();
        Container.BindInterfacesAndSelfTo<MatchThreePostStartManager>().AsSingle();
        Container.BindInterfacesAndSelfTo<MatchThreePostWinManager>().AsSingle();
        Container.BindInterfacesAndSelfTo<GameController>().AsSingle();
        Container.BindInterfacesAndSelfTo<MatchThreeBoard>().AsSingle();
        Container.BindInterfacesAndSelfTo<BoardPool>().AsSingle();
        Container.BindInterfacesAndSelfTo<SmartBombController>().AsSingle();
        InstallAllSystems();
        InstallSupportSystems();
        InstallMatchThreeEffectSystems();
        Container.BindInterfacesAndSelfTo<MatchThreeGoalController>().AsSingle();
        Container.BindInterfacesAndSelfTo<GameMechanicController>().AsSingle();
    }

    private void InstallAllSystems()
    {
        // Unlike the other bindings, this builds a GameObject at install time. The object has no
        // parent, so it sits at the scene root, and its CoroutineManager component is bound as the
        // single instance.
        Container.BindInstance(new GameObject("Coroutine Manager").AddComponent<CoroutineManager>()).AsSingle();

        Container.BindInterfacesAndSelfTo<TileSpawnerSystem>().AsSingle();
        Container.BindInterfacesAndSelfTo<SolutionCheckerSystem>().AsSingle();
        Container.BindInterfacesAndSelfTo<BonusBombSystem>().AsSingle();
        Container.BindInterfacesAndSelfTo<ReshuffleSystem>().AsSingle();
        Container.BindInterfacesAndSelfTo<MatchThreeRunningSystem>().AsSingle();
        // Nested installer that adds the chocolate tile, hoppler and special entity initiator
        // bindings to this container.
        Container.Install<MatchThreeSpecialEntityInstaller>();
        Container.BindInterfacesAndSelfTo<MatchThreeBoardIniatorSystem>().AsSingle();
        Container.BindInterfacesAndSelfTo<MatchThreeBoardBorderIniatorSystem>().AsSingle();
        Container.BindInterfacesAndSelfTo<MatchThreeExplosionPoolIniator>().AsSingle();
        Container.BindInterfacesAndSelfTo<BoosterSystem>().AsSingle();
        Container.BindInterfacesAndSelfTo<BoosterViewSystem>().AsSingle();
        Container.BindInterfacesAndSelfTo<WinSystem>().AsSingle();
        Container.BindInterfacesAndSelfTo<LoseSystem>().AsSingle();
        Container.BindInterfacesAndSelfTo<QuitSystem>().AsSingle();
        Container.BindInterfacesAndSelfTo<AdviceSystem>().AsSingle();
        Container.BindInterfacesAndSelfTo<MatchThreeCostController>().AsSingle();
        Container.BindInterfacesAndSelfTo<HammerSuggestionSystem>().AsSingle();
        Container.BindInterfacesAndSelfTo<BombComboEffectManager>().AsSingle();
        Container.BindInterfacesAndSelfTo<SkipSugarRushSystem>().AsSingle();
    }

    /// <summary>
    /// Declares the signals for picks, moves, goals, tiles, sugar rush, reshuffle, turns, grid and
    /// game state. Most are nested in MatchThreeSignal through the alias above; the rest are named
    /// directly.
    /// </summary>
    private void InstallSignal()
    {
        Container.DeclareSignal<PlayerPickSignal>();
        Container.DeclareSignal<PlayerMoveSignal>();
        Container.DeclareSignal<MatchThreeSignal.GoalRefreshSignal>();
        Container.DeclareSignal<MatchThreeSignal.PlayerFirstMoveSignal>();
        Container.DeclareSignal<MatchThreeSignal.PlayerLoseSignal>();
        Container.DeclareSignal<MatchThreeSignal.PlayOnTriggerSignal>();
        Container.DeclareSignal<MatchThreeSignal.PlayOnSelectedSignal>();
        Container.DeclareSignal<MatchThreeSignal.AddBonusMoveSignal>();
        Container.DeclareSignal<MatchThreeSignal.UseBoosterRvSignal>();
        Container.DeclareSignal<MatchThreeSignal.TileSpawnedSignal>();
        Container.DeclareSignal<MatchThreeSignal.TileHpChangedSignal>();
        Container.DeclareSignal<MatchThreeSignal.TileDespawnedSignal>();
        Container.DeclareSignal<MatchThreeSignal.TileDecorationDespawnedSignal>();
        Container.DeclareSignal<MatchThreeSignal.TileGatherSignal>();
        Container.DeclareSignal<MatchThreeSignal.TilePickedSignal>();
        Container.DeclareSignal<MatchThreeSignal.EntityDespawnedSignal>();
        Container.DeclareSignal<MatchThreeSignal.SugarRushBeginSignal>();
        Container.DeclareSignal<MatchThreeSignal.SugarRushEndSignal>();
        Container.DeclareSignal<EndTurnSignal>();
        Container.DeclareSignal<RuleLimitChanged>();
        Container.DeclareSignal<GameStateBeforeSignal>();
        Container.DeclareSignal<GameStateSignal>();
        Container.DeclareSignal<MatchThreeSignal.ReshuffleBeginSignal>();
        Container.DeclareSignal<MatchThreeSignal.ReshuffleEndSignal>();
        Container.DeclareSignal<MatchThreeSignal.BonusCoinSpawnedSignal>();
        Container.DeclareSignal<MatchThreeSignal.HammerSuggestionSignal>();
        Container.DeclareSignal<MatchThreeSignal.BombComboExecutedSignal>();
        Container.DeclareSignal<MatchThreeSignal.InitBoosterSpawnedSignal>();
        Container.DeclareSignal<GridSignal>();
        Container.DeclareSignal<GoalObjectSignal>();
        Container.DeclareSignal<MatchThreeSignal.MatchThreeObjectDespawnedSignal>();
        Container.DeclareSignal<TutorialEndSignal>();
    }

    private void InstallAdditionalSignals()
    {
        Container.DeclareSignal<MatchThreeSignal.BombSpawnedSignal>();
        Container.DeclareSignal<MatchThreeSignal.ExplosiveTileSpawnedSignal>();
        Container.DeclareSignal<MatchThreeSignal.BombDespawnedSignal>();
        Container.DeclareSignal<MatchThreeSignal.BuyPlayOnSignal>();
        Container.DeclareSignal<MatchThreeSignal.MatchThreeTutorialSequenceStartSignal>();
        Container.DeclareSignal<MatchThreeSignal.MatchThreeTutorialSequenceFinishedSignal>();
        Container.DeclareSignal<MatchThreeSignal.AdviceBoosterTriggeredSignal>();
        Container.DeclareSignal<MatchThreeSignal.AdviceBoosterResponseSignal>();
    }

    /// <summary>
    /// Achievement and reward systems, bound after the core gameplay systems from
    /// InstallAllSystems.
    /// </summary>
    private void InstallSupportSystems()
    {
        Container.BindInterfacesAndSelfTo<MatchThreeSceneAchievementSystem>().AsSingle();
        Container.BindInterfacesAndSelfTo<MatchThreeWinStreakRewardSystem>().AsSingle();
        Container.BindInterfacesAndSelfTo<MatchThreeWinLevelRewardSystem>().AsSingle();
        Container.BindInterfacesAndSelfTo<LoadoutBonusRewardSystem>().AsSingle();
    }

    private void InstallMatchThreeEffectSystems()
    {
        // ExplosionForceSignal is declared here, next to the ExplosionForce binding, rather than
        // in InstallSignal.
        Container.DeclareSignal<ExplosionForceSignal>();
        Container.BindInterfacesAndSelfTo<ExplosionForce>().AsSingle();
        Container.BindInterfacesAndSelfTo<MatchThreeTilePickHandler>().AsSingle();
        Container.BindInterfacesAndSelfTo<MatchThreeTileMatchViewController>().AsSingle();
        Container.BindInterfacesAndSelfTo<MatchThreeComboViewController>().AsSingle();
        Container.BindInterfacesAndSelfTo<TileAudioEffectOnSpawnPlayer>().AsSingle();
    }
}
