/*
 * Shows only the NPCs that active quests call for. Once the quest system reports it has loaded,
 * every character in the inspector map is hidden, and then those named by any active quest are
 * shown again. Adding a quest repeats the whole scan.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using Zenject;
using System.Collections;
using Dreamscapes.Quest;

namespace Fentaza.Dreamscapes.Environment {

	public class CharactersManager : MonoBehaviour {
		[Inject] private QuestSystem questSystem;

		// Inspector
		public EnvironmentMap.StringGameObjectDictionary CharactersDictionary;

		private void OnEnable () {
			questSystem.onQuestAdded += OnQuestAdded;
		}

		private void OnDisable () {
			questSystem.onQuestAdded -= OnQuestAdded;
		}

		private void Start () {
			StartCoroutine (Initialize ());
		}

		private IEnumerator Initialize () {
			// Polls once per frame until quest data is loaded, so the first scan never runs
			// against an unloaded system.
			while (!questSystem.IsLoaded) {
				yield return null;
			}

			ScanActiveQuests ();
		}

		private void ScanActiveQuests () {
			// Reset all NPCs
			var characterList = CharactersDictionary.Values.ToList ();
			for (int i = 0; i < characterList.Count; i++) {
				characterList[i].SetActive (false);
			}

			var quests = this.questSystem.GetAllActiveQuests ();

			for (int i = 0; i < quests.Count; i++) {
				ActivateNpcs (quests[i].ActiveNpcs);
			}
		}

		private void ActivateNpcs (string[] activeNpcs) {
			for (int i = 0; i < activeNpcs.Length; i++) {
				ActivateNpc (activeNpcs[i]);
			}
		}

		private void ActivateNpc (string characterKey) {
			// NPC keys with no matching character are skipped. A name listed by several quests is
			// simply activated again.
			if (!CharactersDictionary.ContainsKey (characterKey)) {
				return;
			}

			var character = CharactersDictionary[characterKey];
			character.SetActive (true);
		}

		private void OnQuestAdded (string questId, Quest quest) {
			ScanActiveQuests ();
		}
	}
}
