/*
 * Connects daily-reward claims in the game to the server batch wrapper. Initialize creates the
 * CotcDailyReward wrapper and listens for login, and each login hands the gamer to that wrapper so
 * later calls can reach the server. Both claim paths first check level eligibility. If eligible,
 * they parse the returned JSON into the bookkeeping data, grant the current day's rewards when
 * there is one, fire the claim signal, and then call back. SaveDailyRewardData sends the JSON
 * stored by the last claim back to the server.
 */
using System;
using Fentaza.Auth.Cotc;
using Fentaza.Dreamscapes;
using GlobalSignal = Fentaza.Dreamscapes.GlobalSignal;
using UniRx;
using UnityEngine;
using Zenject;

public class DailyRewardService : IInitializable, IDisposable
{
	public const int DAILY_REWARD_SERVER_UTC_TIMESTAMP = -5;

	[Inject] private BookKeepingDailyRewardData bookKeepingDailyRewardData = null;
	[Inject] private RewardClaimerSystem rewardClaimer = null;
	[Inject] private GlobalSignal.ClaimDailyRewardSignal claimDailyRewardSignal = null;

	private CotcDailyReward cotcDailyReward = null;

	public void Initialize()
	{
		cotcDailyReward = new CotcDailyReward();

		// CotcService.OnLoggedIn is a static event, so Dispose must remove this handler. A claim
		// made before any login reaches an uninitialized wrapper and fails with "Player Not Logged
		// In".
		CotcService.OnLoggedIn += CotcService_OnLoggedIn;
	}

	public void Dispose()
	{
		CotcService.OnLoggedIn -= CotcService_OnLoggedIn;
	}

	private void CotcService_OnLoggedIn(CotcSdk.Gamer gamer, bool isResumeSession)
	{
		cotcDailyReward.Init(gamer);
	}

	/// <summary>
	/// Each subscription starts a new claim and then emits one Unit and completes, or errors with
	/// the message wrapped in an Exception. Because it returns Disposable.Empty, unsubscribing does
	/// not stop a server call that is already running.
	/// </summary>
	public IObservable<Unit> ClaimDailyRewardStream()
	{
		return Observable.Create<Unit>
		(
			(obs) =>
			{
				ClaimDailyReward
				(
					(res)=> 
					{
						obs.OnNext(Unit.Default);
						obs.OnCompleted();
					}, 
					(err) => 
					{
						if(Debug.isDebugBuild) Debug.LogError(err);
						obs.OnError(new Exception(err));
					}
				);

				return Disposable.Empty;
			}
		);
	}

	public void ClaimDailyReward(System.Action<string> onSuccess = null, System.Action<string> onError = null)
	{
		// When the level is eligible, the result goes through the server; otherwise the else
		// branch answers locally without any server call.
		if(bookKeepingDailyRewardData.IsLevelValidForDailyReward)
		{
			cotcDailyReward.ClaimDailyReward
			(
				(result) => 
				{
					bookKeepingDailyRewardData.SetDailyRewardDataFromJson(result);

					// Rewards are granted and the signal fired only when the parsed data has a
					// claimable day, meaning claimTarget is a valid index. onSuccess still gets
					// the raw result either way.
					if(bookKeepingDailyRewardData.dailyRewardResultData.Value != null &&
						bookKeepingDailyRewardData.dailyRewardResultData.Value.GetCurrentDayReward != null)
					{
						rewardClaimer.ClaimRewardList(bookKeepingDailyRewardData.dailyRewardResultData.Value.GetCurrentDayReward.rewards);
						claimDailyRewardSignal.Fire();
					}

					onSuccess.SafeInvokeCallback(result);
				}, 
				onError
			);
		}
		else
		{
			// When the level is ineligible, the bookkeeping receives an empty string and onSuccess
			// gets an empty result; onError is not called.
			bookKeepingDailyRewardData.SetDailyRewardDataFromJson(string.Empty);
			onSuccess.SafeInvokeCallback(string.Empty);
		}
	}

	public void CustomClaimDailyReward(DateTime claimDate, System.Action<string> onSuccess = null, System.Action<string> onError = null)
	{
		if(bookKeepingDailyRewardData.IsLevelValidForDailyReward)
		{
			// Same flow as ClaimDailyReward, except that claimDate is sent to the server batch.
			cotcDailyReward.CustomClaimDailyReward
			(
				claimDate,
				(result) => 
				{	
					bookKeepingDailyRewardData.SetDailyRewardDataFromJson(result);

					if(bookKeepingDailyRewardData.dailyRewardResultData.Value != null &&
						bookKeepingDailyRewardData.dailyRewardResultData.Value.GetCurrentDayReward != null)
					{
						rewardClaimer.ClaimRewardList(bookKeepingDailyRewardData.dailyRewardResultData.Value.GetCurrentDayReward.rewards);
						claimDailyRewardSignal.Fire();
					}

					onSuccess.SafeInvokeCallback(result);
				}, 
				onError
			);
		}
		else
		{
			bookKeepingDailyRewardData.SetDailyRewardDataFromJson(string.Empty);
			onSuccess.SafeInvokeCallback(string.Empty);
		}
	}

	public void SaveDailyRewardData(System.Action<string> onSuccess = null, System.Action<string> onError = null)
	{
		// This saves whatever the most recent claim stored, so it reports an error until a claim
		// has filled currentJsonResult.
		if(string.IsNullOrEmpty(bookKeepingDailyRewardData.currentJsonResult))
		{
			onError.SafeInvokeCallback("JSON Content is empty");
			return;
		}

		cotcDailyReward.SaveDailyRewardData
		(
			bookKeepingDailyRewardData.currentJsonResult, 
			onSuccess, 
			onError
		);
	}
}
