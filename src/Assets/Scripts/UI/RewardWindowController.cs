/*
 * Bridges shared reward bookkeeping data to the reward window view. While the component is enabled
 * it subscribes to the reward title, to count changes of the reward list and to the blocker flag,
 * and forwards each of them to RewardWindowView. It also turns the view's tap-to-continue into a
 * pop of the active UI state. All subscriptions go into one CompositeDisposable that is cleared on
 * disable, so each enable starts with a fresh set.
 */
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Linq;
using Fentaza.Dreamscapes;
using Fentaza.Dreamscapes.UI;
using UniRx;
using UnityEngine;
using Zenject;

[RequireComponent(typeof(RewardWindowView))]
public class RewardWindowViewController : MonoBehaviour
{
    [Inject]
    private UIEvent _UIEvent = null;

    [Inject]
    private BookKeepingRewardData bookKeepingRewardData = null;
    
    #region Fields
    private RewardWindowView rewardWindowView = null;
    private CompositeDisposable disposables = default(CompositeDisposable);
    #endregion Fields

    #region Component Events
    private void Awake()
    {
        rewardWindowView = GetComponent<RewardWindowView>();
        disposables = new CompositeDisposable();
    }
    private void OnEnable()
    {
        rewardWindowView.OnTapToContinueClicked += RewardWindowView_OnTapToContinueClicked;
        bookKeepingRewardData.rewardTitle.Subscribe((obj) =>
        {
            SetRewardTitle(obj);
        }).AddTo(disposables);

        // A rebuild runs only when the item count changes, and it copies the whole current
        // collection each time.
        bookKeepingRewardData.rewardViewData.ObserveCountChanged().Subscribe((obj) =>
        {

            SetRewardList(bookKeepingRewardData.rewardViewData.ToList());
        }).AddTo(disposables);
        bookKeepingRewardData.rewardBlockerEnabled.Subscribe(SetBlockerEnabled).AddTo(disposables);

    }


    private void OnDisable()
    {
        rewardWindowView.OnTapToContinueClicked -= RewardWindowView_OnTapToContinueClicked;
        // Clear disposes every subscription but keeps the container usable for the next OnEnable.
        disposables.Clear();
    }
    #endregion Component Events

    #region Listeners
    private void RewardWindowView_OnTapToContinueClicked()
    {
        _UIEvent.TriggerChangeActiveState(EnumButtonBehavior.PopState);
    }
    #endregion Listeners

    #region Set UI
    public void SetRewardTitle(string title)
    {
        rewardWindowView.SetTitle(title);
    }

    public void SetRewardList(List<IRewardViewData> rewardList)
    {
        // Through the subscription made in OnEnable, this flag reaches SetBlockerEnabled, so every
        // list rebuild also shows the tap-to-continue button.
        bookKeepingRewardData.rewardBlockerEnabled.Value = true;
        rewardWindowView.SetRewardList(rewardList);

    }

    public void SetBlockerEnabled(bool enabled)
    {
        rewardWindowView.SetBlockerEnabled(enabled);
    }
    #endregion
}
