/*
 * Binds three inspector-assigned data objects, the match-three assets, the bomb combo collection
 * and the audio data, each as a single instance that consumers can inject by type.
 */
using UnityEngine;
using Zenject;

[CreateAssetMenu(fileName = "MatchThreeAssetsInstaller", menuName = "Installers/MatchThreeAssetsInstaller")]
public class MatchThreeAssetsInstaller : ScriptableObjectInstaller<MatchThreeAssetsInstaller>
{
    public MatchThreeAssets matchThreeAssets;
    public MatchThreeBombComboDataCollection bombComboDataCollection;
    public MatchThreeAudioData matchThreeAudioData;

    public override void InstallBindings()
    {
        Container.BindInstance(matchThreeAssets).AsSingle();
        Container.BindInstance(bombComboDataCollection).AsSingle();
        Container.BindInstance(matchThreeAudioData).AsSingle();
    }
}
