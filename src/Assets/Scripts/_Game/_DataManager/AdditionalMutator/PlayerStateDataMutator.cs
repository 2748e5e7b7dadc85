/*
 * Provides set, add and use methods that write player progress, currency, lives, ad cooldowns and
 * streak counters into the injected PlayerStateData. Lives are clamped against a maximum read from
 * GameConfigGetter on each call, and rewarded-ad try counts are clamped against a per-id maximum
 * from the same source. The coin overloads that take an analytics source or goal change the
 * balance first and then fire a coin signal. The three dictionary-backed ad stores create entries
 * for unknown ids on demand. Their Set...Object loaders replace null with an empty dictionary, so
 * they should run before the id-based methods that call ContainsKey on them.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Fentaza.Dreamscapes {
	using CodeStage.AntiCheat.ObscuredTypes;

	public class PlayerStateDataMutator {

		#region Zenject Injection
		[Zenject.Inject]
		private GameConfigGetter gameConfigGetter;

		[Zenject.Inject]
		private PlayerStateData playerStateData;

		[Zenject.Inject]
		private BookKeepingPlayerData bookKeepingPlayerData;

		/// <summary>
		/// These coin signals are fired only by the AddCoin and UseCoin overloads that take an
		/// analytics source or goal.
		/// </summary>
		[Zenject.Inject]
		private GlobalSignal.CoinGetSignal coinGetSignal;

		[Zenject.Inject]
		private GlobalSignal.CoinUseSignal coinUseSignal;
		#endregion

		#region public void
		public void SetLevel(int val){
			playerStateData.level.Value = val;
		}

		public void AddLevel(int val){
			// The value is read and the sum written back in one Value assignment; there is no
			// range check, so a negative val lowers the level.
			ObscuredIntReactiveProperty _val = playerStateData.level;
			_val.Value += val;
		}

		public void SetCoin(int val){
			playerStateData.coin.Value = val;
		}

		public void AddCoin(int val){
			ObscuredIntReactiveProperty _val = playerStateData.coin;
			_val.Value += val;
		}

        /// <summary>
        /// The balance changes before the signal fires, so listeners that read coin see the new
        /// amount.
        /// </summary>
        public void AddCoin(int val, AnalyticsConst.CoinSource coinSource)
        {
            AddCoin(val);
            coinGetSignal.Fire(val, coinSource);
        }

		/// <summary>
		/// There is no balance check: with coin 30, UseCoin(50) leaves -20, so callers should test
		/// IsCoinEnough first.
		/// </summary>
		public void UseCoin(int val){
			ObscuredIntReactiveProperty _val = playerStateData.coin;
			_val.Value -= val;
		}

        public void UseCoin(int val, AnalyticsConst.CoinUsageGoal coinUsageGoal)
        {
            UseCoin(val);
            coinUseSignal.Fire(val, coinUsageGoal);
        }

		public bool IsCoinEnough(int cost){
			// An equal balance counts as enough: coin 50 and cost 50 gives true.
			return (int) playerStateData.coin.Value >= cost;
		}

		/// <summary>
		/// The value is written first and then clamped to the configured maximum. Only the upper
		/// bound is enforced: with max 5, SetLife(8) stores 8 and then 5.
		/// </summary>
		public void SetLife(int val){
			playerStateData.life.Value = val;

			int lifemax = (int) gameConfigGetter.GameConfig_Misc_GetLifeMaximum().Value;

			if(playerStateData.life.Value > lifemax) playerStateData.life.Value = lifemax;
		}

        /// <summary>
        /// This uses the same upper clamp as SetLife. There is no lower bound, so a negative val
        /// can take life below zero.
        /// </summary>
        public void AddLife(int val)
        {
            ObscuredIntReactiveProperty _val = playerStateData.life;
            _val.Value += val;

            int lifemax = (int)gameConfigGetter.GameConfig_Misc_GetLifeMaximum().Value;

            if (playerStateData.life.Value > lifemax) playerStateData.life.Value = lifemax;
        }

        public void SetLifeLastChanged(double val){
			playerStateData.lifeLastChanged.Value = val;
		}

		public void SetStar(int val){
			playerStateData.star.Value = val;
		}

        public void AddStar(int val)
        {
            ObscuredIntReactiveProperty _val = playerStateData.star;
            _val.Value += val;
        }

        public void SetAreaProgress(int val){
			playerStateData.currentAreaProgress.Value = val;
		}

		public void AddAreaProgress(int val){
			ObscuredIntReactiveProperty _val = playerStateData.currentAreaProgress;
			_val.Value += val;
		}

		public void SetEverPlayOn(bool val){
			playerStateData.playerEverPlayOn.Value = val;
		}

		public void SetLastPlayOnAdsTime(double val){
			playerStateData.lastPlayOnAds.Value = val;
		}

		public void SetLastLoadoutAdsTime(double val){
			playerStateData.lastLoadoutAds.Value = val;
		}

		/// <summary>
		/// The caller's dictionary is stored itself, not a copy. Null becomes an empty dictionary
		/// so the id-based methods can call ContainsKey without a null check.
		/// </summary>
		public void SetValidWatchAdsObject(Dictionary<string, string> value){
			if(value != null){
				playerStateData.validWatchAds = value;
			}else{
				playerStateData.validWatchAds = new Dictionary<string, string>();
			}
		}

		/// <summary>
		/// Inserts a new entry for id or overwrites the existing one.
		/// </summary>
		public void SetValidWatchAdsTime(string id, string val){
			if(!playerStateData.validWatchAds.ContainsKey(id)){
				playerStateData.validWatchAds.Add(id, val);
			}else{
				playerStateData.validWatchAds[id] = val;
			}
		}

		/// <summary>
		/// Stores the earliest UTC time the ad may be watched again: a cooldown of 300 at 10:00:00
		/// gives 10:05:00. DateTime.ToString() uses the current culture's format, so whatever reads
		/// this must parse it with the same culture.
		/// </summary>
		public void SetValidWatchAdsTimeToNow(string id){
			RewardedAdsRow rdAdsData = gameConfigGetter.GameConfig_RewardedAds_GetRewardAdsData(id);
			int cooldown = (int) gameConfigGetter.GameConfig_RewardedAds_GetCooldown(rdAdsData).Value;

			System.DateTime nextValidTime = System.DateTime.UtcNow.AddSeconds(cooldown);
			SetValidWatchAdsTime(id, nextValidTime.ToString());
		}

		public void SetCurrentLanguage (string val){
            playerStateData.currentLanguage.Value = val;
		}

        /// <summary>
        /// True only when a non-null, non-empty language code has been saved.
        /// </summary>
        public bool IsLanguageSaved ()
        {
            return !string.IsNullOrEmpty((string) playerStateData.currentLanguage.Value);
        }

        public string GetSafeCurrentLanguage()
        {
            // Falls back to en-US when nothing is saved, without writing the fallback back.
            if (string.IsNullOrEmpty((string) playerStateData.currentLanguage.Value)) return "en-US";
            return (string) playerStateData.currentLanguage.Value;
        }

        public void SetUnlimitedLifeRemainingTime(double value)
		{
			playerStateData.unlimitedLifeRemainingTime.Value = value;
		}

		/// <summary>
		/// A negative stored value is first reset to 0. A negative change that would reach or pass
		/// zero then clamps to 0 instead of going negative. For example, remaining 30 with value
		/// -50 gives 0, and remaining -10 with value 20 gives 20.
		/// </summary>
		public void AddUnlimitedLifeRemaningTime(double value)
		{
			if(playerStateData.unlimitedLifeRemainingTime.Value < 0)
			{
				playerStateData.unlimitedLifeRemainingTime.Value = 0;
			}

			if(value < 0 && (playerStateData.unlimitedLifeRemainingTime.Value + value) <= 0)
			{
				playerStateData.unlimitedLifeRemainingTime.Value = 0;
				return;
			}

			var remainingTime = playerStateData.unlimitedLifeRemainingTime;
			remainingTime.Value += value; 
		}

		public void SetUnlimitedLifeLastUpdate(string value)
		{
			playerStateData.unlimitedLifeLastUpdate.Value = value;
		}

		public void SetSignOutGoogleServiceValue(bool value)
		{
			playerStateData.isEverSignOutGoogleServices.Value = value;
		}

		public void SetIsFirstTime(bool value)
		{
			playerStateData.isFirstTime.Value = value;
		}

		/// <summary>
		/// Stores the given dictionary itself, with null replaced by an empty one, as
		/// SetValidWatchAdsObject does.
		/// </summary>
		public void SetWatchRewardAdsTryCountObject(Dictionary<string, int> value)
		{
			if(value != null)
			{
				playerStateData.watchRewardAdsTryCount = value;
			}
			else 
			{
				playerStateData.watchRewardAdsTryCount = new Dictionary<string, int>();
			}
		}

		/// <summary>
		/// Counts remaining tries down from a per-id maximum. An unknown id is seeded with the
		/// configured maximum (e.g. 3) and stored, so this read can add an entry.
		/// </summary>
		public int GetWatchRewardAdsTryCount(string id)
		{
			if(!playerStateData.watchRewardAdsTryCount.ContainsKey(id))
			{
				playerStateData.watchRewardAdsTryCount.Add(id, (int) gameConfigGetter.GameConfig_RewardedAds_GetMaxWatch(id).Value);
			}

			return playerStateData.watchRewardAdsTryCount[id];
		}

		/// <summary>
		/// Clamps only from above: a val of -2 is stored as it is.
		/// </summary>
		public void SetWatchRewardAdsTryCount(string id, int val)
		{
			int maxallowed = (int) gameConfigGetter.GameConfig_RewardedAds_GetMaxWatch(id).Value;
			if(val > maxallowed)
			{
				val = maxallowed;
			}

			if(!playerStateData.watchRewardAdsTryCount.ContainsKey(id))
			{
				playerStateData.watchRewardAdsTryCount.Add(id, val);
			}else
			{
				playerStateData.watchRewardAdsTryCount[id] = val;
			}
		}

		/// <summary>
		/// Unknown ids start from the maximum, so max 5 and val -1 stores 4. Results stay within
		/// 0..max, so 0 plus -1 stays 0.
		/// </summary>
		public void AddWatchRewardAdsTryCount(string id, int val)
		{
			int maxallowed = (int) gameConfigGetter.GameConfig_RewardedAds_GetMaxWatch(id).Value;
			if(!playerStateData.watchRewardAdsTryCount.ContainsKey(id))
			{
				playerStateData.watchRewardAdsTryCount.Add(id, Mathf.Clamp(maxallowed + val, 0, maxallowed));
			}
			else 
			{
				playerStateData.watchRewardAdsTryCount[id] = Mathf.Clamp((playerStateData.watchRewardAdsTryCount[id] + val), 0, maxallowed);
			}
		}

		/// <summary>
		/// An id without an entry counts as having full tries, which matches the seeding done in
		/// GetWatchRewardAdsTryCount.
		/// </summary>
		public bool IsValidToWatchRewardAds(string id)
		{
			if(!playerStateData.watchRewardAdsTryCount.ContainsKey(id))
			{
				return true;
			}

			return playerStateData.watchRewardAdsTryCount[id] > 0;
		}

		/// <summary>
		/// Stores the given dictionary itself, with null replaced by an empty one.
		/// </summary>
		public void SetWatchRewardAdsLastChangedObject(Dictionary<string, double> value)
		{
			if(value != null)
			{
				playerStateData.watchRewardAdsLastChanged = value;
			}
			else 
			{
				playerStateData.watchRewardAdsLastChanged = new Dictionary<string, double>();
			}
		}

		/// <summary>
		/// Unknown ids are stored with 0 and return 0.
		/// </summary>
		public double GetWatchRewardAdsLastChanged(string id)
		{
			if(!playerStateData.watchRewardAdsLastChanged.ContainsKey(id))
			{
				playerStateData.watchRewardAdsLastChanged.Add(id, 0);
			}

			return playerStateData.watchRewardAdsLastChanged[id];
		}

		public void SetWatchRewardAdsLastChanged(string id, double val)
		{
			if(!playerStateData.watchRewardAdsLastChanged.ContainsKey(id))
			{
				playerStateData.watchRewardAdsLastChanged.Add(id, val);
			}else
			{
				playerStateData.watchRewardAdsLastChanged[id] = val;
			}
		}

		public void SetWinStreakCount(int val)
		{
			playerStateData.playerWinStreakCount.Value = val;
		}

        public void AddWinStreakCount(int val)
        {
            ObscuredIntReactiveProperty _val = playerStateData.playerWinStreakCount;
            _val.Value += val;
        }

		/// <summary>
		/// Zeroes only the resettable counter and leaves playerWinStreakCount unchanged.
		/// </summary>
		public void ResetWinStreakResetableCount(){
			SetWinStreakResetableCount(0);
		}

		public void SetWinStreakResetableCount(int val)
		{
			playerStateData.playerWinStreakResetableCount.Value = val;
		}

        public void AddWinStreakResetableCount(int val)
        {
            ObscuredIntReactiveProperty _val = playerStateData.playerWinStreakResetableCount;
            _val.Value += val;
        }

        public void SetWinStreakLastEventId(string val)
        {
            playerStateData.playerWinStreakLastEventId.Value = val;
        }

        /// <summary>
        /// Zeroes the win-level count and leaves the last and cleared event ids untouched.
        /// </summary>
        public void ResetPlayerGownWinLevelCount(){
			SetPlayerGownWinLevelCount(0);
		}

		public void SetPlayerGownWinLevelCount(int val)
		{
			playerStateData.playerGownWinLevelCount.Value = val;
		}

        public void AddPlayerGownWinLevelCount(int val)
        {
            ObscuredIntReactiveProperty _val = playerStateData.playerGownWinLevelCount;
            _val.Value += val;
        }

        public void SetPlayerGownWinLevelLastEventId(string val)
        {
            playerStateData.playerGownWinLevelLastEventId.Value = val;
        }

        public void SetPlayerGownWinLevelLastClearedEventId(string val)
        {
            playerStateData.playerGownWinLevelLastClearedEventId.Value = val;
        }

        public void SetPlayerLoseStreakCount(int val)
        {
            playerStateData.playerLoseStreakCount.Value = val;
        }

        /// <summary>
        /// There is no lower bound, so a negative val can take the count below zero.
        /// </summary>
        public void AddPlayerLoseStreakCount(int val)
        {
            ObscuredIntReactiveProperty _val = playerStateData.playerLoseStreakCount;
            _val.Value += val;
        }
        #endregion
    }
}
