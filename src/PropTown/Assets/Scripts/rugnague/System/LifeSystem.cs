/*
 * Tracks lives that regenerate over time. The player's own pool is addressed by an empty lifeId,
 * and extra pools are registered by id, each with a LifeModel whose delegates apply and persist
 * its changes. Every query takes a lifeId and branches: an empty id reads player state and game
 * config, and any other id reads the registered model. Regeneration is measured from a saved
 * last-changed Unix timestamp. Whole refresh cycles are credited on registration and by a
 * once-per-second coroutine that runs while the pool's countdown flag is set, and changes to life
 * start or stop that countdown. The player pool also has an unlimited-life timer that counts down
 * every frame and writes the time it used back to player state.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UniRx;
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;
using Zenject;

namespace Fentaza.Dreamscapes
{
	/// <summary>
	/// Initialize must run before any other member, since it creates lifePools and the player
	/// pool's label property; LateDispose tears down every subscription and listener made here.
	/// </summary>
	public class LifeSystem : IInitializable, ILateDisposable
	{
		/// <summary>
		/// Holds extra pools only, keyed by non-empty id. Accessors that index this dictionary
		/// directly throw KeyNotFoundException for an id that was never registered.
		/// </summary>
		protected Dictionary<string, LifeModel> lifePools;
		/// <summary>
		/// Countdown flag for the player pool only; extra pools keep theirs on
		/// LifeModel.isCountdown.
		/// </summary>
		protected bool isCountdown;
		protected bool isUnlimitedTimerOn;
		/// <summary>
		/// Remaining unlimited seconds, captured when the unlimited timer starts or player state
		/// changes; ulTimeElapsed holds the unscaled frame time used since then that has not yet
		/// been written back.
		/// </summary>
		protected double ulRemainingTime;
		protected double ulTimeElapsed;

		/// <summary>
		/// Countdown or "full" label for the player pool, replaced with a new property each time
		/// the empty id is registered.
		/// </summary>
		public ReactiveProperty<string> timeUntilRegenString;

		private const int LIFE_PER_REFRESH = 1;
		private const string LIFE_FULL_KEY = "UI-new/general/full";

		[Inject] private GameConfigGetter gameConfigGetter;
		[Inject] private GlobalSignal.RefillLiveSignal refillLiveSignal;
		[Inject] private PeriodicChallengeSignal.LifeChangedSignal lifeChangedSignal;
		[Inject] private PlayerStateData playerStateData;
		[Inject] private PlayerStateDataMutator playerStateDataMutator;
		[Inject] private BookKeepingPlayerData bookKeepingPlayerData;
		[Inject] private OnLocalizeSignal onLocalizeSignal;
		[Inject] private PeriodicChallengeSystem pcs;
		[Inject] private GlobalSignal.OnApplicationFocusSignal onApplicationFocusSignal;

		protected CompositeDisposable disposables;

		public string LifeFullStringKey => LIFE_FULL_KEY;
		/// <summary>
		/// Example: ulRemainingTime 3600 and ulTimeElapsed 12.5 give 3587.5 seconds.
		/// </summary>
		public double UnlimitedLifeRemaining => ulRemainingTime - ulTimeElapsed;

		public virtual void Initialize()
		{
			disposables = new CompositeDisposable();
			lifePools = new Dictionary<string, LifeModel>();
			// Register Base Player Data
			RegisterLifeModel(string.Empty, null);

			// Registering the player pool above, then these listeners, is the required order,
			// since the handlers read its label property.
			onLocalizeSignal.Listen(HandleOnLocalized);
			onApplicationFocusSignal.Listen(HandleOnApplicationFocus);
		}

		public virtual void LateDispose()
		{
			disposables.Dispose();
			onLocalizeSignal.Unlisten(HandleOnLocalized);
			onApplicationFocusSignal.Unlisten(HandleOnApplicationFocus);
		}

		/// <summary>
		/// Only full pools are relabelled here; a pool that is counting gets fresh text from its
		/// next Tick.
		/// </summary>
		private void HandleOnLocalized(string languageCode)
		{
			RefreshFullLifeString(string.Empty);
			foreach(var lifePool in lifePools)
			{
				RefreshFullLifeString(lifePool.Key);
			}
		}

		private void RefreshFullLifeString(string lifeId)
		{
			if(CurrentLife(lifeId).Value >= LifeAmountMax(lifeId))
			{
				TimeUntilRegenString(lifeId).Value = LocalizationWrapper.GetTranslation(LifeFullStringKey);
			}
		}
        
		#region Additional Life Pool

		/// <summary>
		/// A duplicate non-empty id is logged and ignored, leaving the existing pool untouched.
		/// Otherwise the steps run in order: clear the countdown flag, build the initial label,
		/// credit cycles that elapsed while the game was closed, watch later life changes, and
		/// start unlimited life for the player pool.
		/// </summary>
		public void RegisterLifeModel(string lifeId, LifeModel lifeModel)
		{
			if(!string.IsNullOrEmpty(lifeId))
			{
				if(lifePools.ContainsKey(lifeId))
				{
					Debug.LogError("[SOLLERIO:LifeSystem] Life Pool Already Have Life Id : " + lifeId);
					return;
				}
				lifePools.Add(lifeId, lifeModel);
			}

			// The flag is cleared first so that UpdateModel decides afresh whether a countdown
			// should run.
			SetIsCountDown(lifeId, false);
            
			// Time Until Regen Life or Full
			if(string.IsNullOrEmpty(lifeId))
			{
				// Because the flag was just cleared, RemainingTime returns 0 unless unlimited life
				// is active, so a player below the maximum starts with ToMMSS(0).
				if(CurrentLife().Value >= LifeAmountMax())
					timeUntilRegenString = new ReactiveProperty<string>(LocalizationWrapper.GetTranslation(LifeFullStringKey));
				else
					timeUntilRegenString = new ReactiveProperty<string>(DateTimeUtility.ToMMSS(RemainingTime()));
			}
			else
			{
				// This branch writes to the registered model, so a non-empty id must come with a
				// non-null LifeModel.
				if(CurrentLife(lifeId).Value >= LifeAmountMax(lifeId))
					lifePools[lifeId].timeUntilRegenString = new ReactiveProperty<string>(LocalizationWrapper.GetTranslation(LifeFullStringKey));
				else
					lifePools[lifeId].timeUntilRegenString = new ReactiveProperty<string>(DateTimeUtility.ToMMSS(RemainingTime(lifeId)));
			}

			// Load Life from time
			UpdateModel(lifeId);

			// Register change of life
			CurrentLife(lifeId)
				.Subscribe(obj => OnLifeValueChanged(lifeId, obj))
				.AddTo(disposables);

			if(string.IsNullOrEmpty(lifeId)) RegisterUnlimitedLife(lifeId);
		}

		public void UnregisterLifeModel(string lifeId)
		{
			if(!lifePools.ContainsKey(lifeId)) return;

			// The countdown is ended while the pool is still in the dictionary, because
			// EndCountdown reads and writes it through the id. Removal also makes a running Tick
			// break at its next check.
			EndCountdown(lifeId);
			lifePools.Remove(lifeId);
		}
		#endregion
        
		#region Life Time Data

		// Time until regen
		public ReactiveProperty<string> TimeUntilRegenString() => TimeUntilRegenString(string.Empty);
		public ReactiveProperty<string> TimeUntilRegenString(string lifeId)
		{
			if(string.IsNullOrEmpty(lifeId)) return timeUntilRegenString;
			return lifePools[lifeId].timeUntilRegenString;
		}

		// Current Life
		public ObscuredIntReactiveProperty CurrentLife() => CurrentLife(string.Empty);
		/// <summary>
		/// Unlike the other accessors, an unknown id returns null here instead of throwing.
		/// </summary>
		public ObscuredIntReactiveProperty CurrentLife(string lifeId)
		{
			if(string.IsNullOrEmpty(lifeId)) return playerStateData.life;
			if(lifePools.ContainsKey(lifeId)) return lifePools[lifeId].currentLife;
			return null;
		}

		// Last time life was changed
		public ObscuredDoubleReactiveProperty LifeLastChanged() => LifeLastChanged(string.Empty);
		public ObscuredDoubleReactiveProperty LifeLastChanged(string lifeId) => string.IsNullOrEmpty(lifeId) ? playerStateData.lifeLastChanged : lifePools[lifeId].lifeLastChanged;
		#endregion

		#region Life Refresh Mechanic

		// Life Max
		public int LifeAmountMax() => LifeAmountMax(string.Empty);
		/// <summary>
		/// Values taken from the game config are cast to int, which drops any fractional part.
		/// </summary>
		public int LifeAmountMax(string lifeId) => string.IsNullOrEmpty(lifeId) ? (int) gameConfigGetter.GameConfig_Misc_GetLifeMaximum().Value : lifePools[lifeId].lifeAmountMax;

		// Life Cooldown in Seconds
		public int LifeRefreshSeconds() => LifeRefreshSeconds(string.Empty);
		public int LifeRefreshSeconds(string lifeId) => string.IsNullOrEmpty(lifeId) ? (int) gameConfigGetter.GameConfig_Misc_GetLifeRefreshSeconds().Value : lifePools[lifeId].lifeRefreshSeconds;

		// How many lives gained over time
		public int LifePerRefresh() => LifePerRefresh(string.Empty);
		public int LifePerRefresh(string lifeId) => string.IsNullOrEmpty(lifeId) ? LIFE_PER_REFRESH : lifePools[lifeId].lifePerRefresh;

		// Life Regen Threshold
		public int LifeRegenThreshold() => LifeRegenThreshold(string.Empty);
		/// <summary>
		/// For the player, the threshold is max minus one, so regeneration is valid at any life
		/// below the maximum. With a max of 5 the threshold is 4: a life of 4 qualifies and a life
		/// of 5 does not.
		/// </summary>
		public int LifeRegenThreshold(string lifeId) => string.IsNullOrEmpty(lifeId) ? LifeAmountMax() - 1 : lifePools[lifeId].lifeRegenThreshold;

		// Remaining Time
		public double RemainingTime() => RemainingTime(string.Empty);
		/// <summary>
		/// While unlimited life is active, this returns the stored unlimited seconds. When no
		/// countdown runs, it returns 0. Otherwise it returns lastChanged + refresh - now; for
		/// example 1000 + 300 - 1120 = 180. A late tick can make the result negative.
		/// </summary>
		public double RemainingTime(string lifeId)
		{
			if(IsPlayerLifeUnlimited(lifeId)) return playerStateData.unlimitedLifeRemainingTime.Value;
			if(!IsCountDown(lifeId)) return 0;
			return LifeLastChanged(lifeId).Value + LifeRefreshSeconds(lifeId) - DateTimeUtility.GetUnixTimestampNow();
		}

		// Time Until life full
		public double TimeUntilLifeFull() => TimeUntilLifeFull(string.Empty);
		/// <summary>
		/// Adds the full cycles still needed after the current one. With max 5, life 2, 180 seconds
		/// remaining and a 300-second refresh, the result is 180 + (5 - 2 - 1) * 300 = 780.
		/// </summary>
		public double TimeUntilLifeFull(string lifeId)
		{
			if(IsPlayerLifeUnlimited(lifeId)) return 0;
			if(IsPlayerLifeMaximum(lifeId)) return 0;
			return RemainingTime(lifeId) + (LifeAmountMax(lifeId) - CurrentLife(lifeId).Value - 1) * LifeRefreshSeconds(lifeId);
		}

		// replenish cost
		public int ReplenishCost() => ReplenishCost(string.Empty);
		public int ReplenishCost(string lifeId) => string.IsNullOrEmpty(lifeId) ? (int) gameConfigGetter.GameConfig_Misc_GetCoinForReplenishLife().Value : lifePools[lifeId].lifeReplenishCost;
		#endregion
        
		#region State Checkers

		// Get Countdown State
		public bool IsCountDown() => IsCountDown(string.Empty);
		public bool IsCountDown(string lifeId) => string.IsNullOrEmpty(lifeId) ? isCountdown : lifePools[lifeId].isCountdown;

		// Set Countdown State
		public void SetIsCountDown(bool enabled) => SetIsCountDown(string.Empty, enabled);
		public void SetIsCountDown(string lifeId, bool enabled)
		{
			if(string.IsNullOrEmpty(lifeId))
				isCountdown = enabled;
			else
				lifePools[lifeId].isCountdown = enabled;
		}

		// State check Player current life is empty
		public bool IsPlayerLifeEmpty() => IsPlayerLifeEmpty(string.Empty);
		public bool IsPlayerLifeEmpty(string lifeId)
		{
			// Negative values also count as empty.
			var toReturn = CurrentLife(lifeId).Value <= 0;
			return toReturn;
		}

		// State check Player current life is at Maximum
		public bool IsPlayerLifeMaximum(string lifeId)
		{
			var toReturn = CurrentLife(lifeId).Value >= LifeAmountMax(lifeId);
			return toReturn;
		}

		// State check Player for valid life cycle
		public bool IsValidToRegen(string lifeId)
		{
			// Both limits must hold, so an extra pool whose threshold is at or above its max still
			// stops once it is full.
			if(CurrentLife(lifeId).Value <= LifeRegenThreshold(lifeId) && CurrentLife(lifeId).Value < LifeAmountMax(lifeId))
				return true;
			return false;
		}
		#endregion
        
		#region Countdown Mechanic
        
		/// <summary>
		/// Runs once a second while the pool's flag is set. Each pass updates the label, credits
		/// whole cycles once at least one refresh period has passed, and shows "full" at the
		/// maximum. The loop ends when the flag is cleared, for example by EndCountdown after a
		/// life change fills the pool.
		/// </summary>
		IEnumerator Tick(IObserver<Unit> obs, string lifeId)
		{
			while(IsCountDown(lifeId))
			{
				yield return new WaitForSeconds(1);
				// Stops a coroutine whose extra pool has been unregistered, because the accessors
				// below would throw for that id.
				if(!string.IsNullOrEmpty(lifeId) && !lifePools.ContainsKey(lifeId)) break;

				// Refresh Time Until Regen
				if(RemainingTime(lifeId) < 0)
					TimeUntilRegenString(lifeId).Value = DateTimeUtility.ToMMSS(0);
				else
					TimeUntilRegenString(lifeId).Value = DateTimeUtility.ToMMSS(RemainingTime(lifeId));

				// Check amount of lives obtained over time
				if(DateTimeUtility.GetUnixTimestampNow() - LifeLastChanged(lifeId).Value >= LifeRefreshSeconds(lifeId))
				{
					UpdateLifeFromTime(lifeId);

					// firing refill live signal here that tells that the player has already gained live over time
					if(string.IsNullOrEmpty(lifeId)) refillLiveSignal.Fire();

					// save life last changing to be the remaining unregenerated time
					if(CurrentLife(lifeId).Value < LifeAmountMax(lifeId)) SaveLifeLastChanged(lifeId, DateTimeUtility.GetUnixTimestampNow());
				}

				// check if Life reached the maximum
				if(CurrentLife(lifeId).Value >= LifeAmountMax(lifeId))
					TimeUntilRegenString(lifeId).Value = LocalizationWrapper.GetTranslation(LifeFullStringKey);

				// Tick for update every second
				obs.OnNext(Unit.Default);
			}
			// Completing the observable ends the FromCoroutine stream that StartCountdown
			// subscribed.
			obs.OnCompleted();
		}
		#endregion
		#region Life Mechanic

		// Increase amount of current life
		public void IncreaseLife(int amount = 1) => IncreaseLife(string.Empty, amount);
		/// <summary>
		/// A negative amount lowers life; DecreaseLife relies on this. An extra pool changes only
		/// through its addLifeAction and is skipped when it has none, and only extra pools fire
		/// lifeChangedSignal.
		/// </summary>
		public void IncreaseLife(string lifeId, int amount = 1)
		{
			if(string.IsNullOrEmpty(lifeId))
			{
				playerStateDataMutator.AddLife(amount);
			}
			else
			{
				if(lifePools.ContainsKey(lifeId) && lifePools[lifeId].addLifeAction != null)
				{
					lifePools[lifeId].addLifeAction(lifeId, amount);
					lifeChangedSignal.Fire(lifeId);
				}
			}
		}

		// Decrease amount of current life
		public void DecreaseLife(int amount = 1, bool notifyCooldown = true) => DecreaseLife(string.Empty, amount, notifyCooldown);
		/// <summary>
		/// Has no effect while the player has unlimited life. With notifyCooldown false, the flag
		/// is cleared after the decrease, so any Tick started by the change exits at its next
		/// check.
		/// </summary>
		public void DecreaseLife(string lifeId, int amount = 1, bool notifyCooldown = true)
		{
			if(IsPlayerLifeUnlimited(lifeId)) return;
			IncreaseLife(lifeId, -amount);
			if(!notifyCooldown) SetIsCountDown(lifeId, false);
		}

		// Replenish amount of current life
		public void ReplenishLife() => playerStateDataMutator.SetLife(LifeAmountMax());
		/// <summary>
		/// An extra pool is refilled only through its setLifeAction; without one, nothing happens.
		/// </summary>
		public void ReplenishLife(string lifeId)
		{
			if(string.IsNullOrEmpty(lifeId))
				playerStateDataMutator.SetLife(LifeAmountMax(lifeId));
			else if(lifePools.ContainsKey(lifeId) && lifePools[lifeId].setLifeAction != null)
				lifePools[lifeId].setLifeAction(lifeId, LifeAmountMax(lifeId));
		}
		#endregion
        
		#region Life Listeners

		private void UpdateLifeFromTime(string lifeId)
		{
			var cycleElapsed = GetCycleElapsed(lifeId, DateTimeUtility.GetUnixTimestampNow(), LifeLastChanged(lifeId).Value);
			UpdateLifeFromTime(lifeId, cycleElapsed);
		}

		/// <summary>
		/// Moves lastChanged forward by whole cycles only, so partial time carries over. With
		/// lastChanged 1000, now 1700 and a 300-second refresh, 2 cycles are credited and
		/// lastChanged becomes 1600, leaving 100 seconds toward the next life.
		/// </summary>
		private void UpdateLifeFromTime(string lifeId, int cycleElapsed)
		{
			var lifeAmount = cycleElapsed * LifePerRefresh(lifeId);

			// If it's time to update life based on time since last life change
			if(lifeAmount > 0) SaveLifeLastChanged(lifeId, LifeLastChanged(lifeId).Value + Convert.ToDouble(cycleElapsed * LifeRefreshSeconds(lifeId)));
			AddLifeFromBatterySystem(lifeId, lifeAmount);
		}

		/// <summary>
		/// Applies the cycles that elapsed while the game was closed, then makes the countdown flag
		/// match the resulting life.
		/// </summary>
		private void UpdateModel(string lifeId)
		{
			var cycleElapsed = GetCycleElapsed(lifeId, DateTimeUtility.GetUnixTimestampNow(), LifeLastChanged(lifeId).Value);
			UpdateLifeFromTime(lifeId, cycleElapsed);

			// Check if in countdown status
			if(IsValidToRegen(lifeId) && !IsCountDown(lifeId))
				StartCountdown(lifeId);
			else if(IsPlayerLifeMaximum(lifeId) || !IsValidToRegen(lifeId)) EndCountdown(lifeId);
		}

		#endregion
		#region Battery Model

		// Get amount of life obtained over time
		private int GetCycleElapsed(double newerTime, double olderTime) => GetCycleElapsed(string.Empty, newerTime, olderTime);
		/// <summary>
		/// Rounds down to whole cycles; for example, 700 / 300 gives 2. A newer time earlier than
		/// the older one gives a negative count, which AddLifeFromBatterySystem clamps to 0.
		/// </summary>
		private int GetCycleElapsed(string lifeId, double newerTime, double olderTime)
		{
			var diff = newerTime - olderTime;
			return (int) Math.Floor(diff / LifeRefreshSeconds(lifeId));
		}

		// Add Amount of Life to current life
		private void AddLifeFromBatterySystem(string lifeId, int lifeAmount)
		{
			if(IsValidToRegen(lifeId))
			{
				// clamp the life to between 0 and LifeAmountMax
				lifeAmount = Mathf.Clamp(lifeAmount, 0, LifeAmountMax(lifeId) - CurrentLife(lifeId).Value);
				IncreaseLife(lifeId, lifeAmount);
			}
		}
		#endregion
		#region Event Handlers

		/// <summary>
		/// While a countdown runs, the cycle start is kept, so spending a life mid-cycle does not
		/// restart the timer.
		/// </summary>
		private void OnLifeValueChanged(string lifeId, ObscuredInt newLife)
		{
			// save current time to be the marker for regeneration only if not currently in the countdown state
			if(!IsCountDown(lifeId)) SaveLifeLastChanged(lifeId, DateTimeUtility.GetUnixTimestampNow());

			CheckLifeCountdown(lifeId);
		}

		/// <summary>
		/// Starts a countdown only when none is running, so a second Tick coroutine is never
		/// started for the same pool.
		/// </summary>
		public void CheckLifeCountdown(string lifeId)
		{
			// check the time and compare to life
			if(IsValidToRegen(lifeId) && !IsCountDown(lifeId))
			{
				StartCountdown(lifeId);
			}
			else if(IsPlayerLifeMaximum(lifeId) || !IsValidToRegen(lifeId))
			{
				EndCountdown(lifeId);
			}
		}
		#endregion
        
		#region Timer Mechanic

		// start regeneration timer
		private void StartCountdown(string lifeId)
		{
			SetIsCountDown(lifeId, true);

			var tick = Observable.FromCoroutine<Unit>(obs => Tick(obs, lifeId));
			tick.Subscribe().AddTo(disposables);
		}

		// end regeneration timer
		private void EndCountdown(string lifeId)
		{
			if(IsCountDown(lifeId))
			{
				SetIsCountDown(lifeId, false);

				// replenish, last changed to current time
				SaveLifeLastChanged(lifeId, DateTimeUtility.GetUnixTimestampNow());
				TimeUntilRegenString(lifeId).Value = LocalizationWrapper.GetTranslation(LifeFullStringKey);
			}
			else
			{
				TimeUntilRegenString(lifeId).Value = LocalizationWrapper.GetTranslation(LifeFullStringKey);
			}
		}

		/*
		 * LastChanged is serialized and shouldn't directly be manipulated by general class user
		 * However it might be manipulated specifically by certain types
		 */
		private void SaveLifeLastChanged(string lifeId, double unixTimestamp)
		{
			if(string.IsNullOrEmpty(lifeId))
			{
				playerStateDataMutator.SetLifeLastChanged(unixTimestamp);
			}
			else if(lifePools.ContainsKey(lifeId) && lifePools[lifeId].saveLifeLastChangedAction != null)
			{
				lifePools[lifeId].saveLifeLastChangedAction(lifeId, unixTimestamp);
			}
		}

		// Save last changing time to current time
		public void TrySaveLifeLastChangedToNow(string lifeId)
		{
			if(!string.IsNullOrEmpty(lifeId))
			{
				if(CurrentLife(lifeId).Value.Equals(LifeRegenThreshold(lifeId)))
				{
					SaveLifeLastChanged(lifeId, DateTimeUtility.GetUnixTimestampNow());
				}
			}
		}

		/// <summary>
		/// Extra pools only: restarts the cycle when life is one above the threshold and no
		/// countdown is running.
		/// </summary>
		public void TryResetLastChangedToNow(string lifeId)
		{
			if(!string.IsNullOrEmpty(lifeId))
			{
				if((CurrentLife(lifeId).Value - 1).Equals(LifeRegenThreshold(lifeId)) && !IsCountDown(lifeId))
				{
					SaveLifeLastChanged(lifeId, DateTimeUtility.GetUnixTimestampNow());
				}
			}
		}
		#endregion
        
		#region Unlimited life
		/// <summary>
		/// Unlimited life applies only to the player pool, so any non-empty id reads false.
		/// </summary>
		private bool IsUnlimitedTimerOn(string lifeId) => string.IsNullOrEmpty(lifeId) && isUnlimitedTimerOn;
		private void SetUnlimitedTimerOn(string lifeId, bool value)
		{
			if(string.IsNullOrEmpty(lifeId))
			{
				isUnlimitedTimerOn = value;
			}
		}

		public bool IsPlayerLifeUnlimited(string lifeId) => string.IsNullOrEmpty(lifeId) && playerStateData.unlimitedLifeRemainingTime.Value > 0;

		/// <summary>
		/// Offline time is deducted before subscribing, so the first value the subscription handles
		/// is already up to date.
		/// </summary>
		private void RegisterUnlimitedLife(string lifeId)
		{
			if(string.IsNullOrEmpty(lifeId))
			{
				CalculateUnlimitedLifeOnStart();

				playerStateData.unlimitedLifeRemainingTime
					.Subscribe(obj =>
					           {
						           // Rebases a running timer onto the new stored value. For
						           // example, 7200 stored with 10 seconds already used gives 7190,
						           // and the used time resets to 0.
						           ulRemainingTime = obj - ulTimeElapsed;
						           ulTimeElapsed = 0;
						           StartUnlimitedLifeCountdown(lifeId);
					           })
					.AddTo(disposables);
			}
		}

		private void StartUnlimitedLifeCountdown(string lifeId)
		{
			if(!IsUnlimitedTimerOn(lifeId) && IsPlayerLifeUnlimited(lifeId))
			{
				SetUnlimitedTimerOn(lifeId, true);
				var tick = Observable.FromCoroutine<Unit>(obs => TickUnlimitedLife(obs, lifeId));
				tick.Subscribe().AddTo(disposables);
			}
		}

		/// <summary>
		/// Refills the player pool before extending the unlimited time.
		/// </summary>
		public void AddUnlimitedLifeRemainingTime(string lifeId, double duration)
		{
			ReplenishLife();
			playerStateDataMutator.AddUnlimitedLifeRemaningTime(duration);
		}

		public void UpdateUnlimitedLifeRemainingTime(string lifeId, double duration)
		{
			// Deducts time only while unlimited life is active.
			if(IsPlayerLifeUnlimited(lifeId))
			{
				playerStateDataMutator.AddUnlimitedLifeRemaningTime(-duration);
			}
		}

		/// <summary>
		/// Subtracts the wall-clock time since the last stored stamp. For example, 30 minutes away
		/// deducts 1800 seconds. The stamp is refreshed even when the stored text does not parse.
		/// </summary>
		private void CalculateUnlimitedLifeOnStart()
		{
			if(!string.IsNullOrEmpty(playerStateData.unlimitedLifeLastUpdate.Value))
			{
				var now = System.DateTime.UtcNow;
				System.DateTime last;
				if(System.DateTime.TryParse(playerStateData.unlimitedLifeLastUpdate.Value, out last) && now > last)
				{
					var result = now.Subtract(last);
					UpdateUnlimitedLifeRemainingTime(string.Empty, result.TotalSeconds);
				}

				SetUnlimitedLifeLastUpdate(now);
			}
		}

		/// <summary>
		/// Writes the frame time used since the last write into stored state and resets it to 0
		/// first, so the same seconds are not deducted twice.
		/// </summary>
		private void CalculateUnlimitedLifeRemainingTime()
		{
			var now = System.DateTime.UtcNow;
			var duration = ulTimeElapsed;
			ulTimeElapsed = 0;
			
			UpdateUnlimitedLifeRemainingTime(string.Empty, duration);
			SetUnlimitedLifeLastUpdate(now);
		}

		/// <summary>
		/// Counts down every frame until ulRemainingTime - ulTimeElapsed reaches 0. It then clears
		/// stored unlimited time, stamps now, and restores the normal "full" or mm:ss label.
		/// </summary>
		private IEnumerator TickUnlimitedLife(IObserver<Unit> obs, string lifeId)
		{
			var remainingTime = 0d;
			ulRemainingTime = RemainingTime(lifeId);
			ulTimeElapsed = 0;

			while(IsUnlimitedTimerOn(lifeId))
			{
				// Unscaled time keeps the countdown independent of Time.timeScale.
				ulTimeElapsed += Time.unscaledDeltaTime;
				remainingTime = ulRemainingTime - ulTimeElapsed;
				if(remainingTime > 0)
				{
					TimeUntilRegenString(lifeId).Value = DateTimeUtility.ToTimeString(TimeSpan.FromSeconds(remainingTime));
				}
				else
				{
					ulRemainingTime = 0;
					SetUnlimitedTimerOn(lifeId, false);
				}
				yield return null;
			}
            
			playerStateDataMutator.SetUnlimitedLifeRemainingTime(0);
			SetUnlimitedLifeLastUpdate(System.DateTime.UtcNow);
			
			if(CurrentLife(lifeId).Value >= LifeAmountMax(lifeId))
				TimeUntilRegenString(lifeId).Value = LocalizationWrapper.GetTranslation(LifeFullStringKey);
			else
				TimeUntilRegenString(lifeId).Value = DateTimeUtility.ToMMSS(RemainingTime(lifeId));
		}

		private void HandleOnApplicationFocus(bool focus)
		{
			CalculateUnlimitedLifeRemainingTime();
		}

		private void SetUnlimitedLifeLastUpdate(System.DateTime value)
		{
			System.DateTime lastValue;
			// The stamp only moves forward; it is written when the stored text fails to parse or
			// the new time is later.
			if(!System.DateTime.TryParse(playerStateData.unlimitedLifeLastUpdate.Value, out lastValue) || value > lastValue)
			{
				playerStateData.unlimitedLifeLastUpdate.Value = value.ToString();
			}
		}
		#endregion
	}
}
