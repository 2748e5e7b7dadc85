/*
 * Holds serialized special-effect assets, including combo text entries picked by combo count. It
 * also defines an installer that binds the chocolate tile, hoppler and special entity initiator
 * systems as single instances.
 */
using System.Collections.Generic;
using Fentaza.Dreamscapes.UI;
using UnityEngine;
using Zenject;
using Array = System.Array;
using System.Linq;

[System.Serializable]
public class MatchThreeSpecialAsset
{
    public GameObject spawnInitBoosterEffect;
    public GameObject winStreakEffectPrefab;
    public WindowStruct confirmWinStreakLoseConfirmWindow;

    //BombComboEffect
    public List<MatchThreeComboTextEffectData> matchThreeComboTextEffectDataList;

    /// <summary>
    /// Makes the list non-null for instances created in code, so the lookup below can filter it
    /// straight away.
    /// </summary>
    public MatchThreeSpecialAsset()
    {
        matchThreeComboTextEffectDataList = new List<MatchThreeComboTextEffectData>();
    }
    
    /// <summary>
    /// Returns the entry with the highest comboNeeded that does not exceed currentCombo. With
    /// thresholds 3, 5 and 8 and a combo of 6, entries 3 and 5 qualify and 5 wins. Below every
    /// threshold it returns null, and on tied thresholds Find returns the first in list order.
    /// </summary>
    public MatchThreeComboTextEffectData GetMatchThreeComboTextEffectData(int currentCombo)
    {
        var matchedData = matchThreeComboTextEffectDataList
            .FindAll(x => currentCombo >= x.comboNeeded);

        if (matchedData != null && matchedData.Count > 0)
        {
            int maxComboNeeded = matchedData.Max(x => x.comboNeeded);
            return matchedData.Find(x => x.comboNeeded.Equals(maxComboNeeded));
        }

        return null;
    }
}

public class MatchThreeSpecialEntityInstaller : Installer<MatchThreeSpecialEntityInstaller>
{
    public override void InstallBindings()
    {
        Container.BindInterfacesAndSelfTo<ChocolateTileController>().AsSingle();
        Container.BindInterfacesAndSelfTo<HopplerController>().AsSingle();
        Container.BindInterfacesAndSelfTo<MatchThreeSpecialEntityInitiator>().AsSingle();
    }
}
