using System;
using Fentaza.Dreamscapes;
using UnityEngine;
using UnityEngine.UI;

namespace Dreamscapes.UI
{
    using Dreamscapes.Quest;

    /// <summary>One row of the quest list: the quest's text, its star cost and the button that completes it (or a rewarded-ad row).</summary>
    public class QuestLayoutElementViewController : MonoBehaviour
    {
        public Text textDescription;
        public Text textInfo;
        public Text textCost;
        public Text textButton;
        public Button buttonClear;

        private Action buttonClearAction;

        public Quest Quest { get; private set; }

        public void SetQuestItem(Quest quest)
        {
            Quest = quest;
            if (textDescription != null)
            {
                textDescription.text = LocalizationWrapper.GetTranslation("Quest/" + quest.questId, true);
            }
            if (textInfo != null)
            {
                textInfo.text = quest.Details;
            }
            if (textCost != null)
            {
                textCost.text = quest.Cost.ToString();
            }
        }

        public void SetAdsQuestItem(string buttonText, string description, string info)
        {
            Quest = null;
            if (textButton != null)
            {
                textButton.text = buttonText;
            }
            if (textDescription != null)
            {
                textDescription.text = description;
            }
            if (textInfo != null)
            {
                textInfo.text = info;
            }
            if (textCost != null)
            {
                textCost.text = string.Empty;
            }
        }

        public void AddButtonClearAction(Action action)
        {
            RemoveButtonClearAction();
            buttonClearAction = action;
            if (buttonClear != null)
            {
                buttonClear.onClick.AddListener(HandleButtonClearClicked);
            }
        }

        public void RemoveButtonClearAction()
        {
            if (buttonClear != null)
            {
                buttonClear.onClick.RemoveListener(HandleButtonClearClicked);
            }
            buttonClearAction = null;
        }

        private void HandleButtonClearClicked()
        {
            if (buttonClearAction != null)
            {
                buttonClearAction();
            }
        }
    }
}
