/*
 * Reacts to the rate-us view's events on the same GameObject. Close and Later both pop the current
 * UI state. RateUs saves that the player has rated and opens the store link, but it leaves the UI
 * state unchanged.
 */
using UnityEngine;
using Fentaza.Dreamscapes;
using Fentaza.Dreamscapes.UI;

/// <summary>
/// Awake fetches this view with GetComponent, and OnEnable uses it without a null check.
/// </summary>
[RequireComponent(typeof(RateUsView))]
public class RateUsViewController : MonoBehaviour
{
    [Zenject.Inject] private UIEvent _UIEvent;
    [Zenject.Inject] private PlayerSaveMetaDataMutator playerSaveMetaDataMutator;

    private RateUsView _rateUsView;

    private void Awake()
    {
        _rateUsView = GetComponent<RateUsView>();
    }

    private void OnEnable()
    {
        _rateUsView.OnCloseButtonClicked += CloseButtonClickedHandler;
        _rateUsView.OnLaterButtonClicked += LaterButtonClickedHandler;
        _rateUsView.OnRateUsButtonClicked += RateUsButtonClickedHandler;
    }

    private void OnDisable()
    {
        _rateUsView.OnCloseButtonClicked -= CloseButtonClickedHandler;
        _rateUsView.OnLaterButtonClicked -= LaterButtonClickedHandler;
        _rateUsView.OnRateUsButtonClicked -= RateUsButtonClickedHandler;
    }

    private void CloseButtonClickedHandler()
    {
        _UIEvent.TriggerChangeActiveState(EnumButtonBehavior.PopState, EnumState.None);
    }

    private void LaterButtonClickedHandler()
    {
        _UIEvent.TriggerChangeActiveState(EnumButtonBehavior.PopState, EnumState.None);
    }

    private void RateUsButtonClickedHandler()
    {
        // The flag is saved before the store link opens, whether or not the player goes on to
        // rate.
        playerSaveMetaDataMutator.SetEverRateUs(true);
        OpenStoreUtility.OpenStoreLink();
    }
}
