/*
 * Keeps the widget window in step with bookKeepingLoadData.widgetList. After a first build at
 * Start, it rebuilds the whole window whenever the list's count changes or a login event fires.
 * Each rebuild clears the view and then adds the rewarded-ads widgets, the daily deal, the listed
 * widgets and finally the lives inbox. Because each widget is appended to its container, earlier
 * additions come first within that container.
 */
using UnityEngine;
using Fentaza.Dreamscapes;
using UniRx;
using Fentaza.Dreamscapes.UI;
using System;
using System.Collections.Generic;
using System.Linq;
using Zenject;

[RequireComponent(typeof(WidgetWindowView))]
public class WidgetWindowViewController : MonoBehaviour
{
    [Inject]
    private BookKeepingLoadData bookKeepingLoadData;

    [Inject]
    private AdsMainMenuSystem _adsMainMenuSystem;

    [Inject]
    private GameEconomyConfig gameEconomyConfig;
    
    [Inject]
    private BookKeepingDailyDealData bookKeepingDailyDealData;
    
    List<WidgetViewModelData> widgetViewModelDataList;

    WidgetWindowView _widgetWindowView;
    CompositeDisposable disposables;

    void Awake()
    {
        _widgetWindowView = GetComponent<WidgetWindowView>();
        disposables = new CompositeDisposable();
    }

    void Start()
    {
        RefreshWidgetViewModelData(0);
        // Only changes in count trigger a rebuild, so replacing an item in place leaves the window
        // as it is.
        bookKeepingLoadData.widgetList.ObserveCountChanged()
        .Subscribe(RefreshWidgetViewModelData)
        .AddTo(disposables);

        Fentaza.Auth.TTAuth.OnLoginE += HandleOnLogin;
    }
    void OnDestroy()
    {
        // Disposing ends the list subscription. The static login handler is also removed so that
        // it no longer calls into this object.
        disposables.Dispose();
        Fentaza.Auth.TTAuth.OnLoginE -= HandleOnLogin;
    }
    void HandleOnLogin()
    {
        RefreshWidgetViewModelData(0);
    }
    /// <summary>
    /// The count argument is ignored; callers pass 0 only to fit the subscriber's signature.
    /// </summary>
    void RefreshWidgetViewModelData(int count)
    {
        _widgetWindowView.ClearWidgetViewModelData();
        TryToAddRewardedAdsWidget();
        TryToAddDailyDealWidget();
        SetWidgetViewModelData(bookKeepingLoadData.widgetList.ToList());
        TryToAddLivesInboxWidget();
    }
    public void SetWidgetViewModelData(List<WidgetViewModelData> data)
    {
        widgetViewModelDataList = data;
        _widgetWindowView.SetWidgetViewModelData(data);
    }

    public void TryToAddRewardedAdsWidget()
    {
        // One ads widget is added for each config row whose ID passes CheckValidShowAds; zero rows
        // add none.
        int size = gameEconomyConfig.RewardedAdsCurrencyConstant.Count;
        for (int i = 0; i < size; i++)
        {
            if (_adsMainMenuSystem.CheckValidShowAds((string)gameEconomyConfig.RewardedAdsCurrencyConstant[i].ID))
            {
                _widgetWindowView.AddRewardedAdsWidget(gameEconomyConfig.RewardedAdsCurrencyConstant[i]);
            }
        }
    }
    public void TryToAddLivesInboxWidget()
    {
        if(Fentaza.Singleton<Fentaza.Auth.TTAuth>.Instance.IsFacebookLoggedIn)
            _widgetWindowView.AddLivesInboxWidget();
    }
    public void TryToAddDailyDealWidget()
    {
        if (bookKeepingDailyDealData.IsDailyDealValid)
        {
            _widgetWindowView.AddDailyDealWidget();
        }
    }
}
