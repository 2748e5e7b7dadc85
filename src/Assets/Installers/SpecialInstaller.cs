/*
 * Binds the three inspector-assigned setting and asset objects into the Zenject container and
 * registers the gameplay tutorial manager.
 */
using UnityEngine;
using Zenject;
using DG.Tweening;

[CreateAssetMenu(fileName = "SpecialInstaller", menuName = "Installers/SpecialInstaller")]
public class SpecialInstaller : ScriptableObjectInstaller<SpecialInstaller>
{
    public MatchThreeSpecialSetting specialSetting;
    public MatchThreeSpecialAsset specialAsset;
    public MatchThreeSpecialUISetting matchThreeSpecialUISetting;

    public override void InstallBindings()
    {
        Container.BindInstance(specialSetting);
        Container.BindInstance(specialAsset);
        Container.BindInstance(matchThreeSpecialUISetting);
        // AsSingle means requests for the manager's type or any of its interfaces all receive one
        // shared instance.
        Container.BindInterfacesAndSelfTo<GameplayTutorialManager>().AsSingle();
    }
}
