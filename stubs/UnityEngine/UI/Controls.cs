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

        public RectTransform fillRect { get => m_FillRect; set { m_FillRect = value; UpdateVisuals(); } }
        public RectTransform handleRect { get => m_HandleRect; set { m_HandleRect = value; UpdateVisuals(); } }
        public Direction direction { get => m_Direction; set { m_Direction = value; UpdateVisuals(); } }
        public float minValue { get => m_MinValue; set { if (m_MinValue == value) return; m_MinValue = value; Set(m_Value); UpdateVisuals(); } }
        public float maxValue { get => m_MaxValue; set { if (m_MaxValue == value) return; m_MaxValue = value; Set(m_Value); UpdateVisuals(); } }
        public bool wholeNumbers { get => m_WholeNumbers; set { if (m_WholeNumbers == value) return; m_WholeNumbers = value; Set(m_Value); UpdateVisuals(); } }
        public virtual float value { get => m_WholeNumbers ? Mathf.Round(m_Value) : m_Value; set => Set(value); }
        public virtual void SetValueWithoutNotify(float input) => Set(input, false);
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

        public RectTransform handleRect { get => m_HandleRect; set => m_HandleRect = value; }
        public Direction direction { get => m_Direction; set => m_Direction = value; }
        public float size { get => m_Size; set => m_Size = Mathf.Clamp01(value); }
        public int numberOfSteps { get => m_NumberOfSteps; set { m_NumberOfSteps = value; Set(m_Value); } }
        public float value
        {
            get { var v = m_Value; if (m_NumberOfSteps > 1) v = Mathf.Round(v * (m_NumberOfSteps - 1)) / (m_NumberOfSteps - 1); return v; }
            set => Set(value);
        }
        public virtual void SetValueWithoutNotify(float input) => Set(input, false);
        public ScrollEvent onValueChanged { get => m_OnValueChanged ??= new ScrollEvent(); set => m_OnValueChanged = value; }
        void Set(float input, bool sendCallback = true)
        {
            var old = m_Value; m_Value = Mathf.Clamp01(input);
            if (old == m_Value) return;
            if (sendCallback) onValueChanged.Invoke(value);
        }
        public virtual void OnBeginDrag(PointerEventData eventData) { }
        public virtual void OnDrag(PointerEventData eventData) { }
        public virtual void OnInitializePotentialDrag(PointerEventData eventData) => eventData.useDragThreshold = false;
    }

    // Scroll position is kept as normalized values (content is not laid out here); dragging/scroll wheel move it by the drag delta.
    public class ScrollRect : UIBehaviour, IInitializePotentialDragHandler, IBeginDragHandler, IEndDragHandler, IDragHandler, IScrollHandler
    {
        public enum MovementType { Unrestricted, Elastic, Clamped }
        public enum ScrollbarVisibility { Permanent, AutoHide, AutoHideAndExpandViewport }
        [Serializable] public class ScrollRectEvent : UnityEvent<Vector2> { }

        [SerializeField] RectTransform m_Content, m_Viewport;
        [SerializeField] bool m_Horizontal = true, m_Vertical = true, m_Inertia = true;
        [SerializeField] MovementType m_MovementType = MovementType.Elastic;
        [SerializeField] float m_Elasticity = 0.1f, m_DecelerationRate = 0.135f, m_ScrollSensitivity = 1f;
        [SerializeField] Scrollbar m_HorizontalScrollbar, m_VerticalScrollbar;
        [SerializeField] ScrollbarVisibility m_HorizontalScrollbarVisibility, m_VerticalScrollbarVisibility;
        [SerializeField] ScrollRectEvent m_OnValueChanged = new ScrollRectEvent();
        Vector2 m_Normalized = new Vector2(0, 1);
        Vector2 m_Velocity;
        bool m_Dragging;

        public RectTransform content { get => m_Content; set => m_Content = value; }
        public RectTransform viewport { get => m_Viewport; set => m_Viewport = value; }
        public bool horizontal { get => m_Horizontal; set => m_Horizontal = value; }
        public bool vertical { get => m_Vertical; set => m_Vertical = value; }
        public MovementType movementType { get => m_MovementType; set => m_MovementType = value; }
        public float elasticity { get => m_Elasticity; set => m_Elasticity = value; }
        public bool inertia { get => m_Inertia; set => m_Inertia = value; }
        public float decelerationRate { get => m_DecelerationRate; set => m_DecelerationRate = value; }
        public float scrollSensitivity { get => m_ScrollSensitivity; set => m_ScrollSensitivity = value; }
        public Scrollbar horizontalScrollbar { get => m_HorizontalScrollbar; set => m_HorizontalScrollbar = value; }
        public Scrollbar verticalScrollbar { get => m_VerticalScrollbar; set => m_VerticalScrollbar = value; }
        public ScrollbarVisibility horizontalScrollbarVisibility { get => m_HorizontalScrollbarVisibility; set => m_HorizontalScrollbarVisibility = value; }
        public ScrollbarVisibility verticalScrollbarVisibility { get => m_VerticalScrollbarVisibility; set => m_VerticalScrollbarVisibility = value; }
        public float horizontalScrollbarSpacing { get; set; }
        public float verticalScrollbarSpacing { get; set; }
        public ScrollRectEvent onValueChanged { get => m_OnValueChanged ??= new ScrollRectEvent(); set => m_OnValueChanged = value; }
        public Vector2 velocity { get => m_Velocity; set => m_Velocity = value; }
        public Vector2 normalizedPosition { get => m_Normalized; set => SetNormalized(value); }
        public float horizontalNormalizedPosition { get => m_Normalized.x; set => SetNormalized(new Vector2(value, m_Normalized.y)); }
        public float verticalNormalizedPosition { get => m_Normalized.y; set => SetNormalized(new Vector2(m_Normalized.x, value)); }

        void SetNormalized(Vector2 v)
        {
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
        public virtual void StopMovement() => m_Velocity = Vector2.zero;
        public virtual void OnInitializePotentialDrag(PointerEventData eventData) => m_Velocity = Vector2.zero;
        public virtual void OnBeginDrag(PointerEventData eventData) { if (eventData.button == PointerEventData.InputButton.Left) m_Dragging = true; }
        public virtual void OnDrag(PointerEventData eventData)
        {
            if (!m_Dragging) return;
            MoveBy(eventData.delta);
            var dt = Time.unscaledDeltaTime; if (dt > 0) m_Velocity = eventData.delta / dt;
        }
        public virtual void OnEndDrag(PointerEventData eventData) => m_Dragging = false;
        public virtual void OnScroll(PointerEventData data) => MoveBy(-data.scrollDelta * m_ScrollSensitivity);
        public virtual void Rebuild(CanvasUpdate executing) { }
        public virtual void LayoutComplete() { }
        public virtual void GraphicUpdateComplete() { }
        public virtual void CalculateLayoutInputHorizontal() { }
        public virtual void CalculateLayoutInputVertical() { }
        public virtual void SetLayoutHorizontal() { }
        public virtual void SetLayoutVertical() { }
    }

    public class InputField : Selectable, IUpdateSelectedHandler, IBeginDragHandler, IDragHandler, IEndDragHandler, IPointerClickHandler, ISubmitHandler
    {
        public enum ContentType { Standard, Autocorrected, IntegerNumber, DecimalNumber, Alphanumeric, Name, EmailAddress, Password, Pin, Custom }
        public enum InputType { Standard, AutoCorrect, Password }
        public enum CharacterValidation { None, Integer, Decimal, Alphanumeric, Name, EmailAddress }
        public enum LineType { SingleLine, MultiLineSubmit, MultiLineNewline }
        public delegate char OnValidateInput(string text, int charIndex, char addedChar);
        [Serializable] public class SubmitEvent : UnityEvent<string> { }
        [Serializable] public class EndEditEvent : UnityEvent<string> { }
        [Serializable] public class OnChangeEvent : UnityEvent<string> { }

        [SerializeField] protected Text m_TextComponent;
        [SerializeField] protected Graphic m_Placeholder;
        [SerializeField] ContentType m_ContentType = ContentType.Standard;
        [SerializeField] InputType m_InputType = InputType.Standard;
        [SerializeField] LineType m_LineType = LineType.SingleLine;
        [SerializeField] CharacterValidation m_CharacterValidation = CharacterValidation.None;
        [SerializeField] int m_CharacterLimit;
        [SerializeField] char m_AsteriskChar = '*';
        [SerializeField] bool m_ReadOnly, m_HideMobileInput;
        [SerializeField] float m_CaretBlinkRate = 0.85f;
        [SerializeField] protected string m_Text = string.Empty;
        [SerializeField] SubmitEvent m_OnEndEdit = new SubmitEvent();
        [SerializeField] OnChangeEvent m_OnValueChanged = new OnChangeEvent();
        bool m_Focused;
        int m_Caret;

        public Text textComponent { get => m_TextComponent; set { m_TextComponent = value; UpdateLabel(); } }
        public Graphic placeholder { get => m_Placeholder; set { m_Placeholder = value; UpdateLabel(); } }
        public ContentType contentType { get => m_ContentType; set { m_ContentType = value; ApplyContentType(); } }
        public InputType inputType { get => m_InputType; set { m_InputType = value; m_ContentType = ContentType.Custom; } }
        public LineType lineType { get => m_LineType; set => m_LineType = value; }
        public CharacterValidation characterValidation { get => m_CharacterValidation; set { m_CharacterValidation = value; m_ContentType = ContentType.Custom; } }
        public int characterLimit { get => m_CharacterLimit; set { m_CharacterLimit = Math.Max(0, value); SetText(m_Text, true); } }
        public char asteriskChar { get => m_AsteriskChar; set => m_AsteriskChar = value; }
        public bool readOnly { get => m_ReadOnly; set => m_ReadOnly = value; }
        public bool shouldHideMobileInput { get => m_HideMobileInput; set => m_HideMobileInput = value; }
        public float caretBlinkRate { get => m_CaretBlinkRate; set => m_CaretBlinkRate = value; }
        public bool multiLine => m_LineType != LineType.SingleLine;
        public bool isFocused => m_Focused;
        public bool wasCanceled { get; private set; }
        public int caretPosition { get => m_Caret; set => m_Caret = Mathf.Clamp(value, 0, m_Text.Length); }
        public int selectionAnchorPosition { get => m_Caret; set => caretPosition = value; }
        public int selectionFocusPosition { get => m_Caret; set => caretPosition = value; }
        public OnValidateInput onValidateInput { get; set; }
        public SubmitEvent onEndEdit { get => m_OnEndEdit ??= new SubmitEvent(); set => m_OnEndEdit = value; }
        public SubmitEvent onSubmit { get => onEndEdit; set => onEndEdit = value; }
        public OnChangeEvent onValueChanged { get => m_OnValueChanged ??= new OnChangeEvent(); set => m_OnValueChanged = value; }
        [Obsolete] public OnChangeEvent onValueChange { get => onValueChanged; set => onValueChanged = value; }

        public string text { get => m_Text; set => SetText(value, true); }
        public void SetTextWithoutNotify(string input) => SetText(input, false);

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
                case CharacterValidation.Name: return char.IsLetter(ch) || ch == ' ' || ch == '\'' || ch == '-' ? ch : '\0';
                case CharacterValidation.EmailAddress: return char.IsLetterOrDigit(ch) || "@.!#$%&'*+-/=?^_`{|}~".IndexOf(ch) >= 0 ? ch : '\0';
                default: return ch;
            }
        }

        void ApplyContentType()
        {
            switch (m_ContentType)
            {
                case ContentType.IntegerNumber: case ContentType.Pin: m_CharacterValidation = CharacterValidation.Integer; m_LineType = LineType.SingleLine; break;
                case ContentType.DecimalNumber: m_CharacterValidation = CharacterValidation.Decimal; m_LineType = LineType.SingleLine; break;
                case ContentType.Alphanumeric: m_CharacterValidation = CharacterValidation.Alphanumeric; m_LineType = LineType.SingleLine; break;
                case ContentType.Name: m_CharacterValidation = CharacterValidation.Name; m_LineType = LineType.SingleLine; break;
                case ContentType.EmailAddress: m_CharacterValidation = CharacterValidation.EmailAddress; m_LineType = LineType.SingleLine; break;
                case ContentType.Password: m_CharacterValidation = CharacterValidation.None; m_InputType = InputType.Password; m_LineType = LineType.SingleLine; break;
                case ContentType.Custom: break;
                default: m_CharacterValidation = CharacterValidation.None; m_InputType = InputType.Standard; break;
            }
        }

        public void ForceLabelUpdate() => UpdateLabel();
        protected void UpdateLabel()
        {
            if (m_TextComponent != null)
                m_TextComponent.text = m_InputType == InputType.Password ? new string(m_AsteriskChar, m_Text.Length) : m_Text;
            if (m_Placeholder != null) m_Placeholder.enabled = string.IsNullOrEmpty(m_Text);
        }
        protected override void OnEnable() { base.OnEnable(); UpdateLabel(); }
        protected override void OnDisable() { m_Focused = false; base.OnDisable(); }

        public void ActivateInputField() { if (IsActive() && IsInteractable()) { m_Focused = true; wasCanceled = false; } }
        public void DeactivateInputField()
        {
            if (!m_Focused) return;
            m_Focused = false;
            if (!wasCanceled) onEndEdit.Invoke(m_Text);
        }
        public void MoveTextEnd(bool shift) => m_Caret = m_Text.Length;
        public void MoveTextStart(bool shift) => m_Caret = 0;
        public override void OnSelect(BaseEventData eventData) { base.OnSelect(eventData); ActivateInputField(); }
        public override void OnDeselect(BaseEventData eventData) { DeactivateInputField(); base.OnDeselect(eventData); }
        public virtual void OnPointerClick(PointerEventData eventData) { if (eventData.button == PointerEventData.InputButton.Left) ActivateInputField(); }
        public virtual void OnSubmit(BaseEventData eventData) { if (IsActive() && IsInteractable() && !m_Focused) ActivateInputField(); }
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
            public OptionData(string text) { m_Text = text; }
            public OptionData(Sprite image) { m_Image = image; }
            public OptionData(string text, Sprite image) { m_Text = text; m_Image = image; }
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

        public RectTransform template { get => m_Template; set => m_Template = value; }
        public Text captionText { get => m_CaptionText; set { m_CaptionText = value; RefreshShownValue(); } }
        public Image captionImage { get => m_CaptionImage; set { m_CaptionImage = value; RefreshShownValue(); } }
        public Text itemText { get => m_ItemText; set => m_ItemText = value; }
        public Image itemImage { get => m_ItemImage; set => m_ItemImage = value; }
        public List<OptionData> options { get => (m_Options ??= new OptionDataList()).options; set { (m_Options ??= new OptionDataList()).options = value; RefreshShownValue(); } }
        public DropdownEvent onValueChanged { get => m_OnValueChanged ??= new DropdownEvent(); set => m_OnValueChanged = value; }
        public int value { get => m_Value; set => Set(value); }
        public bool IsExpanded => m_Shown;
        public void SetValueWithoutNotify(int input) => Set(input, false);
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
        public void AddOptions(List<OptionData> o) { options.AddRange(o); RefreshShownValue(); }
        public void AddOptions(List<string> o) { options.AddRange(o.Select(s => new OptionData(s))); RefreshShownValue(); }
        public void AddOptions(List<Sprite> o) { options.AddRange(o.Select(s => new OptionData(s))); RefreshShownValue(); }
        public void ClearOptions() { options.Clear(); m_Value = 0; RefreshShownValue(); }
        protected override void Start() { base.Start(); RefreshShownValue(); }
        public void Show() { if (IsActive() && IsInteractable()) m_Shown = true; }
        public void Hide() => m_Shown = false;
        public virtual void OnPointerClick(PointerEventData eventData) => Show();
        public virtual void OnSubmit(BaseEventData eventData) => Show();
        public virtual void OnCancel(BaseEventData eventData) => Hide();
        public override string DescribeForDump() => DumpState("Dropdown") + " \"" + (m_Value >= 0 && m_Value < options.Count ? options[m_Value].text : "") + "\"";
    }
}
