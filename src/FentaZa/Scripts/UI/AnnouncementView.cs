/*
 * Shows an announcement image, with two loading images visible until a texture is set, and turns
 * clicks on its three buttons into C# events for whatever code subscribes. Listeners are attached
 * in OnEnable and removed in OnDisable, so the events fire only while the object is active.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class AnnouncementView : PrefabBasedMono
{
    public event Action OnCloseButtonClicked;
    public event Action OnBannerButtonClicked;
    public event Action OnDontShowButtonClicked;

    public Button buttonClose;
    public Button buttonBanner;
    public Button buttonDontShow;
    public Image imageAnnouncementLoadingDark;
    public Image imageAnnouncementLoading;
    public RawImage imageAnnouncement;

    public override void Reset()
    {
    }

    private void OnEnable()
    {
        // These are paired with the removals in OnDisable, so re-enabling the object never adds a
        // second listener to a button.
        buttonClose.onClick.AddListener(HandleOnCloseButtonClicked);
        buttonBanner.onClick.AddListener(HandleOnBannerButtonClicked);
        buttonDontShow.onClick.AddListener(HandleOnDontShowButtonClicked);
    }

    private void OnDisable()
    {
        buttonClose.onClick.RemoveListener(HandleOnCloseButtonClicked);
        buttonBanner.onClick.RemoveListener(HandleOnBannerButtonClicked);
        buttonDontShow.onClick.RemoveListener(HandleOnDontShowButtonClicked);
    }

    private void HandleOnCloseButtonClicked()
    {
        // An event with no subscribers is null, so each handler checks before invoking.
        if (OnCloseButtonClicked != null)
        {
            OnCloseButtonClicked();
        }
    }

    private void HandleOnBannerButtonClicked()
    {
        if (OnBannerButtonClicked != null)
        {
            OnBannerButtonClicked();
        }
    }

    private void HandleOnDontShowButtonClicked()
    {
        if (OnDontShowButtonClicked != null)
        {
            OnDontShowButtonClicked();
        }
    }

    public void SetAnnouncementTexture(Texture texture)
    {
        // Passing a null texture switches back to the two loading images. A real texture hides
        // them and shows the announcement image.
        if (texture != null)
        {
            imageAnnouncementLoadingDark.enabled = false;
            imageAnnouncementLoading.enabled = false;
            imageAnnouncement.enabled = true;
        }
        else
        {
            imageAnnouncementLoadingDark.enabled = true;
            imageAnnouncementLoading.enabled = true;
            imageAnnouncement.enabled = false;
        }

        imageAnnouncement.texture = texture;
    }

    public void SetProgress(float progress)
    {
        // This drives the loading image's fill. Unity clamps fillAmount to 0..1, and the fill only
        // shows when the Image uses the Filled type, so 0.5 draws half.
        imageAnnouncementLoading.fillAmount = progress;
    }
}
