/*
 * Scene-level Zenject installer for the environment: it runs the patch-system and initial-load
 * installers, declares the environment signals, binds the environment's managers and controllers
 * as scene singletons, and binds the inspector-assigned scene settings so their consumers receive
 * them by type. Types bound with BindInterfacesAndSelfTo are also registered under their
 * interfaces, which is how Zenject drives their IInitializable and IDisposable hooks, for example
 * DecorationsManager's Initialize.
 */
using UnityEngine;
using Zenject;

using Fentaza.Dreamscapes.Environment.UI;
// using Fentaza.Dreamscapes.Npc;

namespace Fentaza.Dreamscapes.Environment
{
    public class EnvironmentInstaller : MonoInstaller
    {
        /// <summary>
        /// Serialized on the installer component; each member is bound by its own type in
        /// InstallSettings.
        /// </summary>
        [SerializeField] private Settings settings;

        public override void InstallBindings()
        {
            PatchSystemInstaller.Install(Container);

            InitialLoadInstaller.InstallInitialLoadSignal(Container);

            DeclareSignals();

            InstallEnvironment();
            InstallSettings();
            InstallSupportBindings();
        }

        private void InstallEnvironment()
        {
            var go = new GameObject("RootMonobehaviourInjection");
            
            // One AsyncProcessor component on a new GameObject grouped under "SceneContext";
            // DecorationsManager runs its initialization coroutine on it.
            Container.Bind<AsyncProcessor>().FromNewComponentOnNewGameObject().UnderTransformGroup("SceneContext").AsSingle();
            
            Container.Bind<EnvironmentStateFactory>().AsSingle();
            Container.BindInterfacesAndSelfTo<EnvironmentStateHandler>().AsSingle();

            Container.Bind<AreasManager>().AsSingle();
            Container.Bind<AreaLockController>().AsSingle();
            // Bound with its interfaces so Zenject calls Initialize at scene start and Dispose at
            // teardown.
            Container.BindInterfacesAndSelfTo<DecorationsManager>().AsSingle();
            Container.BindInterfacesAndSelfTo<DecorateEditController>().AsSingle();
            // Plain singleton; its cinematic target field is resolved by the id "CinematicTarget",
            // not by type alone.
            Container.Bind<DecorationUtils>().AsSingle();
            Container.BindInterfacesAndSelfTo<InteractableController>().AsSingle();

            Container.BindInterfacesAndSelfTo<EnvironmentController>().AsSingle();
            Container.BindInterfacesAndSelfTo<NewCinematicsController>().AsSingle();
            Container.Bind<NewTransitionsController>().AsSingle();

            Container.BindInterfacesAndSelfTo<EnvironmentQuestController>().AsSingle();
            
            Container.BindInterfacesAndSelfTo<NpcsQuestManager>().AsSingle();
            // Two separate NpcsController instances told apart only by id, so consumers must
            // inject with Id "Game" or "Cinematics".
            Container.Bind<NpcsController>().WithId("Game").AsSingle();
            Container.Bind<NpcsController>().WithId("Cinematics").AsSingle();

            Container.BindInterfacesAndSelfTo<ParticlesController>().AsSingle();

            Container.BindInterfacesAndSelfTo<EnvironmentTutorialController>().AsSingle();
            Container.BindInterfacesAndSelfTo<EnvironmentBoosterTutorialListener>().AsSingle();
            Container.BindInterfacesAndSelfTo<AnalyticsDecorationEventListener>().AsSingle();
            
        }

        private void InstallSettings()
        {
            // BindInstance registers by concrete type, so each settings type here must be unique;
            // DecorationsManager's constructor receives DecorationsManagerSceneSettings this way.
            Container.BindInstance(settings.AreaManagerSceneSettings);
            Container.BindInstance(settings.DecorationsManagerSceneSettings);
            Container.BindInstance(settings.StateDecorateSceneSettings);
            Container.BindInstance(settings.CinematicsControllerSceneSettings);
            Container.BindInstance(settings.SceneParticlesControllerSettings);
            Container.BindInstance(settings.EnvironmentTutorialControllerSceneSettings);
            Container.BindInstance(settings.EnvironmentBoosterTutorialListenerSceneSettings);
        }

        private void DeclareSignals()
        {
            // Signals must be declared in the container before they can be fired or subscribed.
            Container.DeclareSignal<SignalPlayerMovement>();

            Container.DeclareSignal<EnvironmentTutorialSignals.SignalOnTriggerSequence>();
            Container.DeclareSignal<EnvironmentTutorialSignals.SignalOnTriggerStep>();
            Container.DeclareSignal<EnvironmentTutorialSignals.SignalTriggerTutorialStep>();

            Container.DeclareSignal<EnvironmentSignal.DecorateEditSignal>();
            Container.DeclareSignal<EnvironmentSignal.DecorateStateBeginSignal>();
            Container.DeclareSignal<EnvironmentSignal.DecorateStateFinishSignal>();
            Container.DeclareSignal<EnvironmentSignal.DecorateBeginSignal>();
            Container.DeclareSignal<EnvironmentSignal.RewardDaySignal>();
        }

        private void InstallSupportBindings()
        {
            Container.BindInterfacesAndSelfTo<EnvironmentSceneAchievementSystems>().AsSingle();
        }

        [System.Serializable]
        public class Settings
        {
            public AreasManager.SceneSettings AreaManagerSceneSettings;
            public DecorationsManager.SceneSettings DecorationsManagerSceneSettings;
            public EnvironmentStateDecorate.SceneSettings StateDecorateSceneSettings;
            public NewCinematicsController.SceneSettings CinematicsControllerSceneSettings;
            public ParticlesController.SceneSettings SceneParticlesControllerSettings;
            public EnvironmentTutorialController.SceneSettings EnvironmentTutorialControllerSceneSettings;
            public EnvironmentBoosterTutorialListener.SceneSettings EnvironmentBoosterTutorialListenerSceneSettings;
        }
    }
}
