/*
 * Installs the match-three level into the Zenject container. It reads the injected load data,
 * resolves the level data from the loaded content and overrides the level name when one was given.
 * It then binds that data and the settings asset, and binds the game rule that matches the level's
 * rule type.
 */
using UnityEngine;
using Zenject;
using Fentaza.Dreamscapes;

[CreateAssetMenu(fileName = "MatchThreeSettingInstaller", menuName = "Installers/MatchThreeSettingInstaller")]
public class MatchThreeSettingInstaller : ScriptableObjectInstaller<MatchThreeSettingInstaller>
{
    [Inject] BookKeepingMatchThreeLoadData bookKeepingMatchThreeLoadData;

    private LevelData levelData;
    public MatchThreeSetting matchThreeSetting;

    public override void InstallBindings()
    {
        if (bookKeepingMatchThreeLoadData.levelContentData == null)
        {
            Debug.LogError("No Level Data Loaded");
            // Returning here leaves the level data, the setting and any rule unbound.
            return;
        }

        levelData = LevelDataContainer.GetLevelData(bookKeepingMatchThreeLoadData.levelContentData.levelContent);

        // A null or empty loaded name keeps the name from the resolved level data.
        if (!string.IsNullOrEmpty(bookKeepingMatchThreeLoadData.levelContentData.levelName))
        {
            levelData.LevelName = bookKeepingMatchThreeLoadData.levelContentData.levelName;
        }

        Container.BindInstance(levelData);
        matchThreeSetting.SetLevelData(levelData);

        Container.BindInterfacesAndSelfTo<MatchThreeSetting>().FromInstance(matchThreeSetting).AsSingle();
        BindRule();
    }

    private void BindRule()
    {
        // Rule types other than these two bind no GameRule. In each branch, AsSingle lets the
        // interface binding and the GameRule binding share one rule instance.
        if (levelData.Rule == RuleType.LIMITED_MOVE)
        {
            Container.BindInterfacesTo<MoveLimitRule>().AsSingle();
            Container.Bind<GameRule>().To<MoveLimitRule>().AsSingle();
        }
        else if (levelData.Rule == RuleType.TIME_ATTACK)
        {
            Container.BindInterfacesTo<TimeAttackRule>().AsSingle();
            Container.Bind<GameRule>().To<TimeAttackRule>().AsSingle();
        }
    }
}
