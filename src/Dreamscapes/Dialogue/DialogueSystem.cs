// Loads the game's dialogues (Resources "Dialogue/Dialogues": the lines of each dialogue, grouped by quest) and finds them by id.
using System.Collections.Generic;
using System.Linq;
using Dreamscapes.Dialogue.Settings;
using Fentaza.Dreamscapes;
using Newtonsoft.Json.Linq;
using UnityEngine;
using Zenject;

namespace Dreamscapes.Dialogue
{
    public class DialogueSystem
    {
        /// <summary>
        /// Resources.Load takes this path relative to a Resources folder and without the file
        /// extension.
        /// </summary>
        private const string PATH_LOCAL = "Dialogue/Dialogues";

        [Inject] private DialogueSettings dialogueSettings;

        // Dialogue groups (a quest id) in file order, each with its dialogues in order.
        private readonly Dictionary<string, List<Dialogue>> groups = new Dictionary<string, List<Dialogue>>();
        /// <summary>
        /// Every dialogue by its id; a later entry whose id was already seen replaces the earlier
        /// one here, while the group lists keep both.
        /// </summary>
        private readonly Dictionary<string, Dialogue> dialogues = new Dictionary<string, Dialogue>();

        // Each entry: { "group": "A01-D01-01", "id": "A01-D01-01-0", "dialogue": [ {"actor":..,"expression":..}, ...], "next": "" }.
        public void Init(LocalizationLang lang, GenericCallback callback)
        {
            // Clearing first makes Init repeatable: a second call rebuilds both maps instead of
            // adding duplicates to the group lists.
            groups.Clear();
            dialogues.Clear();
            TextAsset file = Resources.Load<TextAsset>(PATH_LOCAL);
            if (file == null)
            {
                Debug.LogWarning("[DialogueSystem] No dialogue data at Resources/" + PATH_LOCAL);
            }
            else
            {
                foreach (JToken entry in JArray.Parse(file.text))
                {
                    string group = (string)entry["group"] ?? string.Empty;
                    string id = (string)entry["id"];
                    // Entries without an id are skipped entirely; entries without a group fall
                    // under the empty-string group.
                    if (string.IsNullOrEmpty(id)) continue;
                    // A missing dialogue field is passed on as the text of an empty JSON array
                    // rather than null.
                    string raw = entry["dialogue"] != null ? entry["dialogue"].ToString() : "[]";
                    var dialogue = new Dialogue(group, id, raw, (string)entry["next"] ?? string.Empty, dialogueSettings, lang);
                    dialogues[id] = dialogue;
                    List<Dialogue> list;
                    if (!groups.TryGetValue(group, out list))
                    {
                        list = new List<Dialogue>();
                        groups.Add(group, list);
                    }
                    list.Add(dialogue);
                }
            }
            // The callback reports success even when the file was missing, which leaves both maps
            // empty so later lookups return null.
            if (callback != null) callback(true, null);
        }

        public void SetLanguage(LocalizationLang lang)
        {
            foreach (Dialogue dialogue in dialogues.Values)
            {
                // Only dialogues loaded by the last Init are updated; calling this before Init
                // changes nothing.
                dialogue.SetLocalization(lang);
            }
        }

        public Dialogue GetDialogue(string dialogueId)
        {
            Dialogue dialogue;
            return dialogueId != null && dialogues.TryGetValue(dialogueId, out dialogue) ? dialogue : null;
        }

        // The index-th dialogue of a group (0: before the quest, 1: after it); a dialogue id itself also works.
        public Dialogue GetDialogue(string groupId, int index)
        {
            List<Dialogue> list;
            if (groupId != null && groups.TryGetValue(groupId, out list))
            {
                return index >= 0 && index < list.Count ? list[index] : null;
            }
            // When no group has this id, index 0 falls back to the single dialogue with that id
            // and any other index gives null; e.g. ("A01-D01-01-0", 0) returns that dialogue if no
            // group bears that name.
            return index == 0 ? GetDialogue(groupId) : null;
        }

        public List<Dialogue> GetDialoguesOfGroup(string groupId)
        {
            List<Dialogue> list;
            // ToList returns a copy, so callers can change it without touching the stored order;
            // an unknown or null group gives a new empty list.
            return groupId != null && groups.TryGetValue(groupId, out list) ? list.ToList() : new List<Dialogue>();
        }
    }
}
