/*
 * Connects the gown info window to the win-level reward system. While enabled, it mirrors
 * currentGownResult into the view and opens the loadout on let's-go. When the window becomes
 * active, it starts the timer from the current event data. It sets the result to EXPIRED when the
 * date is invalid or the timer runs out, and the subscription then pushes that value back into the
 * view.
 */
using UnityEngine;
using Fentaza.Dreamscapes;
using Zenject;
using Fentaza.Dreamscapes.UI;
using UniRx;

[RequireComponent(typeof(WinLevelGownInfoWindowView))]
public class WinLevelGownInfoWindowViewController : MonoBehaviour
{
    [Inject]
    private GlobalWinLevelRewardSystem _globalWinLevelRewardSystem;

    [Inject]
    private BookKeepingUIWinLevelData _bookKeepingUIWinLevelData;

    [Inject]
    private UIEvent uiEvent;

    private WinLevelRewardActionData currWinLevelData;
	private WinLevelGownInfoWindowView _winLevelGownInfoWindowView;
	private UIWindowBehaviour _uiWindowBehaviour;
    CompositeDisposable disposables;
	void Awake()
	{
		_winLevelGownInfoWindowView = GetComponent<WinLevelGownInfoWindowView> ();
		_uiWindowBehaviour = GetComponent<UIWindowBehaviour> ();
        disposables = new CompositeDisposable();
	}
	void OnEnable()
	{
        // Clear is used rather than Dispose in OnDisable, so the same CompositeDisposable accepts
        // new subscriptions on the next enable.
        _bookKeepingUIWinLevelData.currentGownResult.Subscribe(SetWinLevelInfo).AddTo(disposables);
		_uiWindowBehaviour.OnWindowActive_Evt += UIWindowBehaviour_OnWindowActive_Evt;
		_winLevelGownInfoWindowView.onButtonLetsGoClicked += HandleButtonLetsGoClicked;
	}
	void OnDisable()
	{
        disposables.Clear();

		_uiWindowBehaviour.OnWindowActive_Evt -= UIWindowBehaviour_OnWindowActive_Evt;
		_winLevelGownInfoWindowView.onButtonLetsGoClicked -= HandleButtonLetsGoClicked;
	}
	void SetWinLevelInfo(EnumGownResult gownResult)
    {
        _winLevelGownInfoWindowView.SetWinLevelInfo(gownResult);
	}
	void HandleButtonLetsGoClicked()
	{
        if (_winLevelGownInfoWindowView.uiOpenLoadout != null)
        {
            _winLevelGownInfoWindowView.uiOpenLoadout.OpenLoadoutWindow();
        }
	}
	void UIWindowBehaviour_OnWindowActive_Evt()
	{
        WinLevelRewardActionData winLevelData = _globalWinLevelRewardSystem.GetCurrentWinLeveRewardActionData();
        if (winLevelData == null)
        {
            return;
        }

		if (currWinLevelData == winLevelData)
		{
			return;
        }
        // An invalid date marks the result EXPIRED, but the timer below is still started.
        if (winLevelData.IsDateValid() == false)
        {
            _bookKeepingUIWinLevelData.currentGownResult.Value = EnumGownResult.EXPIRED;
        }

		// Assigning the field replaces any earlier expiry callback; it is set before SetData
		// starts the timer.
		_winLevelGownInfoWindowView.timer.onTimerExpired = OnTimerExpired;
        _winLevelGownInfoWindowView.SetData(winLevelData);
	}

	void OnTimerExpired()
	{
        _bookKeepingUIWinLevelData.currentGownResult.Value = EnumGownResult.EXPIRED;
	}
}
