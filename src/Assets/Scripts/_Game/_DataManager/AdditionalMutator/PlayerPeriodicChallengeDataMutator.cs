/*
 * Keeps each player's progress record for each periodic challenge in the injected container list:
 * level, remaining tries, when life last changed and which reward keys were claimed. Every mutator
 * goes through GetPeriodicChallengeData. Reading or writing an id with no record appends a new one
 * at level 1 with the challenge's full try count. Static challenge data comes from the periodic
 * challenge system's dictionary, which also supplies the try cap that SetLife and AddLife clamp
 * against.
 */
using System.Collections.Generic;
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

namespace Fentaza.Dreamscapes {
	public class PlayerPeriodicChallengeDataMutator  {

		#region Zenject Injection
		[Zenject.Inject]
		private GameConfigGetter gameConfigGetter;

		[Zenject.Inject]
		private PeriodicChallengeSystem periodicChallengeSystem;

		[Zenject.Inject]
		private PlayerPeriodicChallengeDataContainer playerPeriodicChallengeDataContainer;
        #endregion 

        #region public void
        /// <summary>
        /// Levels are 1-based, so level N reads reward entry N-1; for example, at level 7 the
        /// seventh entry's checkpointLevel (say 5) becomes the new level.
        /// </summary>
        public void ResetProgress (string id){
			var data = GetPeriodicChallengeData(id);
			var statedata = periodicChallengeSystem.periodicChallengeData[id].periodicChallengeData;

			// Set level to the checkpoint of the current level
			data.level.Value = statedata.levelRewardData[(int) data.level.Value - 1].checkpointLevel;
		}

		/// <summary>
		/// Replaces the whole list, so records that GetPeriodicChallengeData created before this
		/// call are no longer in the container.
		/// </summary>
		public void SetFromData (List<PlayerPeriodicChallengeData> pcd){
			playerPeriodicChallengeDataContainer.playerPeriodicChallengeDataList = pcd;
		}

		public PlayerPeriodicChallengeData GetPeriodicChallengeData(string id){
			var pcd = playerPeriodicChallengeDataContainer.playerPeriodicChallengeDataList.Find(x => x.challengeID.Value.Equals(id));
			// This is indexed before the null check, so the id must already be a key of the
			// challenge system's data even when a record exists.
			var statedata = periodicChallengeSystem.periodicChallengeData[id].periodicChallengeData;
			if(pcd == null){
				int maxTryCount = statedata.configData.maxTryCountAmount;
				pcd = new PlayerPeriodicChallengeData(id);
				pcd.level.Value = 1;
				pcd.life.Value = maxTryCount;
				playerPeriodicChallengeDataContainer.playerPeriodicChallengeDataList.Add(pcd);
			}
			return pcd;
		}

		/// <summary>
		/// Empty ids and ids the challenge system does not know fall back to the game-wide life
		/// maximum from config.
		/// </summary>
		public int MaxLife(string id){
			int devdefault = (int) gameConfigGetter.GameConfig_Misc_GetLifeMaximum().Value;

			if(string.IsNullOrEmpty(id)) return devdefault;

			if(periodicChallengeSystem.periodicChallengeData.ContainsKey(id)){
				return periodicChallengeSystem.periodicChallengeData[id].periodicChallengeData.configData.maxTryCountAmount;
			}else{
				return devdefault;
			}
		}

		public void SetLevel(string id, int val){
			GetPeriodicChallengeData(id).level.Value = val;
		}

		public void AddLevel(string id, int val){
			// Adds to the reactive property's Value in place, so subscribers to the record's level
			// see the change.
			ObscuredIntReactiveProperty _val = GetPeriodicChallengeData(id).level;
			_val.Value += val;
		}

		public void SetLife(string id, int val){
			var pcd = GetPeriodicChallengeData(id);
			pcd.life.Value = val;

			// Values above the cap are clamped: with a cap of 5, setting 8 stores 5.
			if(pcd.life.Value > MaxLife(id)){
				pcd.life.Value = MaxLife(id);
			}
		}

		public void AddLife(string id, int val){
			var pcd = GetPeriodicChallengeData(id);

			var _val = pcd.life;
			_val.Value += val;

			if(pcd.life.Value > MaxLife(id)){
				pcd.life.Value = MaxLife(id);
			}
		}

		public void SetLifeLastChanged(string id, double val){
			GetPeriodicChallengeData(id).lifeLastChanged.Value = val;
		}

		public void SetClaimRewardData(string id, ObscuredStringReactiveCollection val){
			if(val != null){
				GetPeriodicChallengeData(id).claimRewardList = val;
			}else{
				GetPeriodicChallengeData(id).claimRewardList = new ObscuredStringReactiveCollection(new List<string>());
			}
		}

		public void SetClaimRewardData(string id, List<string> val){
			if(val != null){
				GetPeriodicChallengeData(id).claimRewardList = new ObscuredStringReactiveCollection(val);
			}else{
				GetPeriodicChallengeData(id).claimRewardList = new ObscuredStringReactiveCollection(new List<string>());
			}
		}

		/// <summary>
		/// Skips keys already present, so the list holds each reward key at most once.
		/// </summary>
		public void ClaimReward(string id, string val){
			if(!GetPeriodicChallengeData(id).claimRewardList.Contains(val))
				GetPeriodicChallengeData(id).claimRewardList.Add(val);
		}

		public bool IsRewardClaimed (string id, string key){
			return GetPeriodicChallengeData(id).claimRewardList.Contains(key);
		}

        #endregion
    }
}
