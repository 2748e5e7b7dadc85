/*
 * Drives the coming-soon panel. While enabled, it subscribes to
 * bookKeepingUiData.progressMaxReason and passes each value to the view so the matching info is
 * shown. Close pops the current UI state, and the Facebook button opens a fixed page URL.
 */
using System;

using UnityEngine;

using UniRx;
using Zenject;

using Fentaza.Dreamscapes;
using Fentaza.Dreamscapes.UI;

[RequireComponent(typeof(ComingSoonView))]
public class ComingSoonViewController : MonoBehaviour
{
	[Inject] UIEvent _UIEvent;
	[Inject] BookKeepingUiData bookKeepingUiData;

	private CompositeDisposable disposables;

    private ComingSoonView _comingSoonView;

    /// <summary>
    /// The page opened in the system browser by the Facebook button.
    /// </summary>
    private string facebookURL = "https://www.facebook.com/ExampleGamePage";

	private void Awake()
	{
		_comingSoonView = GetComponent<ComingSoonView>();
        disposables = new CompositeDisposable();
    }

	private void OnEnable()
	{
		// The subscription is made in OnEnable and dropped in OnDisable, so the panel only reacts
		// while it is visible.
		bookKeepingUiData.progressMaxReason
			.Subscribe(HandleProgressMaxReasonChanged)
			.AddTo(disposables);

		_comingSoonView.OnCloseButtonClicked += ComingSoonView_OnCloseButtonClicked;
		_comingSoonView.OnCheckFacebookButtonClicked += ComingSoonView_OnCheckFacebookButtonClicked;
	}

	private void OnDisable()
	{
		// Clear disposes the subscriptions but leaves the CompositeDisposable usable for the next
		// OnEnable.
		disposables.Clear();
        _comingSoonView.OnCloseButtonClicked -= ComingSoonView_OnCloseButtonClicked;
        _comingSoonView.OnCheckFacebookButtonClicked -= ComingSoonView_OnCheckFacebookButtonClicked;
    }

    private void ComingSoonView_OnCloseButtonClicked()
    {
        _UIEvent.TriggerChangeActiveState(EnumButtonBehavior.PopState, EnumState.None);
    }

    private void ComingSoonView_OnCheckFacebookButtonClicked()
    {
        Application.OpenURL(facebookURL);
    }

    private void HandleProgressMaxReasonChanged(ProgressMaxReason progressMaxReason)
    {
        _comingSoonView.SetActiveInfo(progressMaxReason);
    }
}
