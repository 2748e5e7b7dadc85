/*
 * Shows a list of credits and reports close requests. While the view is enabled, clicks on either
 * close button raise OnCloseButtonClicked, and SetCreditData rebuilds the container with one
 * prefab row per entry.
 */
using System;
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.UI;

public class CreditWindowView : PrefabBasedMono
{
    public Button buttonCloseTopRight;
    public Button buttonClose;
    public Transform creditLayoutElementContainer;
    public GameObject creditLayoutElementPrefab;

    public event Action OnCloseButtonClicked;

    public override void Reset()
    {
        
    }

    private void OnEnable()
    {
        buttonCloseTopRight.onClick.AddListener(HandleCloseButtonClicked);
        buttonClose.onClick.AddListener(HandleCloseButtonClicked);
    }

    private void OnDisable()
    {
        // Removing the listeners on disable keeps each enable from adding a second copy of the
        // same handler.
        buttonCloseTopRight.onClick.RemoveListener(HandleCloseButtonClicked);
        buttonClose.onClick.RemoveListener(HandleCloseButtonClicked);
    }

    private void HandleCloseButtonClicked()
    {
        // An event with no subscribers is null, so this check avoids a NullReferenceException.
        if (OnCloseButtonClicked != null)
        {
            OnCloseButtonClicked();
        }
    }

    public void SetCreditData(List<CreditViewData> creditViewData)
    {
        // Refresh all layout element
        int childNumber = creditLayoutElementContainer.childCount;
        // Destroy is deferred to the end of the frame, so the old rows stay until then, next to
        // the new ones.
        for (int i = childNumber - 1; i >= 0; i--)
        {
            Destroy(creditLayoutElementContainer.GetChild(i).gameObject);
        }
        int count = creditViewData.Count;
        for(int i=0;i<count;i++)
        {
            // The prefab must carry CreditLayoutElementViewController, or GetComponent returns
            // null and the next call throws. An empty list leaves the container with no rows.
            var viewController = Instantiate(creditLayoutElementPrefab, creditLayoutElementContainer).GetComponent<CreditLayoutElementViewController>();
            viewController.SetCreditViewData(creditViewData[i]);
        }
    }
}
