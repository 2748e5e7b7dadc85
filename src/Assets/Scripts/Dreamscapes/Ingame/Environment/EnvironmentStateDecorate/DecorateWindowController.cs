// The decorate window: lists the decoration choices of a quest, previews the one picked and reports confirm or cancel.
using System;
using System.Collections.Generic;
using Fentaza.Dreamscapes.DataBinding;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

namespace Fentaza.Dreamscapes
{
    /// <summary>
    /// SetPreview builds items, SelectItem and the item buttons change selected, and Confirm and
    /// Cancel report it through OnPreviewItemFinishSelection. itemButtons[i] maps to items[i].
    /// </summary>
    public class DecorateWindowController : MonoBehaviour
    {
        [Inject] private PlayerDecorationDataMutator playerDecorationDataMutator;
        [Inject] private GameConfigGetter gameConfigGetter;
        [Inject] private Environment.DecorationsManager decorationsManager;

        [SerializeField] private Button buttonConfirm;
        [SerializeField] private Button buttonCancel;
        // One button per decoration choice, in order.
        [SerializeField] private List<Button> itemButtons = new List<Button>();

        /// <summary>
        /// Fires on every pick, including a repeat pick of the same item.
        /// </summary>
        public event Action<DecoratePreviewItemContext> OnPreviewItemSelected;
        public event Action<bool, DecoratePreviewItemContext> OnPreviewItemFinishSelection;

        private readonly List<DecoratePreviewItemContext> items = new List<DecoratePreviewItemContext>();
        /// <summary>
        /// Stays null after SetPreview when decorationIndex is outside the items.
        /// </summary>
        private DecoratePreviewItemContext selected;

        public Button ButtonConfirm
        {
            get { return buttonConfirm; }
        }

        private void Awake()
        {
            if (buttonConfirm != null) buttonConfirm.onClick.AddListener(Confirm);
            if (buttonCancel != null) buttonCancel.onClick.AddListener(Cancel);
            for (int i = 0; i < itemButtons.Count; i++)
            {
                // The loop variable is copied, so each listener keeps its own index instead of the
                // final value of i.
                int index = i;
                if (itemButtons[i] != null) itemButtons[i].onClick.AddListener(() => SelectItem(index));
            }
        }

        // Builds the choices of the quest's main decoration group. Decorating for the quest itself is free;
        // changing it later costs coins unless that decoration was bought before.
        public void SetPreview(QuestModel questModel, bool isTriggeredByQuest, int decorationIndex)
        {
            items.Clear();
            selected = null;
            // A null quest leaves the list empty, so SelectItem ignores every index and Confirm
            // reports null.
            if (questModel == null) return;

            var group = questModel.GetMainGroup();
            // The configured price is cast to int, dropping any fraction.
            int price = (int)gameConfigGetter.GameConfig_Misc_GetCoinChangeDecor().Value;
            for (int i = 0; i < group.Value.Count; i++)
            {
                // A choice is free when decorating for the quest, when it is the current
                // decorationIndex, or when it was bought before. For example, with decorationIndex
                // 1 and choice 2 not bought, choice 1 costs 0 and choice 2 costs the configured
                // price.
                bool owned = isTriggeredByQuest || i == decorationIndex || playerDecorationDataMutator.IsDecorationPurchased(questModel.QuestId, i);
                items.Add(new DecoratePreviewItemContext
                {
                    Id = questModel.QuestId,
                    Index = i,
                    ItemName = group.Value[i] != null ? group.Value[i].name : string.Empty,
                    Price = owned ? 0 : price,
                    IsPurchased = owned,
                });
            }
            for (int i = 0; i < itemButtons.Count; i++)
            {
                if (itemButtons[i] == null) continue;
                // Buttons beyond the number of choices are hidden: with four buttons and three
                // choices, the fourth is hidden.
                itemButtons[i].gameObject.SetActive(i < items.Count);
                Text[] labels = itemButtons[i].GetComponentsInChildren<Text>();
                if (i >= items.Count || labels.Length == 0) continue;
                // The choice's name, and its price in coins when it is not owned yet.
                labels[0].text = decorationsManager.GetLocalizedDecorationName(items[i].ItemName);
                if (labels.Length > 1) labels[1].text = items[i].IsPurchased ? string.Empty : items[i].Price.ToString();
            }
            // Preselects the current decoration. Outside the range, nothing is selected until the
            // player picks.
            if (decorationIndex >= 0 && decorationIndex < items.Count)
            {
                selected = items[decorationIndex];
            }
        }

        public void SelectItem(int index)
        {
            if (index < 0 || index >= items.Count) return;
            selected = items[index];
            if (OnPreviewItemSelected != null) OnPreviewItemSelected(selected);
        }

        public void Confirm()
        {
            // Confirming without a pick falls back to the first choice; with no choices, it
            // reports null.
            if (selected == null && items.Count > 0) selected = items[0];
            if (OnPreviewItemFinishSelection != null) OnPreviewItemFinishSelection(true, selected);
        }

        public void Cancel()
        {
            // Cancel also passes the current selection, with false.
            if (OnPreviewItemFinishSelection != null) OnPreviewItemFinishSelection(false, selected);
        }
    }
}
