/*
 * Widget view for one rewarded-ad entry. While enabled it passes its button click on as
 * OnWidgetButtonClicked, and SetRewardType shows the life or coin graphic that matches the prize
 * type.
 */
using System;
using Fentaza.Dreamscapes;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

public class WidgetAdsLayoutElementView : PrefabBasedMono
{
    public event Action OnWidgetButtonClicked;

    public Button buttonWidgetAds;

    public GameObject widgetLife;
    public GameObject widgetCoin;

    public override void Reset()
    {
    }
    
    private void OnEnable()
    {
        buttonWidgetAds.onClick.AddListener(HandleOnWidgetButtonClicked);
    }

    private void OnDisable()
    {
        buttonWidgetAds.onClick.RemoveListener(HandleOnWidgetButtonClicked);
    }

    private void HandleOnWidgetButtonClicked()
    {
        OnWidgetButtonClicked?.Invoke();
    }

    public void SetRewardType(IAPPrizeType rewardType)
    {
        // Any prize type other than LIFE or COIN hides both graphics.
        widgetLife.SetActive(rewardType == IAPPrizeType.LIFE);
        widgetCoin.SetActive(rewardType == IAPPrizeType.COIN);
    }
}
