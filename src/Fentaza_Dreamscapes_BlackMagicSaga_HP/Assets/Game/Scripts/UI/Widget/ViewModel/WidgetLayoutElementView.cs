/*
 * Shows one widget entry and raises OnWidgetButtonClicked when its button is pressed. Given
 * view-model data, it toggles the timer, the reward badge and the special-offer pack objects. The
 * click listener is added in OnEnable and removed in OnDisable, so clicks reach subscribers only
 * while the object is enabled.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public interface IWidgetLayoutElementView: IPrefabBasedMono
{
    event Action OnWidgetButtonClicked;

    void SetWidgetViewModelData(WidgetViewModelData data);
    void SetTimerText(string text);
}

public class WidgetLayoutElementView : PrefabBasedMono, IWidgetLayoutElementView
{
    public event Action OnWidgetButtonClicked;
    
    public Button buttonWidget;
    public GameObject timerObject;
    public Text textTimer;
  
    [Header("Widget Reward")]
    public GameObject widgetReward;

    [Header("Widget Special Offer")]
    public GameObject[] widgetSpecialOffer;
    public override void Reset()
    {
    }
    void OnEnable()
    {
        buttonWidget.onClick.AddListener(HandleWidgetButtonClicked);
    }
    void OnDisable()
    {
        buttonWidget.onClick.RemoveListener(HandleWidgetButtonClicked);
    }
    void HandleWidgetButtonClicked()
    {
        if (OnWidgetButtonClicked != null)
        {
            OnWidgetButtonClicked();
        }
    }
    public void SetWidgetViewModelData(WidgetViewModelData data)
    {
        timerObject.SetActive(data.timeBased);
        widgetReward.SetActive(data.widgetType == WidgetType.REWARD);

        bool isSpecialOfferActive = data.widgetType == WidgetType.IAP_OFFER;
        // All pack objects are first shown or hidden together; for IAP offers the branch below
        // then narrows this to a single pack.
        foreach (var item in widgetSpecialOffer)
        {
            item.SetActive(isSpecialOfferActive);
        }
        if (isSpecialOfferActive)
        {
            // The cast expects IAP_OFFER data to be an IapOfferWidgetViewModelData. With five
            // packs (indices 0 to 4), a variant of 2 shows only index 2, a variant of 4 or more
            // shows only index 4, and a negative variant hides them all.
            int packCount = (data as IapOfferWidgetViewModelData).widgetVariant;
            if (packCount >= widgetSpecialOffer.Length - 1)
            {
                // INACTIVATE ALL PACK
                for (int i = 0; i < widgetSpecialOffer.Length -1; i++)
                {
                    widgetSpecialOffer[i].SetActive(false);
                }

                // ACTIVATE LAST PACK
                widgetSpecialOffer[widgetSpecialOffer.Length - 1].SetActive(true);
            }
            else
            {
                for (int i = 0; i < widgetSpecialOffer.Length; i++)
                {
                    bool isActive = packCount == i;
                    widgetSpecialOffer[i].SetActive(isActive);
                }
            }
        }
    }
    public void SetTimerText(string text)
    {
        // textTimer may be left unassigned, in which case the call does nothing.
        if(textTimer != null)
            textTimer.text = text;
    }
}
