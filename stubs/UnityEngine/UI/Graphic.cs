// Stand-in for UnityEngine.UI graphics: Graphic, MaskableGraphic, Image, RawImage, Text (values kept, no rendering), plus the text enums.
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine
{
    public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }
    public enum FontStyle { Normal, Bold, Italic, BoldAndItalic }
    public enum HorizontalWrapMode { Wrap, Overflow }
    public enum VerticalWrapMode { Truncate, Overflow }

    [Serializable]
    public class RectOffset
    {
        public int left, right, top, bottom;
        public RectOffset() { }
        public RectOffset(int left, int right, int top, int bottom) { this.left = left; this.right = right; this.top = top; this.bottom = bottom; }
        public int horizontal => left + right;
        public int vertical => top + bottom;
        public override string ToString() => $"RectOffset (l:{left} r:{right} t:{top} b:{bottom})";
    }
}

namespace UnityEngine.UI
{
    public enum CanvasUpdate { Prelayout = 0, Layout = 1, PostLayout = 2, PreRender = 3, LatePreRender = 4, MaxUpdateValue = 5 }

    public interface ICanvasElement
    {
        void Rebuild(CanvasUpdate executing);
        Transform transform { get; }
        void LayoutComplete();
        void GraphicUpdateComplete();
        bool IsDestroyed();
    }
    public interface IMaskable { void RecalculateMasking(); }
    public interface IClippable { GameObject gameObject { get; } void RecalculateClipping(); }
    public interface IMaterialModifier { Material GetModifiedMaterial(Material baseMaterial); }
    public interface IMeshModifier { void ModifyMesh(VertexHelper verts); }

    [Serializable]
    public struct UIVertex
    {
        public Vector3 position, normal;
        public Vector4 tangent;
        public Color32 color;
        public Vector4 uv0, uv1, uv2, uv3;
        public static UIVertex simpleVert => new UIVertex { normal = Vector3.back, tangent = new Vector4(1, 0, 0, -1), color = Color.white };
    }

    public class VertexHelper : IDisposable
    {
        readonly List<UIVertex> verts = new List<UIVertex>();
        readonly List<int> indices = new List<int>();
        public int currentVertCount => verts.Count;
        public int currentIndexCount => indices.Count;
        public void Clear() { verts.Clear(); indices.Clear(); }
        public void AddVert(UIVertex v) => verts.Add(v);
        public void AddVert(Vector3 position, Color32 color, Vector4 uv0) { var v = UIVertex.simpleVert; v.position = position; v.color = color; v.uv0 = uv0; verts.Add(v); }
        public void AddTriangle(int a, int b, int c) { indices.Add(a); indices.Add(b); indices.Add(c); }
        public void PopulateUIVertex(ref UIVertex v, int i) => v = verts[i];
        public void SetUIVertex(UIVertex v, int i) => verts[i] = v;
        public void GetUIVertexStream(List<UIVertex> stream) { stream.Clear(); foreach (var i in indices) stream.Add(verts[i]); }
        public void AddUIVertexTriangleStream(List<UIVertex> stream) { foreach (var v in stream) { indices.Add(verts.Count); verts.Add(v); } }
        public void Dispose() => Clear();
    }

    [RequireComponent(typeof(RectTransform))]
    public abstract class Graphic : UIBehaviour, ICanvasElement
    {
        [SerializeField] protected Material m_Material;
        [SerializeField] Color m_Color = Color.white;
        [SerializeField] bool m_RaycastTarget = true;
        [NonSerialized] UnityAction m_OnDirtyLayout, m_OnDirtyVertices, m_OnDirtyMaterial;
        [NonSerialized] Color m_RendererColor = Color.white;   // what CrossFadeColor/CrossFadeAlpha set (Unity's CanvasRenderer color)

        public static Material defaultGraphicMaterial => null;
        public virtual Color color { get => m_Color; set { if (m_Color == value) return; m_Color = value; SetVerticesDirty(); } }
        public virtual bool raycastTarget { get => m_RaycastTarget; set => m_RaycastTarget = value; }
        public virtual Material defaultMaterial => defaultGraphicMaterial;
        public virtual Material material { get => m_Material != null ? m_Material : defaultMaterial; set { if (m_Material == value) return; m_Material = value; SetMaterialDirty(); } }
        public virtual Material materialForRendering => material;
        public virtual Texture mainTexture => null;
        public RectTransform rectTransform => transform as RectTransform;
        public Canvas canvas => GetComponentInParent<Canvas>();
        public int depth => -1;
        internal Color rendererColor => m_RendererColor;

        public virtual void SetAllDirty() { SetLayoutDirty(); SetVerticesDirty(); SetMaterialDirty(); }
        public virtual void SetLayoutDirty() => m_OnDirtyLayout?.Invoke();
        public virtual void SetVerticesDirty() => m_OnDirtyVertices?.Invoke();
        public virtual void SetMaterialDirty() => m_OnDirtyMaterial?.Invoke();
        public void RegisterDirtyLayoutCallback(UnityAction action) => m_OnDirtyLayout += action;
        public void UnregisterDirtyLayoutCallback(UnityAction action) => m_OnDirtyLayout -= action;
        public void RegisterDirtyVerticesCallback(UnityAction action) => m_OnDirtyVertices += action;
        public void UnregisterDirtyVerticesCallback(UnityAction action) => m_OnDirtyVertices -= action;
        public void RegisterDirtyMaterialCallback(UnityAction action) => m_OnDirtyMaterial += action;
        public void UnregisterDirtyMaterialCallback(UnityAction action) => m_OnDirtyMaterial -= action;

        public virtual void Rebuild(CanvasUpdate update) { }
        public virtual void LayoutComplete() { }
        public virtual void GraphicUpdateComplete() { }
        protected virtual void OnPopulateMesh(VertexHelper vh) => vh.Clear();
        protected virtual void UpdateGeometry() { }
        protected virtual void UpdateMaterial() { }
        public virtual void SetNativeSize() { }
        public virtual void OnCullingChanged() { }
        public virtual bool Raycast(Vector2 sp, Camera eventCamera) => isActiveAndEnabled && raycastTarget;
        public Vector2 PixelAdjustPoint(Vector2 point) => point;
        public Rect GetPixelAdjustedRect() => rectTransform != null ? rectTransform.rect : default;

        // Unity fades the CanvasRenderer color over time; here the target is applied at once (nothing is drawn).
        public virtual void CrossFadeColor(Color targetColor, float duration, bool ignoreTimeScale, bool useAlpha) => CrossFadeColor(targetColor, duration, ignoreTimeScale, useAlpha, true);
        public virtual void CrossFadeColor(Color targetColor, float duration, bool ignoreTimeScale, bool useAlpha, bool useRGB)
        {
            if (!useRGB && !useAlpha) return;
            var c = m_RendererColor;
            if (useRGB) { c.r = targetColor.r; c.g = targetColor.g; c.b = targetColor.b; }
            if (useAlpha) c.a = targetColor.a;
            m_RendererColor = c;
        }
        public virtual void CrossFadeAlpha(float alpha, float duration, bool ignoreTimeScale) => CrossFadeColor(new Color(1, 1, 1, alpha), duration, ignoreTimeScale, true, false);

        protected override void OnEnable() => SetAllDirty();
        protected override void OnRectTransformDimensionsChange() => SetLayoutDirty();

        // a disabled graphic is not shown
        protected string Shown(string text) => isActiveAndEnabled ? text : null;
    }

    public abstract class MaskableGraphic : Graphic, IClippable, IMaskable, IMaterialModifier
    {
        [Serializable] public class CullStateChangedEvent : UnityEvent<bool> { }
        [SerializeField] bool m_Maskable = true;
        [SerializeField] CullStateChangedEvent m_OnCullStateChanged = new CullStateChangedEvent();
        public bool maskable { get => m_Maskable; set => m_Maskable = value; }
        public bool isMaskingGraphic { get; set; }
        public CullStateChangedEvent onCullStateChanged { get => m_OnCullStateChanged; set => m_OnCullStateChanged = value; }
        public virtual Material GetModifiedMaterial(Material baseMaterial) => baseMaterial;
        public virtual void RecalculateClipping() { }
        public virtual void RecalculateMasking() { }
        public virtual void Cull(Rect clipRect, bool validRect) { }
        public virtual void SetClipRect(Rect clipRect, bool validRect) { }
    }

    public class Image : MaskableGraphic, ILayoutElement
    {
        public enum Type { Simple, Sliced, Tiled, Filled }
        public enum FillMethod { Horizontal, Vertical, Radial90, Radial180, Radial360 }
        public enum OriginHorizontal { Left, Right }
        public enum OriginVertical { Bottom, Top }
        public enum Origin90 { BottomLeft, TopLeft, TopRight, BottomRight }
        public enum Origin180 { Bottom, Left, Top, Right }
        public enum Origin360 { Bottom, Right, Top, Left }

        [SerializeField] Sprite m_Sprite;
        [NonSerialized] Sprite m_OverrideSprite;
        [SerializeField] Type m_Type = Type.Simple;
        [SerializeField] bool m_PreserveAspect, m_FillCenter = true, m_FillClockwise = true, m_UseSpriteMesh;
        [SerializeField] FillMethod m_FillMethod = FillMethod.Radial360;
        [SerializeField] float m_FillAmount = 1f, m_PixelsPerUnitMultiplier = 1f;
        [SerializeField] int m_FillOrigin;

        public Sprite sprite { get => m_Sprite; set { if (m_Sprite == value) return; m_Sprite = value; SetAllDirty(); } }
        public Sprite overrideSprite { get => activeSprite; set { if (m_OverrideSprite == value) return; m_OverrideSprite = value; SetAllDirty(); } }
        Sprite activeSprite => m_OverrideSprite != null ? m_OverrideSprite : m_Sprite;
        public Type type { get => m_Type; set { m_Type = value; SetVerticesDirty(); } }
        public bool preserveAspect { get => m_PreserveAspect; set { m_PreserveAspect = value; SetVerticesDirty(); } }
        public bool fillCenter { get => m_FillCenter; set => m_FillCenter = value; }
        public FillMethod fillMethod { get => m_FillMethod; set { m_FillMethod = value; m_FillOrigin = 0; SetVerticesDirty(); } }
        public float fillAmount { get => m_FillAmount; set { var v = Mathf.Clamp01(value); if (m_FillAmount == v) return; m_FillAmount = v; SetVerticesDirty(); } }
        public bool fillClockwise { get => m_FillClockwise; set => m_FillClockwise = value; }
        public int fillOrigin { get => m_FillOrigin; set => m_FillOrigin = value; }
        public bool useSpriteMesh { get => m_UseSpriteMesh; set => m_UseSpriteMesh = value; }
        public float pixelsPerUnitMultiplier { get => m_PixelsPerUnitMultiplier; set => m_PixelsPerUnitMultiplier = Mathf.Max(0.01f, value); }
        public float alphaHitTestMinimumThreshold { get; set; }
        [Obsolete] public float eventAlphaThreshold { get => 1 - alphaHitTestMinimumThreshold; set => alphaHitTestMinimumThreshold = 1 - value; }
        public float pixelsPerUnit => activeSprite != null ? activeSprite.pixelsPerUnit / 100f : 1f;
        public bool hasBorder => false;
        public override Texture mainTexture => activeSprite != null ? activeSprite.texture : null;

        public override void SetNativeSize()
        {
            var s = activeSprite; var rt = rectTransform;
            if (s == null || rt == null) return;
            var r = s.rect; rt.sizeDelta = new Vector2(r.width / pixelsPerUnit, r.height / pixelsPerUnit);
        }
        public virtual void CalculateLayoutInputHorizontal() { }
        public virtual void CalculateLayoutInputVertical() { }
        public virtual float minWidth => 0;
        public virtual float preferredWidth => activeSprite != null ? activeSprite.rect.width / pixelsPerUnit : 0;
        public virtual float flexibleWidth => -1;
        public virtual float minHeight => 0;
        public virtual float preferredHeight => activeSprite != null ? activeSprite.rect.height / pixelsPerUnit : 0;
        public virtual float flexibleHeight => -1;
        public virtual int layoutPriority => 0;

        public override string DescribeForDump() => Shown("Image " + (activeSprite != null ? activeSprite.name : "none"));
    }

    public class RawImage : MaskableGraphic
    {
        [SerializeField] Texture m_Texture;
        [SerializeField] Rect m_UVRect = new Rect(0f, 0f, 1f, 1f);
        public Texture texture { get => m_Texture; set { if (m_Texture == value) return; m_Texture = value; SetAllDirty(); } }
        public Rect uvRect { get => m_UVRect; set { m_UVRect = value; SetVerticesDirty(); } }
        public override Texture mainTexture => m_Texture;
        public override void SetNativeSize()
        {
            var rt = rectTransform; if (m_Texture == null || rt == null) return;
            rt.sizeDelta = new Vector2(m_Texture.width * uvRect.width, m_Texture.height * uvRect.height);
        }
        public override string DescribeForDump() => Shown("RawImage " + (m_Texture != null ? m_Texture.name : "none"));
    }

    public class Text : MaskableGraphic, ILayoutElement
    {
        [SerializeField] Font m_Font;
        [SerializeField] protected string m_Text = string.Empty;
        [SerializeField] int m_FontSize = 14, m_MinSize = 10, m_MaxSize = 40;
        [SerializeField] FontStyle m_FontStyle = FontStyle.Normal;
        [SerializeField] TextAnchor m_Alignment = TextAnchor.UpperLeft;
        [SerializeField] bool m_AlignByGeometry, m_RichText = true, m_BestFit;
        [SerializeField] float m_LineSpacing = 1f;
        [SerializeField] HorizontalWrapMode m_HorizontalOverflow = HorizontalWrapMode.Wrap;
        [SerializeField] VerticalWrapMode m_VerticalOverflow = VerticalWrapMode.Truncate;

        public virtual string text
        {
            get => m_Text;
            set
            {
                if (string.IsNullOrEmpty(value)) { if (string.IsNullOrEmpty(m_Text)) return; m_Text = ""; SetVerticesDirty(); }
                else if (m_Text != value) { m_Text = value; SetVerticesDirty(); SetLayoutDirty(); }
            }
        }
        public Font font { get => m_Font; set { if (m_Font == value) return; m_Font = value; SetAllDirty(); } }
        public int fontSize { get => m_FontSize; set { m_FontSize = value; SetVerticesDirty(); SetLayoutDirty(); } }
        public FontStyle fontStyle { get => m_FontStyle; set { m_FontStyle = value; SetVerticesDirty(); } }
        public TextAnchor alignment { get => m_Alignment; set { m_Alignment = value; SetVerticesDirty(); } }
        public bool alignByGeometry { get => m_AlignByGeometry; set => m_AlignByGeometry = value; }
        public bool supportRichText { get => m_RichText; set { m_RichText = value; SetVerticesDirty(); } }
        public bool resizeTextForBestFit { get => m_BestFit; set { m_BestFit = value; SetVerticesDirty(); } }
        public int resizeTextMinSize { get => m_MinSize; set => m_MinSize = value; }
        public int resizeTextMaxSize { get => m_MaxSize; set => m_MaxSize = value; }
        public float lineSpacing { get => m_LineSpacing; set { m_LineSpacing = value; SetVerticesDirty(); } }
        public HorizontalWrapMode horizontalOverflow { get => m_HorizontalOverflow; set => m_HorizontalOverflow = value; }
        public VerticalWrapMode verticalOverflow { get => m_VerticalOverflow; set => m_VerticalOverflow = value; }
        public float pixelsPerUnit => 1f;
        public override Texture mainTexture => null;
        public void FontTextureChanged() => SetAllDirty();

        // Plain estimate of the rendered size: about half an em per character, lines of fontSize * lineSpacing.
        string Plain => m_RichText ? Regex.Replace(m_Text ?? "", "<[^>]+>", "") : (m_Text ?? "");
        public virtual void CalculateLayoutInputHorizontal() { }
        public virtual void CalculateLayoutInputVertical() { }
        public virtual float minWidth => 0;
        public virtual float preferredWidth { get { int max = 0; foreach (var l in Plain.Split('\n')) max = Math.Max(max, l.Length); return max * m_FontSize * 0.5f; } }
        public virtual float flexibleWidth => -1;
        public virtual float minHeight => 0;
        public virtual float preferredHeight => (Plain.Split('\n').Length) * m_FontSize * m_LineSpacing * 1.15f;
        public virtual float flexibleHeight => -1;
        public virtual int layoutPriority => 0;

        public override string DescribeForDump() => Shown("Text \"" + (m_Text ?? "").Replace("\r", "").Replace("\n", "\\n") + "\"");
    }
}
