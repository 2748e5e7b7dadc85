/*
 * Booster rewarded-ad window view that passes clicks from its close, OK and cancel buttons to
 * three events a controller subscribes to. It also fills the offered-bonus slot with one bonus
 * element. Button listeners are added on enable and removed on disable, so clicks are only passed
 * on while the object is active.
 */
using System;
using Fentaza.Dreamscapes;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

public class WatchAdsBoosterWindowView : PrefabBasedMono
{
    [Inject] private DiContainer _container;

    public event Action onButtonCloseClicked;
    public event Action onButtonOkClicked;
    public event Action onButtonCancelClicked;
    public Button buttonClose;
    public Button buttonOK;
    public Button buttonCancel;

    public Transform offeredBonus;
    public GameObject boosterRvBonusPrefab;

    public override void Reset()
    {
    }

    private void OnEnable()
    {
        buttonClose.onClick.AddListener(HandleCloseButtonClicked);
        buttonOK.onClick.AddListener(HandleOkButtonClicked);
        buttonCancel.onClick.AddListener(HandleCancelButtonClicked);
    }

    private void OnDisable()
    {
        buttonClose.onClick.RemoveListener(HandleCloseButtonClicked);
        buttonOK.onClick.RemoveListener(HandleOkButtonClicked);
        buttonCancel.onClick.RemoveListener(HandleCancelButtonClicked);
    }

    private void HandleOkButtonClicked()
    {
        onButtonOkClicked.SafeInvokeCallback();
    }

    private void HandleCloseButtonClicked()
    {
        onButtonCloseClicked.SafeInvokeCallback();
    }

    private void HandleCancelButtonClicked()
    {
        onButtonCancelClicked.SafeInvokeCallback();
    }

    public void SetRewardType(WinStreakRewardType rewardType, int amount)
    {
        // The slot is cleared first, so repeated calls leave a single bonus element rather than
        // stacking them.
        offeredBonus.DestroyChildren(false);
        // The prefab is created through the injected container so the new element gets its
        // injections, and it must carry a WinStreakBonusLayoutElementViewController for
        // GetComponent to find one.
        var offeredBonusingle =
            _container.InstantiatePrefab(boosterRvBonusPrefab).GetComponent<WinStreakBonusLayoutElementViewController>();
        offeredBonusingle.overrideSelf = true;
        // Passing false keeps the prefab's local position, rotation and scale under the new parent
        // instead of keeping its world placement.
        offeredBonusingle.transform.SetParent(offeredBonus, false);
        offeredBonusingle.SetData(rewardType, amount);
    }
}
