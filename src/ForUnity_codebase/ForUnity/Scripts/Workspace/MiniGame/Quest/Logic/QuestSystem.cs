/*
 * Tracks a day-based quest chain: it loads quest definitions, localization and icons from
 * Resources, restores finished and active quest ids from player data, and works out the current
 * day and how far through it the player is. LoadQuest chains the loading steps in a fixed order,
 * so finished ids are known before definitions are filtered, and definitions exist before active
 * quests and progress are resolved. Afterwards RemoveQuest finishes a quest and AddQuest unlocks
 * its successors. Both save the id collections through the mutator and raise onQuestAdded or
 * onQuestRemoved. The first two '-' separated parts of a quest id form the day prefix that groups
 * quests into days.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using Dreamscapes.Dialogue.Settings;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Linq;
using Fentaza.Dreamscapes;
using GlobalSignal = Fentaza.Dreamscapes.GlobalSignal;
using UniRx;
using UnityEngine;
using Zenject;

namespace Dreamscapes.Quest {
	public class QuestSystem {
		/// <summary>
		/// Holds only quests not yet finished: loading skips finished ids and RemoveQuest deletes
		/// entries, so this is the pool AddQuest and GetNextQuests scan.
		/// </summary>
		private Dictionary<string, Quest> questDict = new Dictionary<string, Quest> ();
		private QuestLocalization questLocalization = new QuestLocalization ();
		/// <summary>
		/// One dictionary per day, in file order, including finished quests; GetQuest and
		/// GetQuestDayIndex search this, so lookups also succeed for finished ids.
		/// </summary>
		private List<Dictionary<string, Quest>> allQuests = new List<Dictionary<string, Quest>> ();
		private ObscuredStringReactiveCollection ActiveQuest = new ObscuredStringReactiveCollection ();
		private Dictionary<string, Sprite> questIconDict = new Dictionary<string, Sprite> ();
		private ObscuredStringReactiveCollection finishedQuest = new ObscuredStringReactiveCollection ();

		private const string PATH_LOCAL = "Quest/Quests/Quest";
		private const string PATH_LOCAL_LOCALIZATION = "Quest/Quests/Localization/Quest";
		private const string PATH_LOCAL_ICON = "Quest/Textures";

		[Inject] DialogueSettings _dialogueSettings;
		[Inject] GlobalSignal.QuestFinishedSignal questFinishedSignal;
		[Inject] PlayerStateData playerStateData;
		[Inject] PlayerQuestData playerQuestData;
		[Inject] PlayerQuestDataMutator playerQuestDataMutator;
		[Inject] BookKeepingQuestData bookKeepingQuestData;
		[Inject] PlayerStateDataMutator playerStateDataMutator;

		public event Action<string, Quest> onQuestAdded;
		public event Action<string> onQuestRemoved;

		public QuestSystem (DialogueSettings dialogueSettings) {
			_dialogueSettings = dialogueSettings;
		}

		public bool IsLoaded { get; private set; } = false;

		/// <summary>
		/// Sum of Weight over quests finished in the current day; reset to 0 when the day changes
		/// or an EndDay quest is finished.
		/// </summary>
		public float TotalFinishedQuestsCurrentDayWeight { get; private set; } = 0;
		public int CurrentDayIndex { get; private set; }
		public string CurrentDayPrefix { get; private set; }
		public float QuestProgressCurrentDay {
			get { return GetQuestProgress (0); }
		}

		/// <summary>
		/// Replaces every collection and sets CurrentDayIndex to -1 (no day yet) before loading, so
		/// a second call rebuilds all state from scratch.
		/// </summary>
		public void Init (GenericCallback callback) {
			questDict = new Dictionary<string, Quest> ();
			questLocalization = new QuestLocalization ();
			finishedQuest = new ObscuredStringReactiveCollection ();
			ActiveQuest = new ObscuredStringReactiveCollection ();
			allQuests = new List<Dictionary<string, Quest>> ();
			questIconDict = new Dictionary<string, Sprite> ();
			CurrentDayIndex = -1;
			CurrentDayPrefix = string.Empty;
			LoadQuest (callback);
		}

		/// <summary>
		/// Subtracts the given quest's weight, giving the day's progress as it was before that
		/// quest was finished; returns 0 if the id is unknown.
		/// </summary>
		public float QuestProgressBeforeCurrentDay (string prevQuestId) {
			var questInstance = GetQuest (prevQuestId);
			if (questInstance != null) {
				return GetQuestProgress (-questInstance.Weight);
			}
			return 0;
		}

		public float GetQuestProgress (float additionProgress) {
			if (allQuests != null) {
				if (CurrentDayIndex >= 0 && CurrentDayIndex < allQuests.Count) {
					// EndDay quests are left out of the total. Example: weights 2 and 3 plus an
					// EndDay quest give a total of 5; finished weight 3 yields 0.6, and the clamp
					// keeps negative offsets from QuestProgressBeforeCurrentDay at 0.
					var totalWeights = allQuests[CurrentDayIndex].Where ((x) => x.Value.Goal != Quest.GoalType.EndDay).Sum (x => x.Value.Weight);
					var finishedQuestWeights = TotalFinishedQuestsCurrentDayWeight + additionProgress;
					float currentDayProgress = (float)finishedQuestWeights / totalWeights;
					return Mathf.Clamp (currentDayProgress, 0, 1);
				} else {
					return 0;
				}
			} else {
				return 0;
			}
		}

		/// <summary>
		/// Treats newFinishedQuestId as already finished, so this can run before RemoveQuest
		/// records it. A quest qualifies when it lists that id and all its other prerequisites are
		/// in finishedQuest. The prerequisite array is copied so Remove does not alter the quest.
		/// </summary>
		public List<string> GetNextQuests (string newFinishedQuestId) {
			var nextQuestIds = new List<string> ();
			foreach (var quest in questDict) {
				var prereqQuestIds = new List<string> (quest.Value.Prerequisite);
				if (prereqQuestIds.Contains (newFinishedQuestId) && !nextQuestIds.Contains (quest.Key)) {
					prereqQuestIds.Remove (newFinishedQuestId);
					if (IsPrereqFulfilled (prereqQuestIds.ToArray ())) {
						nextQuestIds.Add (quest.Key);
					}
				}
			}
			return nextQuestIds;
		}

		/// <summary>
		/// Activates every remaining quest whose prerequisites are all finished and that is not
		/// already active; a quest with an empty prerequisite list always qualifies. The active
		/// list is saved after each addition.
		/// </summary>
		public void AddQuest (string newFinishedQuestId) {
			foreach (var quest in questDict) {
				if (IsPrereqFulfilled (quest.Value.Prerequisite) && !ActiveQuest.Contains (quest.Key)) {
					ActiveQuest.Add (quest.Key);
					playerQuestDataMutator.SetActiveQuest (this.ActiveQuest);
					OnQuestAdded (quest.Key, quest.Value);
				}
			}

			// Only the first active id decides the day. Example: with CurrentDayPrefix "AD1" and
			// first active id "A-D2-1", the prefix becomes "AD2", the index goes up by one and the
			// day's finished weight restarts at 0.
			if (ActiveQuest.Count > 0) {
				var questId = (string)ActiveQuest[0];
				var dayPrefix = GetDayPrefixFromQuestID (questId);
				if (dayPrefix != CurrentDayPrefix) {
					CurrentDayPrefix = dayPrefix;
					CurrentDayIndex += 1;
					TotalFinishedQuestsCurrentDayWeight = 0;
				}
			}
		}

		/// <summary>
		/// Deducts the quest's Cost from the stars and records it as finished before firing the
		/// signal and saving, so listeners and saved data already see the new finished id.
		/// </summary>
		public void RemoveQuest (Quest quest) {
			playerStateDataMutator.AddStar (-quest.Cost);

			finishedQuest.Add (quest.questId);
			TotalFinishedQuestsCurrentDayWeight += quest.Weight;
			if (quest.Goal == Quest.GoalType.EndDay) {
				TotalFinishedQuestsCurrentDayWeight = 0;
			}
			// Once the finished count reaches the total number of quests, the index moves up one;
			// from the last day that is past the end, so GetQuestProgress returns 0.
			if (finishedQuest.Count >= allQuests.Sum (item => item.Count)) {
				CurrentDayIndex += 1;
			}
			questFinishedSignal.Fire ();
			playerQuestDataMutator.SetFinishedQuest (this.finishedQuest);
			playerQuestDataMutator.SetPreviousQuestId (quest.questId);
			questDict.Remove (quest.questId);
			ActiveQuest.Remove (quest.questId);
			playerQuestDataMutator.SetActiveQuest (this.ActiveQuest);
			OnQuestRemoved (quest.questId);
		}

		public void RemoveQuest (string questId) {
			RemoveQuest (GetQuest (questId));
		}

		public List<Dictionary<string, Quest>> GetAllQuests () {
			return allQuests;
		}

		public ReactiveCollection<ObscuredString> GetActiveQuests () {
			return ActiveQuest;
		}

		/// <summary>
		/// Entries are null for active ids that GetQuest cannot find in allQuests.
		/// </summary>
		public List<Quest> GetAllActiveQuests () {
			var activeQuestIds = GetActiveQuests ();
			var quests = new List<Quest> ();
			for (int i = 0; i < activeQuestIds.Count; i++) {
				quests.Add (GetQuest (activeQuestIds[i]));
			}
			return quests;
		}

		public Quest[] GetFinishedQuests () {
			var questIds = GetFinishedQuestIds ();
			var quests = new Quest[questIds.Count];
			for (int i = 0; i < quests.Length; i++) {
				quests[i] = GetQuest (questIds[i]);
			}
			return quests;
		}

		public ObscuredStringReactiveCollection GetFinishedQuestIds () {
			return finishedQuest;
		}

		public Sprite GetQuestIcon (Quest questInstance) {
			Sprite iconSprite = null;
			if (questInstance != null) {
				var iconId = questInstance.QuestIcon;
				var goalType = questInstance.Goal;
				iconSprite = GetQuestIcon (iconId, goalType);
			}
			return iconSprite;
		}

		/// <summary>
		/// Falls back to a default icon chosen by goal type, looked up in the same dictionary; the
		/// result is null when neither sprite was loaded. Unlisted goal types share the decorate
		/// icon.
		/// </summary>
		public Sprite GetQuestIcon (string iconId, Quest.GoalType goalType = Quest.GoalType.None) {
			Sprite iconSprite = null;
			string defaultSpriteId = string.Empty;
			if (questIconDict.TryGetValue (iconId, out iconSprite) == false) {
				switch (goalType) {
					case Quest.GoalType.Decorate:
						defaultSpriteId = "icon_quest_decorate";
						break;
					case Quest.GoalType.Fix:
						defaultSpriteId = "icon_quest_fix";
						break;
					case Quest.GoalType.Dialogue:
						defaultSpriteId = "Quest_Amelia";
						break;
					case Quest.GoalType.EndDay:
						defaultSpriteId = "icon_quest_newday";
						break;
					default:
						defaultSpriteId = "icon_quest_decorate";
						break;
				}
				questIconDict.TryGetValue (defaultSpriteId, out iconSprite);
			}
			return iconSprite;
		}

		/// <summary>
		/// Each SelectMany stage subscribes only after the previous one emits. The stages run
		/// synchronously, and the emitted value is discarded. An exception in any stage, such as a
		/// missing resource or bad JSON, reaches the error handler, which reports false and leaves
		/// IsLoaded unset.
		/// </summary>
		public void LoadQuest (GenericCallback callback) {
			var stream = loadFinishedQuestStream ()
				.SelectMany (finishedQuests => loadLocalizationStream (), (finishedQuests, localization) => new { finishedQuests, localization })
				.SelectMany (a => loadQuestStream (), (a, dialogues) => new { a, dialogues })
				.SelectMany (a => loadActiveQuestStream (), (a, activeQuests) => new { a, activeQuests })
				.SelectMany (a => loadQuestProgressStream (), (a, questProgress) => new { a, questProgress })
				.SelectMany (a => LoadQuestIconStream (), (a, questIcons) => a.a.a.dialogues);

			stream.Subscribe (result => {
				IsLoaded = true;
				callback?.Invoke (true, null);
			}, ex => {
				Debug.LogError (ex.Message);
				callback?.Invoke (false, ex.Message);
			});
		}

		/// <summary>
		/// Each array element needs a "Keys" value and one property per configured language;
		/// Dictionary.Add throws on a repeated key, which fails the load.
		/// </summary>
		private void LoadLocalLocalization () {
			var textFile = Resources.Load<TextAsset> (PATH_LOCAL_LOCALIZATION);
			var jsonText = textFile.text;
			var allLanguages = _dialogueSettings.languages;
			JArray jsonObject = JArray.Parse (jsonText);
			foreach (var value in jsonObject) {
				var dict = new Dictionary<string, string> ();
				foreach (var language in allLanguages) {
					dict.Add (language, value[language].ToString ());
				}
				questLocalization.localizationDict.Add (value["Keys"].ToString (), dict);
			}
		}

		/// <summary>
		/// A new day starts whenever an entry's prefix differs from the previous entry's, so quests
		/// of one day must be contiguous in the file. If a prefix reappears later, it opens a
		/// separate day dictionary. Entries without a questId are skipped.
		/// </summary>
		private void LoadLocalQuest () {
			var currentDayPrefix = String.Empty;
			var textFile = Resources.Load<TextAsset> (PATH_LOCAL);
			var jsonText = textFile.text;
			JArray jsonObject = JArray.Parse (jsonText);
			int dayIndex = -1;
			foreach (var value in jsonObject) {
				var quest = value.ToObject<Quest> ();
				if (string.IsNullOrEmpty (quest.questId)) {
					continue;
				}
				if (!finishedQuest.Contains (quest.questId)) {
					questDict.Add (quest.questId, quest);
				}
				var dayPrefix = GetDayPrefixFromQuestID (quest.questId);
				if (dayPrefix != currentDayPrefix) {
					dayIndex++;
					currentDayPrefix = dayPrefix;
					allQuests.Add (new Dictionary<string, Quest> ());
				}
				allQuests[dayIndex].Add (quest.questId, quest);
			}
		}

		/// <summary>
		/// Takes the player data's collection instance itself, and raises onQuestAdded only for
		/// saved ids still present in questDict.
		/// </summary>
		private void LoadLocalActiveQuest () {
			ActiveQuest = playerQuestData.activeQuest;
			foreach (ObscuredString questIdObscuredObject in ActiveQuest) {
				var questId = (string)questIdObscuredObject;
				Quest quest;
				if (questDict.TryGetValue (questId, out quest)) {
					OnQuestAdded (questId, quest);
				}
			}
		}

		/// <summary>
		/// Activates unfinished quests whose prerequisites are met but that were not in the saved
		/// active list, then saves the list on each iteration.
		/// </summary>
		private void HandleMissingActiveQuest () {
			if (questDict == null) return;
			if (questDict.Count <= 0) return;
			foreach (var item in questDict) {
				if (finishedQuest.Contains (item.Key)) continue;
				if (ActiveQuest.Contains (item.Key)) continue;
				if (IsPrereqFulfilled (item.Value.Prerequisite)) {
					ActiveQuest.Add (item.Key);
					OnQuestAdded (item.Key, item.Value);
				}
				playerQuestDataMutator.SetActiveQuest (this.ActiveQuest);
			}
		}

		private void LoadLocalFinishedQuest () {
			finishedQuest = playerQuestData.finishedQuest;
		}

		private IObservable<Unit> LoadQuestIconStream () {
			return Observable.Create (
				delegate (IObserver<Unit> obs) {
					LoadQuestIcon ();
					obs.OnNext (Unit.Default);
					obs.OnCompleted ();
					return Disposable.Empty;
				}
			);
		}
		private void LoadQuestIcon () {
			var allLoadedSprites = Resources.LoadAll<Sprite> (PATH_LOCAL_ICON);
			if (allLoadedSprites != null) {
				for (int i = 0; i < allLoadedSprites.Length; i++) {
					// Sprites are keyed by name, so two sprites with the same name make
					// Dictionary.Add throw and fail the load.
					questIconDict.Add (allLoadedSprites[i].name, allLoadedSprites[i]);
				}
			}
		}

		private IObservable<Unit> loadLocalizationStream () {
			return Observable.Create (
				delegate (IObserver<Unit> obs) {
					LoadLocalLocalization ();
					obs.OnNext (Unit.Default);
					obs.OnCompleted ();
					return Disposable.Empty;
				}
			);
		}

		private IObservable<Unit> loadQuestStream () {
			return Observable.Create (
				delegate (IObserver<Unit> obs) {
					LoadLocalQuest ();
					obs.OnNext (Unit.Default);
					obs.OnCompleted ();
					return Disposable.Empty;
				}
			);
		}

		private IObservable<Unit> loadActiveQuestStream () {
			return Observable.Create (
				delegate (IObserver<Unit> obs) {
					LoadLocalActiveQuest ();
					HandleMissingActiveQuest ();
					obs.OnNext (Unit.Default);
					obs.OnCompleted ();
					return Disposable.Empty;
				}
			);
		}

		private IObservable<Unit> loadFinishedQuestStream () {
			return Observable.Create (
				delegate (IObserver<Unit> obs) {
					LoadLocalFinishedQuest ();
					obs.OnNext (Unit.Default);
					obs.OnCompleted ();
					return Disposable.Empty;
				}
			);
		}

		/// <summary>
		/// Picks the current day. With nothing active and nothing finished, it starts at day 0 from
		/// the first quest of the first day, which needs at least one loaded quest. With everything
		/// finished, the index equals the day count. Otherwise, with nothing active, the index
		/// stays at -1 from Init.
		/// </summary>
		private IObservable<Unit> loadQuestProgressStream () {
			return Observable.Create (
				delegate (IObserver<Unit> obs) {
					var activeQuests = ActiveQuest;
					if (activeQuests.Count == 0) {
						if (finishedQuest.Count == 0) {
							CurrentDayIndex = 0;
							TotalFinishedQuestsCurrentDayWeight = 0;
							var firstQuestKey = allQuests[0].Keys.ElementAt (0);
							CurrentDayPrefix = GetDayPrefixFromQuestID (firstQuestKey);
						} else if (finishedQuest.Count >= allQuests.Sum (item => item.Count)) {
							CurrentDayIndex = allQuests.Count;
							TotalFinishedQuestsCurrentDayWeight = 0;
						} else {
							//new quest exist;
							Debug.Log ("[Quest] Possible new quests exist");
						}
					} else {
						var questId = (string)activeQuests[0];
						var dayIndex = GetQuestDayIndex (questId);
						CurrentDayPrefix = GetDayPrefixFromQuestID (questId);
						CurrentDayIndex = dayIndex;
						// Re-adds the weights of quests already finished in the active quest's
						// day; ids GetQuest cannot find count as 0.
						var finishedQuestsInCurrentDay = finishedQuest.Where (finishedQuestId => GetQuestDayIndex (finishedQuestId) == CurrentDayIndex);
						TotalFinishedQuestsCurrentDayWeight = finishedQuestsInCurrentDay.Sum (x => GetQuest (x) == null ? 0 : GetQuest (x).Weight);
					}
					obs.OnNext (Unit.Default);
					obs.OnCompleted ();
					return Disposable.Empty;
				}
			);
		}

		/// <summary>
		/// An empty prerequisite array counts as fulfilled.
		/// </summary>
		private bool IsPrereqFulfilled (string[] requiredQuestIds) {
			// All requiredQuestIds have to be finished
			bool isFulfilled = true;
			for (int i = 0; i < requiredQuestIds.Length; i++) {
				if (!finishedQuest.Contains (requiredQuestIds[i])) {
					isFulfilled = false;
					break;
				}
			}
			return isFulfilled;
		}

		/// <summary>
		/// Example: "A-D12-3" gives the second part "D12", and removing "D" leaves 12. An id with
		/// fewer than two parts or a non-numeric day throws.
		/// </summary>
		public static int GetDayFromQuestID (string questID) {
			return int.Parse (questID.Split ('-') [1].Replace ("D", string.Empty));
		}

		/// <summary>
		/// Example: "A-D12-3" becomes "AD12"; every quest sharing this prefix belongs to the same
		/// day.
		/// </summary>
		public static string GetDayPrefixFromQuestID (string questID) {
			var split = questID.Split ('-');
			return split[0] + split[1];
		}

		public void OnQuestAdded (string questId, Quest quest) {
			this.onQuestAdded?.Invoke (questId, quest);
		}

		public void OnQuestRemoved (string questId) {
			this.onQuestRemoved?.Invoke (questId);
		}

		/// <summary>
		/// Days are searched in order and the first match wins; an unknown id logs a warning and
		/// returns null.
		/// </summary>
		public Quest GetQuest (string questId) {
			Quest result;
			foreach (var item in allQuests) {
				if (item.ContainsKey (questId) && item.TryGetValue (questId, out result)) {
					return result;
				}
			}
			Debug.LogWarning ("Missing questId in allQuest: " + questId);
			return null;
		}

		public int GetQuestDayIndex (string questId) {
			for (var i = 0; i < allQuests.Count; i++) {
				if (allQuests[i].ContainsKey (questId)) {
					return i;
				}
			}
			Debug.LogWarning ("Missing questId in allQuest: " + questId);
			return -1;
		}

		/// <summary>
		/// The index is not range-checked; a value outside 0 to allQuests.Count - 1 throws.
		/// </summary>
		public Dictionary<string, Quest> GetQuestDictByDayIndex (int dayIndex) {
			return allQuests[dayIndex];
		}

		/// <summary>
		/// Compares the star count with the cheapest active quest's Cost. With no active quests the
		/// minimum stays int.MaxValue, so the result is false unless stars equal that value.
		/// </summary>
		public bool IsDustEnough () {
			int currentDust = (int)playerStateData.star.Value;
			var activeQuests = GetAllActiveQuests ();
			int minimalDust = int.MaxValue;
			foreach (var item in activeQuests) {
				if (item.Cost < minimalDust) {
					minimalDust = item.Cost;
				}
			}
			return currentDust >= minimalDust;
		}
	}
}
