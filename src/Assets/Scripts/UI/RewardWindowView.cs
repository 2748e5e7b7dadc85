/*
 * Renders the reward window: a localized title, one spawned prefab per reward item inside a
 * container, and a tap-to-continue button whose clicks are raised again as the
 * OnTapToContinueClicked event.
 */
using System;
using System.Collections.Generic;
using Fentaza.Dreamscapes;
using UnityEngine;
using UnityEngine.UI;

public class RewardWindowView : PrefabBasedMono
{
    #region Events
    public event Action OnTapToContinueClicked;
    #endregion Events

    #region Fields
    public Text textTitle;
    public Transform rewardLayoutElementContainer;
    public GameObject rewardLayoutPrefab;
    public Button buttonTapToContinue;
    #endregion Fields



    public override void Reset()
    {

    }

    #region Component Events
    private void OnEnable()
    {
        buttonTapToContinue.onClick.AddListener(HandleButtonTapToContinueClicked);
    }

    private void OnDisable()
    {
        buttonTapToContinue.onClick.RemoveListener(HandleButtonTapToContinueClicked);
    }
    #endregion Component Events

    #region Button Listeners
    private void HandleButtonTapToContinueClicked()
    {
        OnTapToContinueClicked?.Invoke();
    }
    #endregion Button Listeners

    #region UI Events
    public void SetTitle(string title)
    {
        // The incoming title is used as a localization key, not as display text.
        textTitle.text = LocalizationWrapper.GetTranslation(title);
    }

    /// <summary>
    /// Rebuilds from scratch on every call, and an empty list leaves the container with no items.
    /// Unity's Destroy is deferred to the end of the frame, so the old children are still present
    /// while the new ones are added.
    /// </summary>
    public void SetRewardList(List<IRewardViewData> rewardList)
    {
        //Destroy all of rewardLayoutElementContainer's child
        for (int i = rewardLayoutElementContainer.childCount - 1; i >= 0; i--)
        {
            Destroy(rewardLayoutElementContainer.GetChild(i).gameObject);
        }

        //Recreate reward item
        var length = rewardList.Count;
        // Each prefab instance must carry DayCompleteRewardViewController, because GetComponent
        // returns null otherwise and SetReward would then fail.
        for (int i = 0; i < length; i++)
        {
            //INSTANTIATE THE GAMEOBJECT
            var rewardItem = Instantiate(rewardLayoutPrefab, rewardLayoutElementContainer).GetComponent<DayCompleteRewardViewController>();

            rewardItem.SetReward(rewardList[i]);
        }
    }

    public void SetBlockerEnabled(bool enabled)
    {
        buttonTapToContinue.gameObject.SetActive(enabled);
    }
    #endregion UI Events
}
