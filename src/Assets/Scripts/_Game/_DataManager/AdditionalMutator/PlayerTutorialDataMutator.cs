/*
 * Tracks two kinds of finished tutorial: environment tutorials as a collection of done keys, and
 * match-three tutorials as a key-to-bool dictionary. The dictionary works as a cache. A key it
 * lacks is answered by the player data manager, then stored. Every store is followed by a save of
 * the match-three tutorial data.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Fentaza.Dreamscapes {
	using CodeStage.AntiCheat.ObscuredTypes;

	public class PlayerTutorialDataMutator {

		#region Zenject Injection
		[Zenject.Inject]
		private PlayerTutorialData playerTutorialData;

		[Zenject.Inject]
		private PlayerDataManager playerDataManager;
		#endregion 

		#region Environment tutorial
		public void SetTutorialEnvironmentData(ObscuredStringReactiveCollection val){
			playerTutorialData.tutorialDoneKeys = val; 
		}

		public void SetTutorialEnvironmentData(List<string> val){
			playerTutorialData.tutorialDoneKeys = new ObscuredStringReactiveCollection(val);
		}

		/// <summary>
		/// Marks a tutorial done by adding its key once; a key already present is left as it is.
		/// </summary>
		public void ClearTutorialEnvironment(string val){
			if(!playerTutorialData.tutorialDoneKeys.Contains(val))
				playerTutorialData.tutorialDoneKeys.Add(val);
		}

		public bool IsTutorialDone(string key){
			return playerTutorialData.tutorialDoneKeys.Contains(key);
		}
		#endregion

		#region Match Three Tutorial
		public void SetTutorialMatchThreeData(Dictionary<string, bool> val){
			// A null input becomes an empty dictionary so later lookups and writes have a
			// dictionary to use.
			if(val == null){
				val = new Dictionary<string, bool>();
			}

			playerTutorialData.tutorialMatchThreeDoneKeys = val;
		}

		public bool IsMatchThreeTutorialDone(string key){

			if(playerTutorialData.tutorialMatchThreeDoneKeys == null)
				playerTutorialData.tutorialMatchThreeDoneKeys = new Dictionary<string, bool>();

			if(playerTutorialData.tutorialMatchThreeDoneKeys.ContainsKey(key)){
				return playerTutorialData.tutorialMatchThreeDoneKeys[key];
			}

			// The first query for a key asks the player data manager and caches the answer, which
			// also triggers a save.
			bool done = playerDataManager.IsTutorialClear(key);
			SetMatchThreeTutorialDone(key, done);

			return done;
		}

		public void ClearMatchThreeTutorial(string key){
			SetMatchThreeTutorialDone(key, true);
		}

		public void SetMatchThreeTutorialDone(string key, bool done){
			if(playerTutorialData.tutorialMatchThreeDoneKeys == null)
				playerTutorialData.tutorialMatchThreeDoneKeys = new Dictionary<string, bool>();

			// A new key is added first; the assignment below then sets the value whether the key
			// was just added or already existed.
			if(!playerTutorialData.tutorialMatchThreeDoneKeys.ContainsKey(key)){
				playerTutorialData.tutorialMatchThreeDoneKeys.Add(key, done);
			}

			playerTutorialData.tutorialMatchThreeDoneKeys[key] = done;

			// Saves on every call, including calls from IsMatchThreeTutorialDone when it fills the
			// cache.
			playerDataManager.SaveMatchThreeTutorialData();
		}
		#endregion
	}
}
