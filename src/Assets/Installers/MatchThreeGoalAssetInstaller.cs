/*
 * Hands the inspector-assigned GoalObjectMapData asset to the container as a single instance, so
 * consumers can inject it by type.
 */
using UnityEngine;
using Zenject;

[CreateAssetMenu(fileName = "MatchThreeGoalAssetInstaller", menuName = "Installers/MatchThreeGoalAssetInstaller")]
public class MatchThreeGoalAssetInstaller : ScriptableObjectInstaller<MatchThreeGoalAssetInstaller>
{
    public GoalObjectMapData goalObjectMapData;

    public override void InstallBindings()
    {
        Container.BindInstance(goalObjectMapData).AsSingle();
    }
}
