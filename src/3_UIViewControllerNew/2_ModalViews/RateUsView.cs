/*
 * Turns clicks on three buttons into argument-free C# events, so a controller can react without
 * handling the Button components itself. Click listeners are attached in OnEnable and removed in
 * OnDisable, so the events fire only while this object is enabled.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class RateUsView : PrefabBasedMono
{
    public Button buttonClose;
    public Button buttonLater;
    public Button buttonRateUs;

    /// <summary>
    /// Each event starts with an empty delegate, so raising it with no subscribers does not throw.
    /// </summary>
    public event Action OnCloseButtonClicked = delegate { };
    public event Action OnLaterButtonClicked = delegate { };
    public event Action OnRateUsButtonClicked = delegate { };

    public override void Reset()
    {
    }

    private void OnEnable()
    {
        buttonClose.onClick.AddListener(CloseButtonClickedHandler);
        buttonLater.onClick.AddListener(LaterButtonClickedHandler);
        buttonRateUs.onClick.AddListener(RateUsButtonClickedHandler);
    }

    private void OnDisable()
    {
        buttonClose.onClick.RemoveListener(CloseButtonClickedHandler);
        buttonLater.onClick.RemoveListener(LaterButtonClickedHandler);
        buttonRateUs.onClick.RemoveListener(RateUsButtonClickedHandler);
    }

    private void CloseButtonClickedHandler()
    {
        OnCloseButtonClicked();
    }

    private void LaterButtonClickedHandler()
    {
        OnLaterButtonClicked();
    }

    private void RateUsButtonClickedHandler()
    {
        OnRateUsButtonClicked();
    }
}
