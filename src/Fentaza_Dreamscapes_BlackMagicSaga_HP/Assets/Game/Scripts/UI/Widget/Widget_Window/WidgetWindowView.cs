/*
 * Builds the widget rows on screen. Clearing destroys every child of each container. Filling
 * instantiates one prefab per widget through the Zenject container and parents it under a
 * container chosen by widget type. Separate methods add the rewarded-ads, lives-inbox and
 * daily-deal widgets into fixed containers. Indices 0 and 1 are used directly, so
 * widgetLayoutElementContainer needs at least two entries.
 */
using UnityEngine;
using UnityEngine.UI;
using Fentaza.Dreamscapes;
using UniRx;
using Fentaza.Dreamscapes.UI;
using System.Collections.Generic;
using Zenject;

public class WidgetWindowView: PrefabBasedMono
{
    [Inject]
    private DiContainer container;

    [Inject]
    private BookKeepingSocialData bookKeepingSocialData;
    
    /// <summary>
    /// Index 0 holds reward, win-streak and rewarded-ads widgets; index 1 holds IAP offer, periodic
    /// challenge, lives-inbox and daily-deal widgets.
    /// </summary>
    public Transform[] widgetLayoutElementContainer;
    public GameObject widgetLayoutElementPrefab;
    public GameObject widgetLayoutElementRewardedAdsPrefab;
    public GameObject widgetLayoutElementPeriodicChallengePrefab;
    public GameObject widgetLayoutElementWinStreakPrefab;
    public GameObject widgetLayoutElementSocialInboxPrefab;
    public GameObject widgetLayoutElementDailyDealPrefab;
    
    public override void Reset()
    {
    }
    public void ClearWidgetViewModelData()
    {
        int section = widgetLayoutElementContainer.Length;

        for (int i = 0; i < section; i++)
        {
            // Empty slots in the array are skipped instead of throwing.
            if(widgetLayoutElementContainer[i] == null) continue;

            int childCount = widgetLayoutElementContainer[i].childCount;
            for (int j = childCount - 1; j >= 0; j--)
            {
                Destroy(widgetLayoutElementContainer[i].GetChild(j).gameObject);
            }
        }
    }
    public void SetWidgetViewModelData(List<WidgetViewModelData> data)
    {
        int count = data.Count;
        for (int i = 0; i < count; i++)
        {
            // Periodic challenges and win streaks have their own prefabs; every other type uses
            // the default prefab.
            GameObject prefab = widgetLayoutElementPrefab;
            if (data[i].widgetType == WidgetType.PERIODIC_CHALLENGE)
            {
                prefab = widgetLayoutElementPeriodicChallengePrefab;
            }
            else if (data[i].widgetType == WidgetType.WIN_STREAK_REWARD)
            {
                prefab = widgetLayoutElementWinStreakPrefab;
            }

            // Instantiating through the DiContainer fills the new controller's [Inject] fields
            // before SetWidgetViewModelData uses them.
            var element = container.InstantiatePrefab(prefab).GetComponent<WidgetLayoutElementViewController>();

            // Types that no case below matches keep container 0.
            Transform parentContainer = widgetLayoutElementContainer[0];
            switch (data[i].widgetType)
            {
                case WidgetType.REWARD:
                case WidgetType.WIN_STREAK_REWARD:
                    parentContainer = widgetLayoutElementContainer[0];
                    break;
                case WidgetType.IAP_OFFER:
                case WidgetType.PERIODIC_CHALLENGE:
                    parentContainer = widgetLayoutElementContainer[1];
                    break;

            }


            // Passing false keeps the prefab's local layout relative to its new parent instead of
            // keeping its world position.
            element.transform.SetParent(parentContainer, false);
            element.SetWidgetViewModelData(data[i]);
        }

    }

    public void AddRewardedAdsWidget(RewardedAdsRow rewardAdsData)
    {
        if (widgetLayoutElementRewardedAdsPrefab != null)
        {
            WidgetAdsLayoutElementViewController element = container.InstantiatePrefab(widgetLayoutElementRewardedAdsPrefab).GetComponent<WidgetAdsLayoutElementViewController>();

            element.transform.SetParent(widgetLayoutElementContainer[0], false);
            element.SetRewardAdsData(rewardAdsData);
        }
        else
        {
            Debug.LogError("SOLLERIO Error [UI-Ads]: Widget Rewarded Ads Prefab Not Found");
        }
    }


    public void AddLivesInboxWidget()
    {
        WidgetLivesLayoutElementViewController element = container.InstantiatePrefabForComponent<WidgetLivesLayoutElementViewController>(
            widgetLayoutElementSocialInboxPrefab);

        element.transform.SetParent(widgetLayoutElementContainer[1], false);

    }
    
    public void AddDailyDealWidget()
    {
        if (widgetLayoutElementDailyDealPrefab != null)
        {
            WidgetDailyDealLayoutElementViewController element = container.InstantiatePrefab(widgetLayoutElementDailyDealPrefab)
                .GetComponent<WidgetDailyDealLayoutElementViewController>();

            element.transform.SetParent(widgetLayoutElementContainer[1], false);
        }
        else
        {
            Debug.LogError("SOLLERIO Error [UI-Daily Deal]: Widget Daily Deal Prefab Not Found");
        }
    }
}
