/*
 * A ScriptableObject installer, created from the asset menu, that binds asset-level data into the
 * container: the decoration and quest databases, each system's data settings and the reward
 * container. The decorate-edit settings are not bound themselves; they only supply the prefabs for
 * the view model, the pool manager and the edit-button factory.
 */
using UnityEngine;
using Zenject;

using Fentaza.Dreamscapes.Environment.UI;


namespace Fentaza.Dreamscapes.Environment
{
    [CreateAssetMenu(fileName = "Environment Settings", menuName = "Dreamscapes/Environment/Installers/EnvironmentSettingsInstaller")]
    public class EnvironmentSettingsInstaller : ScriptableObjectInstaller<EnvironmentSettingsInstaller>
    {
        [System.Serializable]
        public class DatabaseSettings
        {
            public DecorationDatabase DecorationDatabase => decorationDatabase;
            public QuestDatabase QuestDatabase => questDatabase;

            [SerializeField] private DecorationDatabase decorationDatabase;
            [SerializeField] private QuestDatabase questDatabase;
        }

        /// <summary>
        /// The QuestDatabase bound from here is what DecorationsManager field-injects for goal and
        /// model lookups.
        /// </summary>
        [SerializeField] private DatabaseSettings databaseSettings;

        // Local
        [SerializeField] private AreasManager.DataSettings mapDataSettings;
        [SerializeField] private EnvironmentTutorialController.DataSettings tutorialDataSettings;
        [SerializeField] private DecorationsManager.DataSettings decorationManagerSettings;
        [SerializeField] private InteractableController.DataSettings interactableControllerSettings;
        [SerializeField] private NpcsController.DataSettings npcsControllerSettings;
        [SerializeField] private PlayerMovementController.DataSettings playerMovementControllerSettings;
        [SerializeField] private NewCinematicsController.DataSettings cinematicsControllerSettings;
        [SerializeField] private EndDayRewardDataContainer endDayRewardContainer;

        /// <summary>
        /// Used only inside InstallPrefabs as a source of prefab references.
        /// </summary>
        [SerializeField] private EnvironmentStateDecorateEdit.DataSettings environmentStateDecorateEditSettings;

        public override void InstallBindings()
        {
            // SC
            Container.BindInstance(databaseSettings.DecorationDatabase);
            Container.BindInstance(databaseSettings.QuestDatabase);

            // Local
            Container.BindInstance(mapDataSettings);
            Container.BindInstance(tutorialDataSettings);
            // Supplies the DataSettings argument of DecorationsManager's constructor.
            Container.BindInstance(decorationManagerSettings);
            Container.BindInstance(interactableControllerSettings);
            Container.BindInstance(cinematicsControllerSettings);
            Container.BindInstance(playerMovementControllerSettings);
            Container.BindInstance(endDayRewardContainer);
            Container.BindInstance(npcsControllerSettings);

            InstallPrefabs();
        }

        private void InstallPrefabs()
        {
            // AsSingle from a prefab: one instance is instantiated from the prefab when first
            // resolved and then shared.
            Container.Bind<DecorateEditViewModel>().FromComponentInNewPrefab(
                environmentStateDecorateEditSettings.DecorateEditViewModelPrefab).AsSingle();

            Container.Bind<DynamicPoolManager>()
                .FromComponentInNewPrefab(environmentStateDecorateEditSettings.EnvironmentPoolManager).AsSingle();

            // Unlike the singletons above, every Create call on this factory instantiates a new
            // button from EditButtonPrefab.
            Container.BindFactory<DecorateEditButton, DecorateEditButton.Factory>()
                .FromComponentInNewPrefab(environmentStateDecorateEditSettings.EditButtonPrefab);
        }
    }
}
