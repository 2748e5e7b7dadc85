/*
 * Drives an announcement popup by listening to the current announcement from the bookkeeping load
 * data, turning it into a small view model, loading its banner image from bundled resources or
 * over the network, and wiring the view's close, banner and don't-show buttons to actions. View
 * events and the announcement subscription are attached in OnEnable and removed in OnDisable, so
 * handlers run only while the object is active. The view model, the pending image load and the
 * chosen banner action are shared state that SetAnnouncementData resets whenever a new
 * announcement arrives.
 */
using System;
using UnityEngine;
using Zenject;
using UniRx;
using Fentaza.Dreamscapes;
using Fentaza.Dreamscapes.UI;
using Fentaza.Dreamscapes.GlobalSignal;

/// <summary>
/// Snapshot of an announcement for the view; with a null announcement every field keeps its default
/// (null strings, null action, isLocal false).
/// </summary>
public class AnnouncementViewModelData
{
	public string ID;
	public ActionData actionData;
	public string spriteAnnouncementURL;
	public bool isLocal;

	public AnnouncementViewModelData(Announcement announcementData)
	{
        if (announcementData != null)
        {
            ID = announcementData.GetId();
            actionData = announcementData.GetAction().actionData;
            if (announcementData is LocalAnnouncement)
            {
                // Local announcements keep a path that is later resolved under the resources
                // folder, while remote ones keep a URL fetched over the network.
                spriteAnnouncementURL = (announcementData as LocalAnnouncement).GetLocalizedImageLocalPath(string.Empty);
                isLocal = true;
            }
            else
            {
                spriteAnnouncementURL = announcementData.GetLocalizedImageURL(string.Empty);
                isLocal = false;
            }
        }
    }
}

[RequireComponent(typeof(AnnouncementView))]
public class AnnouncementViewController : MonoBehaviour
{
    [Inject] UIEvent _uiEvent;
    [Inject] PlayerDataManager playerDataManager;
    [Inject] BookKeepingAnalyticsData bookKeepingAnalyticsData;
    [Inject] BookKeepingLoadData bookKeepingLoadData;
    [Inject] AssetLoader assetLoader;
    [Inject] IAPService _iapService;
    [Inject] RewardClaimerSystem rewardClaimer;
    [Inject] AnnouncementStartSignal announcementStartSignal;
    [Inject] AnnouncementClickedSignal announcementClickedSignal;

    private AnnouncementView announcementView;
    private AnnouncementViewModelData announcementViewModelData;

    /// <summary>
    /// Assigned only after the banner texture has been shown, so a banner click before the image
    /// finishes loading does nothing.
    /// </summary>
    private Action actionBannerClicked;

	/// <summary>
	/// Holds the announcement subscription; OnDisable clears it rather than disposing it, so the
	/// same composite can take a new subscription on the next enable.
	/// </summary>
	private CompositeDisposable disposables;
    /// <summary>
    /// Handle of the in-flight remote image load; null when no load is pending.
    /// </summary>
    private IDisposable disposableLoadImage;

    private void Awake()
	{
		announcementView = GetComponent<AnnouncementView>();
		disposables = new CompositeDisposable();
	}

	private void OnEnable()
	{
		announcementView.OnCloseButtonClicked += AnnouncementView_OnCloseButtonClicked;
		announcementView.OnBannerButtonClicked += AnnouncementView_OnBannerButtonClicked;
		announcementView.OnDontShowButtonClicked += AnnouncementView_OnDontShowButtonClicked;

        // A null announcement clears the view and leaves every button action unset.
        bookKeepingLoadData.currentAnnouncement
            .Subscribe(obj =>
                {
                    if (obj != null)
                    {
                        SetAnnouncementData(new AnnouncementViewModelData(obj));
                    }
                    else
                    {
                        SetAnnouncementData(null);
                    }
                }).AddTo(disposables);
	}

	private void OnDisable()
	{
		announcementView.OnCloseButtonClicked -= AnnouncementView_OnCloseButtonClicked;
		announcementView.OnBannerButtonClicked -= AnnouncementView_OnBannerButtonClicked;
		announcementView.OnDontShowButtonClicked -= AnnouncementView_OnDontShowButtonClicked;
        disposables.Clear();
    }

    public void SetAnnouncementData(AnnouncementViewModelData data)
    {
        // Clears the old texture and disposes any earlier load's handle first, so the previous
        // announcement's image does not remain on screen while the new one loads.
        announcementView.SetAnnouncementTexture(null);
        announcementViewModelData = data;
        actionBannerClicked = null;
        if (disposableLoadImage != null)
        {
            disposableLoadImage.Dispose();
            disposableLoadImage = null;
        }
        if (data != null)
        {
            // Fires for every non-null announcement passed in, including one that repeats the
            // previous announcement.
            announcementStartSignal.Fire();
            actionBannerClicked = null;
            if (data.isLocal)
            {
                Texture2D localTexture = assetLoader.LoadResources<Texture2D>(string.Format("Announcement Local Data/Textures/{0}", data.spriteAnnouncementURL));
                announcementView.SetAnnouncementTexture(localTexture);
                SetAnnouncementBannerAction(announcementViewModelData.actionData);
            }
            else
            {
                // Callbacks run in order: progress updates, the loaded texture, errors, then
                // completion; on an error no banner action is set, so the banner stays inert.
                disposableLoadImage = assetLoader.LoadResourceWWW(announcementViewModelData.spriteAnnouncementURL, 30, progress =>
                {
                    announcementView.SetProgress(progress);
                }, www =>
                {
                    Debug.Log("Announcement Sprite Loaded");
                    announcementView.SetAnnouncementTexture(www.texture);
                    SetAnnouncementBannerAction(announcementViewModelData.actionData);
                }, obj =>
                {
                    Debug.LogError("Announcement Error : " + obj.message);
                }, () =>
                {
                    // Clearing the handle here stops the next SetAnnouncementData from disposing a
                    // load that has already finished.
                    disposableLoadImage = null;
                    Debug.Log("Announcement Load Complete");
                });
            }
        }
	}

	private void AnnouncementView_OnCloseButtonClicked()
	{
		// Assumes announcement data has been set; only local announcements are recorded as
		// encountered, remote ones just close.
		if (announcementViewModelData.isLocal)
		{
			playerDataManager.SaveLocalAnnouncementEncountered(announcementViewModelData.ID);
        }
        CloseWindow();
	}

	private void AnnouncementView_OnBannerButtonClicked()
	{
		if (actionBannerClicked != null)
		{
			actionBannerClicked();
		}
	}

	private void AnnouncementView_OnDontShowButtonClicked()
	{
		if (announcementViewModelData.isLocal)
		{
			playerDataManager.SaveLocalAnnouncementEncountered(announcementViewModelData.ID);
		}
		else
		{
			// Remote announcements store today's day count, taken from UTC now, as the day the
			// user chose not to see this announcement again.
			playerDataManager.Announcement_SaveDontShowDay(announcementViewModelData.ID, bookKeepingAnalyticsData.GetDayCount(DateTime.UtcNow));
        }
        CloseWindow();
    }

    private void CloseWindow()
    {
        // Pops the current UI state, which closes this popup.
        _uiEvent.TriggerChangeActiveState(EnumButtonBehavior.PopState, EnumState.None);
    }

    /// <summary>
    /// Maps the action data's subtype to a handler; a null action or an unrecognised subtype leaves
    /// the banner with no action.
    /// </summary>
    private void SetAnnouncementBannerAction(ActionData actionData)
    {
        if (actionData != null)
        {
            if (actionData is RedirectActionData)
            {
                actionBannerClicked = OpenURLAction;
            }
            else if (actionData is OpenIAPActionData)
            {
                actionBannerClicked = OpenIAPAction;
            }
            else if (actionData is GetRewardActionData)
            {
                actionBannerClicked = GetRewardAction;
            }
            else
            {
                actionBannerClicked = null;
            }
        }
        else
        {
            actionBannerClicked = null;
        }
    }

    private void OpenURLAction()
    {
        // The cast holds because this handler is assigned only when the action data is
        // RedirectActionData; an empty URL neither fires the signal nor opens anything.
        RedirectActionData data = (RedirectActionData)announcementViewModelData.actionData;
        if (!string.IsNullOrEmpty(data.url))
        {
            announcementClickedSignal.Fire();
            Application.OpenURL(data.url);
        }
    }

    private void OpenIAPAction()
    {
    }

    /// <summary>
    /// A failed result shows the failure modal and returns before any reward is claimed; a success
    /// shows the success modal and then claims the reward for the result's IAP ID.
    /// </summary>
    private void OnPurchaseComplete(IAPPurchaseResult result)
    {
        if (!result.IsSuccess)
        {
            if (_uiEvent != null)
            {
                _uiEvent.TriggerChangeActiveState(EnumButtonBehavior.GoToState, EnumState.Modal, new ModalStruct("notif-IAP-failed"));
            }
            Debug.LogError("Error IAP Transaction Special Offer");
            return;
        }

        if (_uiEvent != null)
        {
            _uiEvent.TriggerChangeActiveState(EnumButtonBehavior.GoToState, EnumState.Modal, new ModalStruct("notif-IAP-success"));
        }
        _iapService.ClaimIapReward(result.IapID);
    }

    private void OnPurchaseError(Exception ex)
    {
        if (_uiEvent != null)
        {
            _uiEvent.TriggerChangeActiveState(EnumButtonBehavior.GoToState, EnumState.Modal, new ModalStruct("notif-IAP-failed"));
        }
        Debug.LogError("Error IAP Transaction");
    }

    private void GetRewardAction()
    {
        // Clearing the banner action first makes any further taps do nothing while the window
        // closes.
        SetAnnouncementBannerAction(null);
        CloseWindow();
    }
}
