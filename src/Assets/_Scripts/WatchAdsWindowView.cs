/*
 * Watch-ads window view for coin or life rewards. It passes clicks from its close, OK and cancel
 * buttons on as events, listening only while enabled, and switches which icon and text are shown.
 * SetRewardType shows the icon and text for the matching prize type, hides the other pair, and
 * resets the watch count to zero. SetWatchCount shows the watch-more text once at least one ad has
 * been watched and then hides both reward texts, leaving the icons as they are.
 */
using System;
using Fentaza.Dreamscapes;
using UnityEngine;
using UnityEngine.UI;

public class WatchAdsWindowView : PrefabBasedMono
{
    public event Action onButtonCloseClicked;
    public event Action onButtonOKClicked;
    public event Action onButtonCancelClicked;

    [Header("Coin")]
    public GameObject iconCoin;
    public GameObject textCoin;

    [Header("Heart")]
    public GameObject iconHeart;
    public GameObject textHeart;

    public Button buttonClose;
    public Button buttonOK;
    public Button buttonCancel;

    [Header("Watch More")]
    public GameObject watchMoreText;
    
    public override void Reset()
    {
    }
    
    private void OnEnable()
    {
        buttonClose.onClick.AddListener(HandleOnButtonCloseClicked);
        buttonOK.onClick.AddListener(HandleOnButtonOKClicked);
        buttonCancel.onClick.AddListener(HandleOnButtonCancelClicked);
    }

    private void OnDisable()
    {
        buttonClose.onClick.RemoveListener(HandleOnButtonCloseClicked);
        buttonOK.onClick.RemoveListener(HandleOnButtonOKClicked);
        buttonCancel.onClick.RemoveListener(HandleOnButtonCancelClicked);
    }

    private void HandleOnButtonCloseClicked()
    {
        // The null-conditional call means a click with no subscriber is ignored.
        onButtonCloseClicked?.Invoke();
    }

    private void HandleOnButtonOKClicked()
    {
        onButtonOKClicked?.Invoke();
    }

    private void HandleOnButtonCancelClicked()
    {
        onButtonCancelClicked?.Invoke();
    }

    public void SetRewardType(IAPPrizeType rewardType)
    {
        // A type that is neither COIN nor LIFE hides all four objects.
        iconCoin.SetActive(rewardType == IAPPrizeType.COIN);
        textCoin.SetActive(rewardType == IAPPrizeType.COIN);

        iconHeart.SetActive(rewardType == IAPPrizeType.LIFE);
        textHeart.SetActive(rewardType == IAPPrizeType.LIFE);

        // A count of 0 hides the watch-more text and leaves the texts that were just set
        // unchanged.
        SetWatchCount(0);
    }

    public void SetWatchCount(int watchCount)
    {
        // For example, 0 keeps the regular reward text, while 1 or 2 shows the watch-more text.
        var useSpecialText = watchCount >= 1;

        watchMoreText.SetActive(useSpecialText);

        // With a count below 1 the reward texts are not turned back on; they stay as they were
        // until the next SetRewardType.
        if (useSpecialText)
        {
            textCoin.SetActive(false);
            textHeart.SetActive(false);
        }
    }
}
