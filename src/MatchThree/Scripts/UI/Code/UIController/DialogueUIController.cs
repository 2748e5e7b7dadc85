// Plays dialogues on the dialogue canvas line by line: opens the dialogue state, tells the views each line, and reports when it closes.
using System;
using System.Collections.Generic;
using Dreamscapes.Dialogue;
using Fentaza.Dreamscapes;
using Fentaza.Dreamscapes.UI;
using UnityEngine;
using Zenject;

namespace Dreamscapes.UI
{
    public class DialogueUIController : MonoBehaviour
    {
        /// <summary>
        /// Names both the group fetched for random dialogues and the id queued for the chosen one.
        /// </summary>
        private const string RandomDialogueGroup = "RANDOM";

        [Inject] private DialogueSystem dialogueSystem;
        [Inject] private global::Dreamscapes.Quest.QuestSystem questSystem;
        [Inject] private UIEvent uiEvent;
        [Inject] private AddDialogueSignal addDialogueSignal;
        [Inject] private UpdateDialogueSignal updateDialogueSignal;
        [Inject] private ChangeDialogueTextSignal changeDialogueTextSignal;
        [Inject] private CloseDialogueSignal closeDialogueSignal;
        [Inject] private DialogueFinishedSignal dialogueFinishedSignal;

        // Fired with the quest id when a dialogue that introduces a quest ends.
        public event Action<string> onNewTaskShown;

        /// <summary>
        /// One queued dialogue: the id and index that DialogueSystem.GetDialogue looks it up by.
        /// </summary>
        private struct Request
        {
            public string id;
            public int index;
        }

        /// <summary>
        /// Requests wait here in order while a dialogue is open; Close opens the next one.
        /// </summary>
        private readonly Queue<Request> pending = new Queue<Request>();
        private Request current;
        private List<DialogueItem> lines;
        /// <summary>
        /// Position of the shown line in lines. Lines is null while no dialogue is open.
        /// </summary>
        private int lineIndex;

        public bool IsDialogueOpen { get; private set; }

        /// <summary>
        /// Always queues the request. It opens at once only when nothing is open, otherwise after
        /// the open dialogues close.
        /// </summary>
        public void ShowDialogue(string dialogueId, int index)
        {
            pending.Enqueue(new Request { id = dialogueId, index = index });
            if (!IsDialogueOpen)
            {
                OpenNext();
            }
        }

        public void ShowRandomDialogue()
        {
            // Dropped, not queued, while a dialogue is open.
            if (IsDialogueOpen) return;
            List<global::Dreamscapes.Dialogue.Dialogue> candidates = dialogueSystem.GetDialoguesOfGroup(RandomDialogueGroup);
            if (candidates.Count == 0) return;
            // Random.Range with ints excludes the upper bound, so 3 candidates give 0, 1 or 2.
            int pick = UnityEngine.Random.Range(0, candidates.Count);
            ShowDialogue(RandomDialogueGroup, pick);
        }

        public void ContinueDialogueLine()
        {
            if (!IsDialogueOpen) return;
            lineIndex++;
            if (lineIndex < lines.Count)
            {
                ShowLine();
            }
            else
            {
                Close(false);
            }
        }

        public void SkipDialogue()
        {
            if (IsDialogueOpen)
            {
                // Closes at once with skipped set, whatever lines remain.
                Close(true);
            }
        }

        private void OpenNext()
        {
            // Handles one request per call, since both branches return.
            while (pending.Count > 0)
            {
                current = pending.Dequeue();
                global::Dreamscapes.Dialogue.Dialogue dialogue = dialogueSystem.GetDialogue(current.id, current.index);
                lines = dialogue != null ? dialogue.GetDialogueItem() : new List<DialogueItem>();
                lineIndex = 0;
                // Marked open even with no lines, so requests made before the delayed close are
                // queued.
                IsDialogueOpen = true;

                if (lines.Count == 0)
                {
                    // Nothing to say for this id: it still counts as shown, so the flow that waits for it goes on
                    // (on the next frame: the caller listens for the close after asking for the dialogue).
                    StartCoroutine(CloseNextFrame());
                    return;
                }

                var data = new BookKeepingDialogueData { dialogueId = current.id };
                // Collects each actor once, in the order of its first line.
                foreach (DialogueItem item in lines)
                {
                    if (!data.actorIdList.Contains(item.actorId)) data.actorIdList.Add(item.actorId);
                }
                uiEvent.TriggerChangeActiveState(EnumButtonBehavior.GoToState, EnumState.MainMenu_Dialog);
                addDialogueSignal.Fire(data);
                ShowLine();
                return;
            }
        }

        private System.Collections.IEnumerator CloseNextFrame()
        {
            yield return null;
            Close(false);
        }

        private void ShowLine()
        {
            DialogueItem item = lines[lineIndex];
            updateDialogueSignal.Fire(current.id, item);
            changeDialogueTextSignal.Fire(item.localizedLine);
        }

        private void Close(bool skipped)
        {
            // Kept because OpenNext below overwrites current.
            Request closed = current;
            bool hadLines = lines != null && lines.Count > 0;
            IsDialogueOpen = false;
            lines = null;
            // Only a dialogue with lines pushed MainMenu_Dialog, so only that dialogue pops it.
            if (hadLines)
            {
                uiEvent.TriggerChangeActiveState(EnumButtonBehavior.PopState);
            }
            closeDialogueSignal.Fire(closed.id, skipped);
            dialogueFinishedSignal.Fire(closed.id, skipped);
            // Counts as introducing a quest only for the first dialogue (index 0) of an id that is
            // a key in some quest day.
            if (closed.index == 0 && onNewTaskShown != null && questSystem.GetAllQuests().Exists(day => day.ContainsKey(closed.id)))
            {
                onNewTaskShown(closed.id);
            }
            // A listener of the signals above may already have opened a dialogue through
            // ShowDialogue; this check keeps a second one from opening over it.
            if (!IsDialogueOpen && pending.Count > 0)
            {
                OpenNext();
            }
        }
    }
}
