/*
 * Asset-based installer, created from the Installers menu, that binds its assigned reward sprite
 * data and win streak asset settings as single instances for injection.
 */
using UnityEngine;
using Zenject;
using Fentaza.Dreamscapes;

[CreateAssetMenu(fileName = "RewardInstaller", menuName = "Installers/RewardInstaller")]
public class RewardInstaller : ScriptableObjectInstaller<RewardInstaller>
{
    public RewardSpriteData rewardSpriteData;
    public WinStreakAssetSetting winStreakAssetSetting;

    public override void InstallBindings()
    {
        Container.BindInstance(rewardSpriteData).AsSingle();
        Container.BindInstance(winStreakAssetSetting).AsSingle();
    }
}
