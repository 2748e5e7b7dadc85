/*
 * Holds one dialogue's lines. The constructor parses a raw JSON array into speaker and expression
 * entries. Localized text is filled in lazily from the localization terms under the dialogue's
 * category, either the first time the items are requested or after a language change is flagged.
 * Lines for every configured language can also be parsed separately from a JSON array, with {name}
 * placeholders replaced by the settings' dialogue variables. DialogueItem is the per-line record
 * that carries the actor, the expression and the current localized text.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using I2.Loc;
// using Vellaro.DataPersistenceLib.JsonHandler;
using Vellaro.Utilities;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UnityEngine;
// using Vellaro.Attributes;
using System.Text.RegularExpressions;
// using Fentaza.Dreamscapes.MVC;
using Fentaza.Dreamscapes;
using Dreamscapes.Dialogue.Settings;

namespace Dreamscapes.Dialogue {
    public class Dialogue {
        private DialogueSettings settings;

        public Dialogue(string dialogueGroup, string dialogueId, 
            string _raw, string _nextDialogueId, 
            DialogueSettings dialogueSettings, LocalizationLang lang = LocalizationLang.en_US) {
            DialogueGroup = dialogueGroup;
            DialogueId = dialogueId;
            raw = _raw;
            nextDialogueId = _nextDialogueId;
			dialogueItems = new List<DialogueItem>();
            lineDict = new Dictionary<string, List<string>>();
            settings = dialogueSettings;
            languageChanged = false;
            initialFetch = false;
            ParseRaw(lang);
        }

        public string DialogueGroup { get; set; }
        public string DialogueId { get; set; }
        public string Category {
            get {
                // For example, DialogueId "intro" gives "Dialogues/intro", the prefix under which
                // FetchLocalization looks up its terms.
                return string.Format("Dialogues/{0}", DialogueId);
            }
        }
        private string raw { get; set; }
        private string nextDialogueId { get; set; }
        private List<DialogueItem> dialogueItems { get; set; }
        private Dictionary<string, List<string>> lineDict;

        public List<DialogueItem> GetDialogueItem() {
            // Localization is pulled on the first call and again whenever SetLocalization has set
            // the flag. The same list instance is returned each time, so callers see the text
            // updated in place.
            if (languageChanged || !initialFetch) {
                FetchLocalization();
            }
            return dialogueItems;
        }

        public string GetNextDialogueId() {
            return nextDialogueId;
        }

        private void FetchLocalization() {
            initialFetch = true;
            var categoryTerms = LocalizationManager.GetTermsList (Category);
			// Terms are sorted so that the i-th term is paired with the i-th parsed item. The
			// order of the raw JSON array must therefore line up with the sorted term names.
			categoryTerms = categoryTerms.OrderBy (x => x).ToList ();

            var localizedDialogue = new string[categoryTerms.Count];
            for (int i = 0; i < categoryTerms.Count; ++i) {
                localizedDialogue[i] = LocalizationWrapper.GetTranslation(categoryTerms[i], true);
            }
            for (int i = 0; i < dialogueItems.Count; ++i) {
                // With, say, 3 terms and 5 items, items 3 and 4 get a "Missing Localization" text
                // naming the category and the index instead of throwing.
                if (i > localizedDialogue.Length - 1) {
                    dialogueItems[i].localizedLine = "Missing Localization " 
                        + Category + ", Line " + i;
                } else {
                    dialogueItems[i].localizedLine = localizedDialogue[i];
                }
            }
        }

        public void SetLocalization(LocalizationLang lang) {
            languageChanged = true;
        }

        bool languageChanged;
        bool initialFetch;

        public void AddLocalizedLine(string dialogueData) {
            // Each array element is read with the language code as the key, so every element must
            // hold one property per configured language. Dictionary.Add throws if that language is
            // already stored, so a second call with the same settings fails.
            for (var lang = 0; lang < settings.languages.Count; ++lang) {
                List<string> lines = new List<string>();
                var langContainer = JArray.Parse(dialogueData);
                foreach (var line in langContainer) {
                    lines.Add(NormalizeString(line[settings.languages[lang]].ToString()));
                }
                lineDict.Add(settings.languages[lang], lines);
            }
        }

        private void ParseRaw(LocalizationLang lang = LocalizationLang.en_US) {
			// Each element must have "actor" and "expression" properties. The localized text stays
			// empty until FetchLocalization runs.
			var rawArray = JArray.Parse (raw);
			if (rawArray.Count < 0) {
				Debug.LogWarning ("There is no readable data");
				return;
			}

			foreach (var item in rawArray) {
                dialogueItems.Add(new DialogueItem(item["actor"].ToString(),
                                                   item["expression"].ToString()));
			}
		}

        /// <summary>
        /// The lazy match takes the shortest brace pair, so "{a} and {b}" yields two matches, "{a}"
        /// and "{b}", rather than one spanning both.
        /// </summary>
        const string placeholderRegex = @"{(.*?)}";

        private string NormalizeString(string str) {
            var result = str;
            var matched = Regex.Matches(result, placeholderRegex);
            foreach (Match match in matched) {
                // Strips the braces, so "{player}" becomes "player" for the variable lookup.
                var placeholder = match.Value.Substring(1, match.Value.Length-2);
                var value = settings.GetDialogueVarValue(placeholder);
                // When the variable has no value, the placeholder is left in the text as it is.
                // Replace swaps every occurrence, so a repeated placeholder is fully handled by
                // its first match.
                if (!string.IsNullOrEmpty(value)) {
                    result = result.Replace(match.Value, value);
                }
            }
            return result;
        }
	}

    /// <summary>
    /// Plain record for one line. The actor and expression are fixed after construction, while
    /// localizedLine is overwritten by Dialogue on each localization fetch.
    /// </summary>
    public class DialogueItem {
        public DialogueItem(string actorId, string expressionId, string localizedLine) {
            this.actorId = actorId;
            this.expressionId = expressionId;
            this.localizedLine = localizedLine;
        }
        public DialogueItem(string actorId, string expressionId) {
            this.actorId = actorId;
            this.expressionId = expressionId;
            this.localizedLine = string.Empty;
        }

        public string actorId { get; private set; }
        public string expressionId { get; private set; }
        public string localizedLine {
            get;
            set;
        }
    }
}
