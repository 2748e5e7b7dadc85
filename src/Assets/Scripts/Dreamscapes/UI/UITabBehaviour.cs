/*
 * Drives a tab's visuals from two flags: Enabled and Active pick which one of three child objects
 * is shown and whether the tab's pane is visible. Reset wires up the Toggle and those children in
 * the editor. Start records the flags as the values to restore on disable. A toggle change on an
 * enabled tab updates Active and raises a tab-change event through the injected UIEvent.
 */
using UnityEngine;
using UnityEngine.UI;
using Zenject;

namespace Fentaza.Dreamscapes.UI
{
    [RequireComponent(typeof(Toggle))]
    public class UITabBehaviour : MonoBehaviour
    {
        public bool Enabled;
        public bool Active;
        [Space(10)]
        public GameObject DisabledGameObject;
        public GameObject InactiveGameObject;
        public GameObject ActiveGameObject;
        [Space(10)]
        public GameObject PaneGameObject;
        public Toggle toggle;

        /// <summary>
        /// Copies of the inspector flags taken in Start; OnDisable restores them so the tab comes
        /// back in its configured state.
        /// </summary>
        bool enabledInitValue = false;
        bool activeInitValue = false;

        const string TweenableGameObjectName = "Tweenable";
        const string DisabledConst = "Disabled";
        const string InactiveConst = "Inactive";
        const string ActiveConst = "Active";

        [Inject]
        private UIEvent _UIEvent;

        private void Reset()
        {

            //' Setup toggle component
            Toggle toggleComponent = GetComponent<Toggle>();
            if (toggleComponent != null) {
                toggle = toggleComponent;
                Enabled = toggle.enabled && toggle.interactable;
                Active = Enabled && toggle.isOn;
            }

            //' Setup game object 
            for (int i = 0; i < transform.childCount; i++) {
                Transform trans = transform.GetChild(i);
                if (trans.name == TweenableGameObjectName) {
                    for (int k = 0; k < trans.childCount; k++) {
                        Transform transTweenable = trans.GetChild(k);
                        switch (transTweenable.name) {
                        case DisabledConst:
                            DisabledGameObject = transTweenable.gameObject;
                            break;
                        case InactiveConst:
                            InactiveGameObject = transTweenable.gameObject;
                            break;
                        case ActiveConst:
                            ActiveGameObject = transTweenable.gameObject;
                            break;
                        }
                    }
                    break;
                }
            }
        }

        void OnEnable()
        {
            toggle.onValueChanged.AddListener(ToggleChangeHandler);
        }

        void OnDisable()
        {
            // The listener is removed before isOn is reset below, so restoring the state does not
            // run ToggleChangeHandler or raise a tab-change event.
            toggle.onValueChanged.RemoveListener(ToggleChangeHandler);

            //' Reset initial value
            Enabled = enabledInitValue;
            Active = activeInitValue;
            toggle.enabled = Enabled;
            toggle.isOn = Active;

            UpdateGameObject();
        }

        // Use this for initialization
        void Start()
        {
            enabledInitValue = Enabled;
            activeInitValue = Active;
            UpdateGameObject();
        }

        /// <summary>
        /// Exactly one of the three state objects is shown: Enabled and Active shows Active,
        /// Enabled alone shows Inactive, and not Enabled shows Disabled. All three must be
        /// assigned, while the pane is optional and follows the Active object.
        /// </summary>
        public void UpdateGameObject()
        {
            //' Active and Inactive
            ActiveGameObject.SetActive(Enabled && Active);
            InactiveGameObject.SetActive(Enabled && !Active);
            DisabledGameObject.SetActive(!Enabled);

            //' Pane
            if (PaneGameObject != null)
            {
                PaneGameObject.SetActive(Enabled && Active);
            }
        }

        void ToggleChangeHandler(bool isActive)
        {
            // A disabled tab ignores toggle changes, so Active keeps its previous value.
            if(!Enabled)
                return;

            Active = isActive;
            _UIEvent.TriggerChangeActiveTab(this);
        }

    }
}
