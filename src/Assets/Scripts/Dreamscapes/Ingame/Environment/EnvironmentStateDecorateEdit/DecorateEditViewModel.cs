// Edit mode of the home scene: one DecorateEditButton over each finished quest that has decorations to change.
using System.Collections.Generic;
using UnityEngine;
using Zenject;

namespace Fentaza.Dreamscapes.Environment.UI
{
    /// <summary>
    /// The buttons are children of this object, so Show and Hide switch all of them at once.
    /// </summary>
    public class DecorateEditViewModel : MonoBehaviour
    {
        [Inject] private DecorateEditButton.Factory buttonFactory;
        [Inject] private DecorationsManager decorationsManager;

        private readonly List<DecorateEditButton> buttons = new List<DecorateEditButton>();

        public void Scan(string[] questIds)
        {
            // Each scan destroys the buttons of the last one first, so repeated scans do not
            // stack. A null list leaves no buttons.
            Clear();
            if (questIds == null) return;
            foreach (string questId in questIds)
            {
                QuestModel quest = decorationsManager.GetQuestModelById(questId);
                // Quests the manager does not return, and quests without decoration groups, get no
                // button.
                if (quest == null || quest.DecorationModelsGroup == null || quest.DecorationModelsGroup.Count == 0) continue;
                DecorateEditButton button = buttonFactory.Create();
                // Passing false keeps the prefab's local layout under this parent. Init then sets
                // the world position.
                button.transform.SetParent(transform, false);
                button.Init(questId, quest.DecorateEditIcon, quest.DecorateEditPosition);
                buttons.Add(button);
            }
        }

        public void Show()
        {
            gameObject.SetActive(true);
        }

        public void Hide()
        {
            gameObject.SetActive(false);
        }

        private void Clear()
        {
            foreach (DecorateEditButton button in buttons)
            {
                // Skips buttons already destroyed elsewhere, which Unity's null check reports as
                // null.
                if (button != null) Destroy(button.gameObject);
            }
            buttons.Clear();
        }
    }
}
