// Stand-in for UnityEngine.UI value controls: Slider, Scrollbar, ScrollRect, InputField, Dropdown (values, clamping, events).
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class Slider : Selectable, IDragHandler, IInitializePotentialDragHandler
    {
        public enum Direction { LeftToRight, RightToLeft, BottomToTop, TopToBottom }
        [Serializable] public class SliderEvent : UnityEvent<float> { }

        [SerializeField] RectTransform m_FillRect, m_HandleRect;
        [SerializeField] Direction m_Direction = Direction.LeftToRight;
        [SerializeField] float m_MinValue = 0, m_MaxValue = 1, m_Value;
        [SerializeField] bool m_WholeNumbers;
        [SerializeField] SliderEvent m_OnValueChanged = new SliderEvent();

        public float minValue { get => m_MinValue; set { if (m_MinValue == value) return; m_MinValue = value; Set(m_Value); UpdateVisuals(); } }
        public float maxValue { get => m_MaxValue; set { if (m_MaxValue == value) return; m_MaxValue = value; Set(m_Value); UpdateVisuals(); } }
        public virtual float value { get => m_WholeNumbers ? Mathf.Round(m_Value) : m_Value; set => Set(value); }
        public float normalizedValue
        {
            get => Mathf.Approximately(minValue, maxValue) ? 0 : Mathf.InverseLerp(minValue, maxValue, value);
            set => this.value = Mathf.Lerp(minValue, maxValue, value);
        }
        public SliderEvent onValueChanged { get => m_OnValueChanged ??= new SliderEvent(); set => m_OnValueChanged = value; }

        float ClampValue(float input) { var v = Mathf.Clamp(input, minValue, maxValue); return m_WholeNumbers ? Mathf.Round(v) : v; }
        protected virtual void Set(float input, bool sendCallback = true)
        {
            var nv = ClampValue(input);
            if (m_Value == nv) return;
            m_Value = nv;
            UpdateVisuals();
            if (sendCallback) onValueChanged.Invoke(nv);
        }
        protected override void OnEnable() { base.OnEnable(); Set(m_Value, false); UpdateVisuals(); }

        void UpdateVisuals()
        {
            var n = normalizedValue; bool reverse = m_Direction == Direction.RightToLeft || m_Direction == Direction.TopToBottom;
            int axis = m_Direction == Direction.LeftToRight || m_Direction == Direction.RightToLeft ? 0 : 1;
            if (m_FillRect != null)
            {
                var img = m_FillRect.GetComponent<Image>();
                if (img != null && img.type == Image.Type.Filled) img.fillAmount = n;
                else
                {
                    Vector2 mn = Vector2.zero, mx = Vector2.one;
                    if (reverse) mn[axis] = 1 - n; else mx[axis] = n;
                    m_FillRect.anchorMin = mn; m_FillRect.anchorMax = mx;
                }
            }
            if (m_HandleRect != null)
            {
                Vector2 mn = Vector2.zero, mx = Vector2.one;
                mn[axis] = mx[axis] = reverse ? 1 - n : n;
                m_HandleRect.anchorMin = mn; m_HandleRect.anchorMax = mx;
            }
        }
        /// <summary>
        /// Dragging does not move the slider here, unlike Unity, where the value follows the
        /// pointer along the slider's axis.
        /// </summary>
        public virtual void OnDrag(PointerEventData eventData) { }
        public virtual void OnInitializePotentialDrag(PointerEventData eventData) => eventData.useDragThreshold = false;
        public override string DescribeForDump() => DumpState("Slider") + " " + value.ToString("0.##", System.Globalization.CultureInfo.InvariantCulture);
    }

    public class Scrollbar : Selectable, IBeginDragHandler, IDragHandler, IInitializePotentialDragHandler
    {
        public enum Direction { LeftToRight, RightToLeft, BottomToTop, TopToBottom }
        [Serializable] public class ScrollEvent : UnityEvent<float> { }

        [SerializeField] RectTransform m_HandleRect;
        [SerializeField] Direction m_Direction = Direction.LeftToRight;
        [SerializeField] float m_Value, m_Size = 0.2f;
        [SerializeField] int m_NumberOfSteps;
        [SerializeField] ScrollEvent m_OnValueChanged = new ScrollEvent();

        public float value
        {
            get { var v = m_Value; if (m_NumberOfSteps > 1) v = Mathf.Round(v * (m_NumberOfSteps - 1)) / (m_NumberOfSteps - 1); return v; }
            set => Set(value);
        }
        public virtual void SetValueWithoutNotify(float input) => Set(input, false);
        public ScrollEvent onValueChanged { get => m_OnValueChanged ??= new ScrollEvent(); set => m_OnValueChanged = value; }
        /// <summary>
        /// The handle rect is never moved here, unlike Unity, which updates the handle's anchors
        /// from value and size whenever the value changes.
        /// </summary>
        void Set(float input, bool sendCallback = true)
        {
            var old = m_Value; m_Value = Mathf.Clamp01(input);
            if (old == m_Value) return;
            if (sendCallback) onValueChanged.Invoke(value);
        }
        public virtual void OnBeginDrag(PointerEventData eventData) { }
        /// <summary>
        /// Dragging does not move the scrollbar here, unlike Unity, where the handle follows the
        /// pointer.
        /// </summary>
        public virtual void OnDrag(PointerEventData eventData) { }
        public virtual void OnInitializePotentialDrag(PointerEventData eventData) => eventData.useDragThreshold = false;
    }

    // Scroll position is kept as normalized values (content is not laid out here); dragging/scroll wheel move it by the drag delta.
    public class ScrollRect : UIBehaviour, IInitializePotentialDragHandler, IBeginDragHandler, IEndDragHandler, IDragHandler, IScrollHandler
    {
        public enum MovementType { Unrestricted, Elastic, Clamped }
        [Serializable] public class ScrollRectEvent : UnityEvent<Vector2> { }

        [SerializeField] RectTransform m_Content, m_Viewport;
        [SerializeField] bool m_Horizontal = true, m_Vertical = true, m_Inertia = true;
        [SerializeField] MovementType m_MovementType = MovementType.Elastic;
        [SerializeField] float m_DecelerationRate = 0.135f, m_ScrollSensitivity = 1f;
        [SerializeField] Scrollbar m_HorizontalScrollbar, m_VerticalScrollbar;
        [SerializeField] ScrollRectEvent m_OnValueChanged = new ScrollRectEvent();
        Vector2 m_Normalized = new Vector2(0, 1);
        Vector2 m_Velocity;
        bool m_Dragging;

        public ScrollRectEvent onValueChanged { get => m_OnValueChanged ??= new ScrollRectEvent(); set => m_OnValueChanged = value; }
        public Vector2 normalizedPosition { get => m_Normalized; set => SetNormalized(value); }
        public float horizontalNormalizedPosition { get => m_Normalized.x; set => SetNormalized(new Vector2(value, m_Normalized.y)); }

        void SetNormalized(Vector2 v)
        {
            // Elastic is clamped the same as Clamped here, so the position never leaves 0..1. In
            // Unity, elastic content can be pulled past its bounds and springs back.
            if (m_MovementType != MovementType.Unrestricted) { v.x = Mathf.Clamp01(v.x); v.y = Mathf.Clamp01(v.y); }
            if (v == m_Normalized) return;
            m_Normalized = v;
            if (m_HorizontalScrollbar != null) m_HorizontalScrollbar.SetValueWithoutNotify(v.x);
            if (m_VerticalScrollbar != null) m_VerticalScrollbar.SetValueWithoutNotify(v.y);
            onValueChanged.Invoke(v);
        }
        Vector2 ScrollSpan
        {
            get
            {
                var c = m_Content != null ? m_Content.rect.size : Vector2.zero;
                var vp = m_Viewport != null ? m_Viewport.rect.size : (transform is RectTransform rt ? rt.rect.size : Vector2.zero);
                return new Vector2(Mathf.Max(1f, c.x - vp.x), Mathf.Max(1f, c.y - vp.y));
            }
        }
        void MoveBy(Vector2 delta)
        {
            var span = ScrollSpan; var n = m_Normalized;
            if (m_Horizontal) n.x -= delta.x / span.x;
            if (m_Vertical) n.y -= delta.y / span.y;
            SetNormalized(n);
        }
        protected virtual void LateUpdate()
        {
            if (m_Dragging || m_Velocity == Vector2.zero) return;
            var dt = Time.unscaledDeltaTime;
            if (!m_Inertia) { m_Velocity = Vector2.zero; return; }
            MoveBy(m_Velocity * dt);
            m_Velocity *= Mathf.Pow(m_DecelerationRate, dt);
            if (m_Velocity.magnitude < 1) m_Velocity = Vector2.zero;
        }
        public virtual void OnInitializePotentialDrag(PointerEventData eventData) => m_Velocity = Vector2.zero;
        public virtual void OnBeginDrag(PointerEventData eventData) { if (eventData.button == PointerEventData.InputButton.Left) m_Dragging = true; }
        public virtual void OnDrag(PointerEventData eventData)
        {
            if (!m_Dragging) return;
            MoveBy(eventData.delta);
            // The velocity becomes the last drag delta per unscaled second, unlike Unity, which
            // blends it toward the content's measured movement. A delta of 10 at 1/30 s gives 300.
            var dt = Time.unscaledDeltaTime; if (dt > 0) m_Velocity = eventData.delta / dt;
        }
        public virtual void OnEndDrag(PointerEventData eventData) => m_Dragging = false;
        public virtual void OnScroll(PointerEventData data) => MoveBy(-data.scrollDelta * m_ScrollSensitivity);
        /// <summary>
        /// These canvas and layout callbacks do nothing here, unlike Unity, where the post-layout
        /// rebuild updates the content bounds and scrollbars.
        /// </summary>
        public virtual void Rebuild(CanvasUpdate executing) { }
        public virtual void LayoutComplete() { }
        public virtual void GraphicUpdateComplete() { }
        public virtual void CalculateLayoutInputHorizontal() { }
        public virtual void CalculateLayoutInputVertical() { }
    }

    public class InputField : Selectable, IUpdateSelectedHandler, IBeginDragHandler, IDragHandler, IEndDragHandler, IPointerClickHandler, ISubmitHandler
    {
        public enum InputType { Standard, AutoCorrect, Password }
        public enum CharacterValidation { None, Integer, Decimal, Alphanumeric, Name, EmailAddress }
        public enum LineType { SingleLine, MultiLineSubmit, MultiLineNewline }
        public delegate char OnValidateInput(string text, int charIndex, char addedChar);
        [Serializable] public class SubmitEvent : UnityEvent<string> { }
        [Serializable] public class OnChangeEvent : UnityEvent<string> { }

        [SerializeField] protected Text m_TextComponent;
        [SerializeField] protected Graphic m_Placeholder;
        [SerializeField] InputType m_InputType = InputType.Standard;
        [SerializeField] LineType m_LineType = LineType.SingleLine;
        [SerializeField] CharacterValidation m_CharacterValidation = CharacterValidation.None;
        [SerializeField] int m_CharacterLimit;
        [SerializeField] char m_AsteriskChar = '*';
        [SerializeField] protected string m_Text = string.Empty;
        [SerializeField] SubmitEvent m_OnEndEdit = new SubmitEvent();
        [SerializeField] OnChangeEvent m_OnValueChanged = new OnChangeEvent();
        bool m_Focused, m_AllSelected;
        int m_Caret;

        public bool wasCanceled { get; private set; }
        public OnValidateInput onValidateInput { get; set; }
        public SubmitEvent onEndEdit { get => m_OnEndEdit ??= new SubmitEvent(); set => m_OnEndEdit = value; }
        public OnChangeEvent onValueChanged { get => m_OnValueChanged ??= new OnChangeEvent(); set => m_OnValueChanged = value; }

        public string text { get => m_Text; set => SetText(value, true); }

        void SetText(string value, bool sendCallback)
        {
            value ??= "";
            if (m_LineType == LineType.SingleLine) value = value.Replace("\n", "").Replace("\t", "");
            string v;
            if (onValidateInput != null || m_CharacterValidation != CharacterValidation.None)
            {
                var sb = new System.Text.StringBuilder();
                foreach (var ch in value)
                {
                    var c = onValidateInput != null ? onValidateInput(sb.ToString(), sb.Length, ch) : Validate(sb.ToString(), ch);
                    if (c != 0) sb.Append(c);
                }
                v = sb.ToString();
            }
            else v = value;
            if (m_CharacterLimit > 0 && v.Length > m_CharacterLimit) v = v.Substring(0, m_CharacterLimit);
            if (m_Text == v) { UpdateLabel(); return; }
            m_Text = v;
            m_Caret = Math.Min(m_Caret, m_Text.Length);
            UpdateLabel();
            if (sendCallback) onValueChanged.Invoke(m_Text);
        }

        char Validate(string t, char ch)
        {
            switch (m_CharacterValidation)
            {
                case CharacterValidation.Integer: return char.IsDigit(ch) || (ch == '-' && t.Length == 0) ? ch : '\0';
                case CharacterValidation.Decimal: return char.IsDigit(ch) || (ch == '-' && t.Length == 0) || (ch == '.' && !t.Contains('.')) ? ch : '\0';
                case CharacterValidation.Alphanumeric: return char.IsLetterOrDigit(ch) && ch < 128 ? ch : '\0';
                // Letters are kept as typed here, while Unity's Name validation changes their case
                // so that each word starts with a capital.
                case CharacterValidation.Name: return char.IsLetter(ch) || ch == ' ' || ch == '\'' || ch == '-' ? ch : '\0';
                case CharacterValidation.EmailAddress: return char.IsLetterOrDigit(ch) || "@.!#$%&'*+-/=?^_`{|}~".IndexOf(ch) >= 0 ? ch : '\0';
                default: return ch;
            }
        }

        protected void UpdateLabel()
        {
            if (m_TextComponent != null)
                m_TextComponent.text = m_InputType == InputType.Password ? new string(m_AsteriskChar, m_Text.Length) : m_Text;
            if (m_Placeholder != null) m_Placeholder.enabled = string.IsNullOrEmpty(m_Text);
        }
        protected override void OnEnable() { base.OnEnable(); UpdateLabel(); }
        protected override void OnDisable() { m_Focused = false; base.OnDisable(); }

        public bool isFocused => m_Focused;

        // Keys typed on the focused field (EngineHost.Type): the text selected on focus is replaced, each character added as
        // Unity's Append does, then Return ends the edit.
        internal void Type(string typed)
        {
            if (m_AllSelected && typed.Length > 0) SetText("", true);
            m_AllSelected = false;
            foreach (var ch in typed) SetText(m_Text + ch, true);
            DeactivateInputField();
        }

        /// <summary>
        /// Focus is taken at once here, unlike Unity, which activates the field on its next update.
        /// </summary>
        public void ActivateInputField() { if (IsActive() && IsInteractable()) { m_Focused = true; m_AllSelected = true; wasCanceled = false; } }
        public void DeactivateInputField()
        {
            if (!m_Focused) return;
            m_Focused = false;
            if (!wasCanceled) onEndEdit.Invoke(m_Text);
        }
        public override void OnSelect(BaseEventData eventData) { base.OnSelect(eventData); ActivateInputField(); }
        public override void OnDeselect(BaseEventData eventData) { DeactivateInputField(); base.OnDeselect(eventData); }
        public virtual void OnPointerClick(PointerEventData eventData) { if (eventData.button == PointerEventData.InputButton.Left) ActivateInputField(); }
        public virtual void OnSubmit(BaseEventData eventData) { if (IsActive() && IsInteractable() && !m_Focused) ActivateInputField(); }
        /// <summary>
        /// No keyboard events are read here, unlike Unity, which edits the text from them while the
        /// field is selected. Text reaches the field only through Type or the text setter.
        /// </summary>
        public virtual void OnUpdateSelected(BaseEventData eventData) { }
        public virtual void OnBeginDrag(PointerEventData eventData) { }
        public virtual void OnDrag(PointerEventData eventData) { }
        public virtual void OnEndDrag(PointerEventData eventData) { }
        public override string DescribeForDump() => DumpState("InputField") + " \"" + m_Text.Replace("\n", "\\n") + "\"";
    }

    public class Dropdown : Selectable, IPointerClickHandler, ISubmitHandler, ICancelHandler
    {
        [Serializable]
        public class OptionData
        {
            [SerializeField] string m_Text; [SerializeField] Sprite m_Image;
            public OptionData() { }
            public string text { get => m_Text; set => m_Text = value; }
            public Sprite image { get => m_Image; set => m_Image = value; }
        }
        [Serializable]
        public class OptionDataList
        {
            [SerializeField] List<OptionData> m_Options = new List<OptionData>();
            public List<OptionData> options { get => m_Options ??= new List<OptionData>(); set => m_Options = value; }
        }
        [Serializable] public class DropdownEvent : UnityEvent<int> { }

        [SerializeField] RectTransform m_Template;
        [SerializeField] Text m_CaptionText, m_ItemText;
        [SerializeField] Image m_CaptionImage, m_ItemImage;
        [SerializeField] int m_Value;
        [SerializeField] OptionDataList m_Options = new OptionDataList();
        [SerializeField] DropdownEvent m_OnValueChanged = new DropdownEvent();
        bool m_Shown;

        public List<OptionData> options { get => (m_Options ??= new OptionDataList()).options; set { (m_Options ??= new OptionDataList()).options = value; RefreshShownValue(); } }
        public DropdownEvent onValueChanged { get => m_OnValueChanged ??= new DropdownEvent(); set => m_OnValueChanged = value; }
        public int value { get => m_Value; set => Set(value); }
        void Set(int v, bool sendCallback = true)
        {
            if (v == m_Value || options.Count == 0) return;
            m_Value = Mathf.Clamp(v, 0, Math.Max(0, options.Count - 1));
            RefreshShownValue();
            if (sendCallback) onValueChanged.Invoke(m_Value);
        }
        public void RefreshShownValue()
        {
            var d = m_Value >= 0 && m_Value < options.Count ? options[m_Value] : new OptionData();
            if (m_CaptionText != null) m_CaptionText.text = d.text ?? "";
            if (m_CaptionImage != null) { m_CaptionImage.sprite = d.image; m_CaptionImage.enabled = d.image != null; }
        }
        protected override void Start() { base.Start(); RefreshShownValue(); }
        /// <summary>
        /// Only a flag is set here, and unlike Unity no list of items is built from the template.
        /// An option can therefore only be picked through value.
        /// </summary>
        public void Show() { if (IsActive() && IsInteractable()) m_Shown = true; }
        public void Hide() => m_Shown = false;
        public virtual void OnPointerClick(PointerEventData eventData) => Show();
        public virtual void OnSubmit(BaseEventData eventData) => Show();
        public virtual void OnCancel(BaseEventData eventData) => Hide();
        public override string DescribeForDump() => DumpState("Dropdown") + " \"" + (m_Value >= 0 && m_Value < options.Count ? options[m_Value].text : "") + "\"";
    }
}
