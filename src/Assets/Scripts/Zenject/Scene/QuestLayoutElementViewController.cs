// One row of the quest list: the quest's text, its star cost and the button that completes it (or a rewarded-ad row).
using System;
using Fentaza.Dreamscapes;
using UnityEngine;
using UnityEngine.UI;

namespace Dreamscapes.UI
{
    using Dreamscapes.Quest;

    public class QuestLayoutElementViewController : MonoBehaviour
    {
        public Text textDescription;
        public Text textInfo;
        public Text textCost;
        public Text textButton;
        public Button buttonClear;
        /// <summary>Check mark shown when the quest is completed.</summary>
        public GameObject checkMark;
        /// <summary>The row's visible panel (hidden until a newly added quest is animated in).</summary>
        public GameObject panel;
        public Animator animator;

        /// <summary>
        /// The clear button always calls this fixed handler, and the handler calls whatever action
        /// is stored here. Because the handler is a single method, it can be removed by reference,
        /// and the action can be swapped without adding more listeners.
        /// </summary>
        private Action buttonClearAction;

        /// <summary>
        /// Leaves textButton as it is. The description is looked up under "Quest/" plus the quest
        /// id, so questId "q12" reads the term "Quest/q12".
        /// </summary>
        public void SetQuestItem(Quest quest)
        {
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

        /// <summary>
        /// The cost field is set to empty rather than left alone, so an ad row shows no star cost.
        /// </summary>
        public void SetAdsQuestItem(string buttonText, string description, string info)
        {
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

        /// <summary>A quest that was just added waits hidden until AnimatePanel(true) shows it.</summary>
        public void InitAnimateNewQuest()
        {
            SetCheck(false);
            SetPanel(false);
        }

        /// <summary>
        /// The check mark's visibility is set straight away. The animator's "Check" parameter is
        /// set only when the animator has a controller assigned.
        /// </summary>
        public void AnimateCheckProgress(bool isChecked)
        {
            SetCheck(isChecked);
            if (animator != null && animator.runtimeAnimatorController != null)
            {
                animator.SetBool("Check", isChecked);
            }
        }

        /// <summary>
        /// The panel's visibility is set straight away. The animator's "Show" parameter is set only
        /// when the animator has a controller assigned.
        /// </summary>
        public void AnimatePanel(bool show)
        {
            SetPanel(show);
            if (animator != null && animator.runtimeAnimatorController != null)
            {
                animator.SetBool("Show", show);
            }
        }

        private void SetCheck(bool isChecked)
        {
            if (checkMark != null)
            {
                checkMark.SetActive(isChecked);
            }
        }

        private void SetPanel(bool show)
        {
            if (panel != null)
            {
                panel.SetActive(show);
            }
        }

        public void AddButtonClearAction(Action action)
        {
            // Removing first keeps the button at one listener, so calling this twice still runs
            // the action once per click.
            RemoveButtonClearAction();
            buttonClearAction = action;
            if (buttonClear != null)
            {
                buttonClear.onClick.AddListener(HandleButtonClearClicked);
            }
        }

        /// <summary>
        /// After this runs, clicks still reach the handler, but there is no action left for it to
        /// call.
        /// </summary>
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
