/*
 * Shows the gown event info window. It displays one of three gown images chosen by result, counts
 * down to the event's expiry, and raises onButtonLetsGoClicked for button clicks while enabled.
 */
using UnityEngine;
using UnityEngine.UI;
using Fentaza.Dreamscapes.UI;
using System;

public class WinLevelGownInfoWindowView : PrefabBasedMono
{
    public UITimer timer;
    public GameObject gownObjectStart;
    public GameObject gownObjectEnd;
    public GameObject gownObjectExpired;
    public Button buttonLetsGo;
    public UIOpenLoadout uiOpenLoadout;
    public event Action onButtonLetsGoClicked;

    public override void Reset()
    {
	}

	void OnEnable()
	{
		buttonLetsGo.onClick.AddListener (HandleLetsGoButtonClicked);
	}
	void OnDisable()
	{
		buttonLetsGo.onClick.RemoveListener (HandleLetsGoButtonClicked);
	}

	void HandleLetsGoButtonClicked()
	{
		onButtonLetsGoClicked.SafeInvokeCallback ();
	}

	public void SetWinLevelInfo(EnumGownResult gownResult)
	{
        // START, END and EXPIRED each show exactly one image; any other value hides all three.
        gownObjectStart.SetActive(gownResult == EnumGownResult.START);
        gownObjectEnd.SetActive(gownResult == EnumGownResult.END);
        gownObjectExpired.SetActive(gownResult == EnumGownResult.EXPIRED);
	}
	public void SetData(WinLevelRewardActionData winLevelData)
	{
        timer.StartTimer(winLevelData.expiryDate);
	}

	public void StopTimer()
	{
		timer.StopTimer ();
	}
}
