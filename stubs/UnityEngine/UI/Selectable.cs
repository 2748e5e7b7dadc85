// Stand-in for UnityEngine.UI.Selectable and Button: interactable state (with CanvasGroup parents), selection, transitions, onClick.
using System;
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    [Serializable]
    public struct ColorBlock : IEquatable<ColorBlock>
    {
        [SerializeField] Color m_NormalColor, m_HighlightedColor, m_PressedColor, m_SelectedColor, m_DisabledColor;
        [SerializeField] float m_ColorMultiplier, m_FadeDuration;
        public Color normalColor { get => m_NormalColor; set => m_NormalColor = value; }
        public Color highlightedColor { get => m_HighlightedColor; set => m_HighlightedColor = value; }
        public Color pressedColor { get => m_PressedColor; set => m_PressedColor = value; }
        public Color selectedColor { get => m_SelectedColor; set => m_SelectedColor = value; }
        public Color disabledColor { get => m_DisabledColor; set => m_DisabledColor = value; }
        public float colorMultiplier { get => m_ColorMultiplier; set => m_ColorMultiplier = value; }
        public float fadeDuration { get => m_FadeDuration; set => m_FadeDuration = value; }
        public static ColorBlock defaultColorBlock => new ColorBlock
        {
            m_NormalColor = new Color32(255, 255, 255, 255), m_HighlightedColor = new Color32(245, 245, 245, 255),
            m_PressedColor = new Color32(200, 200, 200, 255), m_SelectedColor = new Color32(245, 245, 245, 255),
            m_DisabledColor = new Color32(200, 200, 200, 128), m_ColorMultiplier = 1f, m_FadeDuration = 0.1f
        };
        public bool Equals(ColorBlock o) => normalColor == o.normalColor && highlightedColor == o.highlightedColor && pressedColor == o.pressedColor
            && selectedColor == o.selectedColor && disabledColor == o.disabledColor && colorMultiplier == o.colorMultiplier && fadeDuration == o.fadeDuration;
        public override bool Equals(object o) => o is ColorBlock c && Equals(c);
        public override int GetHashCode() => base.GetHashCode();
    }

    [Serializable]
    public struct SpriteState
    {
        [SerializeField] Sprite m_HighlightedSprite, m_PressedSprite, m_SelectedSprite, m_DisabledSprite;
        public Sprite highlightedSprite { get => m_HighlightedSprite; set => m_HighlightedSprite = value; }
        public Sprite pressedSprite { get => m_PressedSprite; set => m_PressedSprite = value; }
        public Sprite selectedSprite { get => m_SelectedSprite; set => m_SelectedSprite = value; }
        public Sprite disabledSprite { get => m_DisabledSprite; set => m_DisabledSprite = value; }
    }

    [Serializable]
    public class AnimationTriggers
    {
        [SerializeField] string m_NormalTrigger = "Normal", m_HighlightedTrigger = "Highlighted", m_PressedTrigger = "Pressed", m_SelectedTrigger = "Selected", m_DisabledTrigger = "Disabled";
        public string normalTrigger { get => m_NormalTrigger; set => m_NormalTrigger = value; }
        public string highlightedTrigger { get => m_HighlightedTrigger; set => m_HighlightedTrigger = value; }
        public string pressedTrigger { get => m_PressedTrigger; set => m_PressedTrigger = value; }
        public string selectedTrigger { get => m_SelectedTrigger; set => m_SelectedTrigger = value; }
        public string disabledTrigger { get => m_DisabledTrigger; set => m_DisabledTrigger = value; }
    }

    [Serializable]
    public struct Navigation : IEquatable<Navigation>
    {
        [Flags] public enum Mode { None = 0, Horizontal = 1, Vertical = 2, Automatic = 3, Explicit = 4 }
        [SerializeField] Mode m_Mode;
        [SerializeField] Selectable m_SelectOnUp, m_SelectOnDown, m_SelectOnLeft, m_SelectOnRight;
        public Mode mode { get => m_Mode; set => m_Mode = value; }
        public Selectable selectOnUp { get => m_SelectOnUp; set => m_SelectOnUp = value; }
        public Selectable selectOnDown { get => m_SelectOnDown; set => m_SelectOnDown = value; }
        public Selectable selectOnLeft { get => m_SelectOnLeft; set => m_SelectOnLeft = value; }
        public Selectable selectOnRight { get => m_SelectOnRight; set => m_SelectOnRight = value; }
        public static Navigation defaultNavigation => new Navigation { m_Mode = Mode.Automatic };
        public bool Equals(Navigation o) => mode == o.mode && selectOnUp == o.selectOnUp && selectOnDown == o.selectOnDown && selectOnLeft == o.selectOnLeft && selectOnRight == o.selectOnRight;
    }

    public class Selectable : UIBehaviour, IMoveHandler, IPointerDownHandler, IPointerUpHandler, IPointerEnterHandler, IPointerExitHandler, ISelectHandler, IDeselectHandler
    {
        public enum Transition { None, ColorTint, SpriteSwap, Animation }
        protected enum SelectionState { Normal, Highlighted, Pressed, Selected, Disabled }

        static readonly List<Selectable> s_Selectables = new List<Selectable>();
        internal static void ResetState() => s_Selectables.Clear();

        [SerializeField] Navigation m_Navigation = Navigation.defaultNavigation;
        [SerializeField] Transition m_Transition = Transition.ColorTint;
        [SerializeField] ColorBlock m_Colors = ColorBlock.defaultColorBlock;
        [SerializeField] SpriteState m_SpriteState;
        [SerializeField] AnimationTriggers m_AnimationTriggers = new AnimationTriggers();
        [SerializeField] bool m_Interactable = true;
        [SerializeField] Graphic m_TargetGraphic;
        bool isPointerInside, isPointerDown, hasSelection;

        public Image image { get => m_TargetGraphic as Image; set => m_TargetGraphic = value; }
        public Animator animator => GetComponent<Animator>();
        public bool interactable
        {
            get => m_Interactable;
            set
            {
                if (m_Interactable == value) return;
                m_Interactable = value;
                if (!m_Interactable && EventSystem.current != null && EventSystem.current.currentSelectedGameObject == gameObject)
                    EventSystem.current.SetSelectedGameObject(null);
                OnSetProperty();
            }
        }

        // Unity: interactable unless an enabled CanvasGroup up the hierarchy (until one that ignores its parents) is not interactable
        public virtual bool IsInteractable() => m_Interactable && GroupsAllowInteraction(transform);
        internal static bool GroupsAllowInteraction(Transform t)
        {
            for (; t != null; t = t.parent)
            {
                var stop = false;
                foreach (var g in t.GetComponents<CanvasGroup>())
                {
                    if (g.enabled && !g.interactable) return false;
                    if (g.ignoreParentGroups) stop = true;
                }
                if (stop) break;
            }
            return true;
        }

        protected override void Awake() { if (m_TargetGraphic == null) m_TargetGraphic = GetComponent<Graphic>(); }
        protected override void OnEnable()
        {
            if (!s_Selectables.Contains(this)) s_Selectables.Add(this);
            if (EventSystem.current != null && EventSystem.current.currentSelectedGameObject == gameObject) hasSelection = true;
            isPointerDown = false;
            DoStateTransition(currentSelectionState, true);
        }
        protected override void OnDisable()
        {
            s_Selectables.Remove(this);
            InstantClearState();
        }
        protected override void OnCanvasGroupChanged() => OnSetProperty();
        protected override void OnDidApplyAnimationProperties() => OnSetProperty();
        void OnSetProperty() => DoStateTransition(currentSelectionState, true);

        protected SelectionState currentSelectionState
        {
            get
            {
                if (!IsInteractable()) return SelectionState.Disabled;
                if (isPointerDown) return SelectionState.Pressed;
                if (hasSelection) return SelectionState.Selected;
                if (isPointerInside) return SelectionState.Highlighted;
                return SelectionState.Normal;
            }
        }

        protected virtual void InstantClearState()
        {
            isPointerInside = isPointerDown = hasSelection = false;
            switch (m_Transition)
            {
                case Transition.ColorTint: if (m_TargetGraphic != null) m_TargetGraphic.CrossFadeColor(Color.white, 0, true, true); break;
                case Transition.SpriteSwap: if (image != null) image.overrideSprite = null; break;
                case Transition.Animation: Trigger(m_AnimationTriggers.normalTrigger); break;
            }
        }

        protected virtual void DoStateTransition(SelectionState state, bool instant)
        {
            if (!isActiveAndEnabled) return;
            Color tint; Sprite sprite; string trigger;
            switch (state)
            {
                case SelectionState.Highlighted: tint = m_Colors.highlightedColor; sprite = m_SpriteState.highlightedSprite; trigger = m_AnimationTriggers.highlightedTrigger; break;
                case SelectionState.Pressed: tint = m_Colors.pressedColor; sprite = m_SpriteState.pressedSprite; trigger = m_AnimationTriggers.pressedTrigger; break;
                case SelectionState.Selected: tint = m_Colors.selectedColor; sprite = m_SpriteState.selectedSprite; trigger = m_AnimationTriggers.selectedTrigger; break;
                case SelectionState.Disabled: tint = m_Colors.disabledColor; sprite = m_SpriteState.disabledSprite; trigger = m_AnimationTriggers.disabledTrigger; break;
                default: tint = m_Colors.normalColor; sprite = null; trigger = m_AnimationTriggers.normalTrigger; break;
            }
            switch (m_Transition)
            {
                case Transition.ColorTint: if (m_TargetGraphic != null) m_TargetGraphic.CrossFadeColor(tint * m_Colors.colorMultiplier, instant ? 0 : m_Colors.fadeDuration, true, true); break;
                case Transition.SpriteSwap: if (image != null) image.overrideSprite = sprite; break;
                case Transition.Animation: Trigger(trigger); break;
            }
        }

        void Trigger(string name)
        {
            var a = animator;
            // Unity also skips the trigger when the Animator has no bound playables; this stub
            // does not check that.
            if (a == null || !a.isActiveAndEnabled || string.IsNullOrEmpty(name)) return;
            var t = m_AnimationTriggers;
            a.ResetTrigger(t.normalTrigger); a.ResetTrigger(t.highlightedTrigger); a.ResetTrigger(t.pressedTrigger); a.ResetTrigger(t.selectedTrigger); a.ResetTrigger(t.disabledTrigger);
            a.SetTrigger(name);
        }

        /// <summary>
        /// Only Explicit mode gives a target here; Unity's Selectable also searches the other
        /// selectables by position in Automatic, Horizontal and Vertical modes, where this stub
        /// returns null.
        /// </summary>
        public virtual Selectable FindSelectableOnLeft() => m_Navigation.mode == Navigation.Mode.Explicit ? m_Navigation.selectOnLeft : null;
        public virtual Selectable FindSelectableOnRight() => m_Navigation.mode == Navigation.Mode.Explicit ? m_Navigation.selectOnRight : null;
        public virtual Selectable FindSelectableOnUp() => m_Navigation.mode == Navigation.Mode.Explicit ? m_Navigation.selectOnUp : null;
        public virtual Selectable FindSelectableOnDown() => m_Navigation.mode == Navigation.Mode.Explicit ? m_Navigation.selectOnDown : null;

        public virtual void OnMove(AxisEventData eventData)
        {
            Selectable next = eventData.moveDir switch
            {
                MoveDirection.Left => FindSelectableOnLeft(), MoveDirection.Right => FindSelectableOnRight(),
                MoveDirection.Up => FindSelectableOnUp(), MoveDirection.Down => FindSelectableOnDown(), _ => null
            };
            if (next != null && next.IsActive()) { eventData.selectedObject = next.gameObject; eventData.Use(); }
        }
        public virtual void OnPointerDown(PointerEventData eventData)
        {
            if (eventData.button != PointerEventData.InputButton.Left) return;
            if (IsInteractable() && m_Navigation.mode != Navigation.Mode.None && EventSystem.current != null)
                EventSystem.current.SetSelectedGameObject(gameObject, eventData);
            isPointerDown = true; OnSetProperty();
        }
        public virtual void OnPointerUp(PointerEventData eventData)
        {
            if (eventData.button != PointerEventData.InputButton.Left) return;
            isPointerDown = false; OnSetProperty();
        }
        public virtual void OnPointerEnter(PointerEventData eventData) { isPointerInside = true; OnSetProperty(); }
        public virtual void OnPointerExit(PointerEventData eventData) { isPointerInside = false; OnSetProperty(); }
        public virtual void OnSelect(BaseEventData eventData) { hasSelection = true; OnSetProperty(); }
        public virtual void OnDeselect(BaseEventData eventData) { hasSelection = false; OnSetProperty(); }

        protected string DumpState(string kind) => kind + (isActiveAndEnabled && IsInteractable() ? " interactable" : " disabled");
    }

    public class Button : Selectable, IPointerClickHandler, ISubmitHandler
    {
        [Serializable] public class ButtonClickedEvent : UnityEvent { }
        [SerializeField] ButtonClickedEvent m_OnClick = new ButtonClickedEvent();
        public ButtonClickedEvent onClick { get => m_OnClick ??= new ButtonClickedEvent(); set => m_OnClick = value; }

        void Press()
        {
            if (!IsActive() || !IsInteractable()) return;
            onClick.Invoke();
        }
        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (eventData.button != PointerEventData.InputButton.Left) return;
            Press();
        }
        /// <summary>
        /// Unity's OnSubmit also shows the Pressed state and fades back after fadeDuration; this
        /// stub only invokes onClick.
        /// </summary>
        public virtual void OnSubmit(BaseEventData eventData) => Press();
        public override string DescribeForDump() => DumpState("Button");
    }
}
