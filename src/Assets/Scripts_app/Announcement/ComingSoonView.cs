/*
 * A panel announcing content that is not yet available. It shows either level or quest text and
 * banners, depending on a ProgressMaxReason. Its close and Facebook buttons are exposed as events,
 * which the controller handles.
 */
using System;

using UnityEngine;
using UnityEngine.UI;

public class ComingSoonView : PrefabBasedMono
{
    public event Action OnCloseButtonClicked;
    public event Action OnCheckFacebookButtonClicked;

    public GameObject textInfoLevel;
    public GameObject textInfoQuest;
    public GameObject bannerLevel;
    public GameObject bannerQuest;
    public Button buttonClose;
    public Button buttonCheckFacebook;

    public override void Reset()
    {
        
    }

    private void OnEnable()
    {
        buttonClose.onClick.AddListener(CloseButtonClickHandler);
        buttonCheckFacebook.onClick.AddListener(CheckFacebookButtonClickHandler);
    }

    private void OnDisable()
    {
        buttonClose.onClick.RemoveListener(CloseButtonClickHandler);
        buttonCheckFacebook.onClick.RemoveListener(CheckFacebookButtonClickHandler);
    }

    private void CloseButtonClickHandler()
    {
        if (OnCloseButtonClicked != null)
        {
            OnCloseButtonClicked();
        }
    }

    private void CheckFacebookButtonClickHandler()
    {
        if (OnCheckFacebookButtonClicked != null)
        {
            OnCheckFacebookButtonClicked();
        }
    }

    public void SetActiveInfo(ProgressMaxReason progressMaxReason)
    {
        // Every object is null-checked, so a prefab can leave any of the four unassigned. For
        // LEVEL, the level text and banner are shown and the quest ones hidden; QUEST does the
        // reverse. Any other value hides all four.
        if(textInfoLevel != null)
        {
            textInfoLevel.SetActive(progressMaxReason == ProgressMaxReason.LEVEL);
        }
        if(bannerLevel != null)
        {
            bannerLevel.SetActive(progressMaxReason == ProgressMaxReason.LEVEL);
        }
        if (textInfoQuest != null)
        {
            textInfoQuest.SetActive(progressMaxReason == ProgressMaxReason.QUEST);
        }
        if (bannerQuest != null)
        {
            bannerQuest.SetActive(progressMaxReason == ProgressMaxReason.QUEST);
        }
    }
}
