/*
 * Hands the inspector-assigned GoalSpriteMapData asset to the container as a single instance, so
 * consumers can inject it by type.
 */
using UnityEngine;
using Zenject;

[CreateAssetMenu(fileName = "MatchThreeGlobalAssetInstaller", menuName = "Installers/MatchThreeGlobalAssetInstaller")]
public class MatchThreeGlobalAssetInstaller : ScriptableObjectInstaller<MatchThreeGlobalAssetInstaller>
{
    public GoalSpriteMapData goalObjectMapData;

    public override void InstallBindings()
    {
        Container.BindInstance(goalObjectMapData).AsSingle();
    }
}
