/*
 * Forwards the widget button's clicks as an argument-free event and controls the timer display.
 * The timer object is shown only when the widget data is time-based. SetTimerText writes text only
 * when a Text reference is assigned.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class WidgetEventLayoutElementView : PrefabBasedMono, IWidgetLayoutElementView
{
    public Button buttonWidget;
    public GameObject timerObject;
    public Text textTimer;

    public event Action OnWidgetButtonClicked = delegate { };
    
    public override void Reset()
    {
    }

    private void OnEnable()
    {
        buttonWidget.onClick.AddListener(HandleWidgetButtonClicked);
    }

    private void OnDisable()
    {
        buttonWidget.onClick.RemoveListener(HandleWidgetButtonClicked);
    }

    private void HandleWidgetButtonClicked()
    {
        OnWidgetButtonClicked();
    }

    public void SetWidgetViewModelData(WidgetViewModelData data)
    {
        timerObject.SetActive(data.timeBased);
    }

    public void SetTimerText(string text)
    {
        if (textTimer != null)
        {
            textTimer.text = text;
        }
    }
}
