/*
 * Resolves the level model for the player's current periodic challenge and binds it in the
 * container, then binds the menu initiator already in the scene as a single instance.
 */
using UnityEngine;
using Zenject;
using Fentaza.Dreamscapes;
public class PeriodicChallengeInstaller : MonoInstaller<PeriodicChallengeInstaller>
{
    [Inject]
    private PlayerPeriodicChallengeDataMutator playerPeriodicChallengeDataMutator;
    [Inject]
    private PeriodicChallengeSystem periodicChallengeSystem;
    [Inject]
    private LevelDataLoader levelDataLoader;
    [Inject]
    private LevelGoalModelLoader levelGoalModelLoader;

    public override void InstallBindings()
    {
        var periodicChallengeData = playerPeriodicChallengeDataMutator.GetPeriodicChallengeData(periodicChallengeSystem.CurrentChallengeID);

        // The stored level is 1-based, so level 3 gives index 2.
        int indexLevelTemp = (int)periodicChallengeData.level.Value - 1;
        // Clamps to the last entry: with MaxLevel 5, level 7 gives index 6, which is reset to 4.
        if (indexLevelTemp >= periodicChallengeSystem.CurrentPeriodicChallengeData.periodicChallengeData.MaxLevel)
        {
            indexLevelTemp = periodicChallengeSystem.CurrentPeriodicChallengeData.periodicChallengeData.MaxLevel - 1;
        }

        LevelGoalModel lvlModel = levelGoalModelLoader.GetLevelFromLevelID(periodicChallengeSystem.CurrentPeriodicChallengeData.periodicChallengeData.levelRewardData[indexLevelTemp].levelID);
        Container.BindInstance(lvlModel);

        // Takes the component found in the scene hierarchy rather than creating a new one.
        Container.BindInterfacesAndSelfTo<PeriodicChallengeMenuIniator>().FromComponentInHierarchy().AsSingle();
    }
}
