// Stand-in for UnityEngine.UI graphics: Graphic, MaskableGraphic, Image, RawImage, Text (values kept, no rendering), plus the text enums.
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine
{
    public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }

    [Serializable]
    public class RectOffset
    {
        public int left, right, top, bottom;
        public RectOffset() { }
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

    /// <summary>
    /// Empty here; Unity's UIVertex holds position, normal, tangent, color and UV fields.
    /// </summary>
    [Serializable]
    public struct UIVertex
    {
    }

    /// <summary>
    /// Only Clear and Dispose exist here; Unity's VertexHelper also builds vertices, triangles and
    /// meshes.
    /// </summary>
    public class VertexHelper : IDisposable
    {
        readonly List<UIVertex> verts = new List<UIVertex>();
        readonly List<int> indices = new List<int>();
        public void Clear() { verts.Clear(); indices.Clear(); }
        public void Dispose() => Clear();
    }

    [RequireComponent(typeof(RectTransform))]
    public abstract class Graphic : UIBehaviour, ICanvasElement
    {
        [SerializeField] Color m_Color = Color.white;
        [NonSerialized] UnityAction m_OnDirtyLayout, m_OnDirtyVertices, m_OnDirtyMaterial;
        [NonSerialized] Color m_RendererColor = Color.white;   // what CrossFadeColor/CrossFadeAlpha set (Unity's CanvasRenderer color)

        public virtual Color color { get => m_Color; set { if (m_Color == value) return; m_Color = value; SetVerticesDirty(); } }
        /// <summary>
        /// Gives null in this stub, where Unity's Graphic returns the shared white texture.
        /// </summary>
        public virtual Texture mainTexture => null;
        public RectTransform rectTransform => transform as RectTransform;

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
        public virtual void SetNativeSize() { }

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
        /// <summary>
        /// When the object is active in the hierarchy, Unity marks both vertices and layout dirty
        /// on a resize; this stub fires only the layout callbacks, active or not.
        /// </summary>
        protected override void OnRectTransformDimensionsChange() => SetLayoutDirty();

        // a disabled graphic is not shown
        protected string Shown(string text) => isActiveAndEnabled ? text : null;
    }

    public abstract class MaskableGraphic : Graphic, IClippable, IMaskable, IMaterialModifier
    {
        /// <summary>
        /// Returns the base material unchanged; Unity's MaskableGraphic swaps in a stencil material
        /// when a Mask is above it.
        /// </summary>
        public virtual Material GetModifiedMaterial(Material baseMaterial) => baseMaterial;
        public virtual void RecalculateClipping() { }
        public virtual void RecalculateMasking() { }
    }

    public class Image : MaskableGraphic, ILayoutElement
    {
        public enum Type { Simple, Sliced, Tiled, Filled }

        [SerializeField] Sprite m_Sprite;
        [NonSerialized] Sprite m_OverrideSprite;
        [SerializeField] Type m_Type = Type.Simple;
        [SerializeField] float m_FillAmount = 1f, m_PixelsPerUnitMultiplier = 1f;

        public Sprite sprite { get => m_Sprite; set { if (m_Sprite == value) return; m_Sprite = value; SetAllDirty(); } }
        public Sprite overrideSprite { get => activeSprite; set { if (m_OverrideSprite == value) return; m_OverrideSprite = value; SetAllDirty(); } }
        Sprite activeSprite => m_OverrideSprite != null ? m_OverrideSprite : m_Sprite;
        public Type type { get => m_Type; set { m_Type = value; SetVerticesDirty(); } }
        public float fillAmount { get => m_FillAmount; set { var v = Mathf.Clamp01(value); if (m_FillAmount == v) return; m_FillAmount = v; SetVerticesDirty(); } }
        /// <summary>
        /// Unity divides by the canvas's referencePixelsPerUnit and also applies
        /// m_PixelsPerUnitMultiplier; here the divisor is a fixed 100 and the multiplier is
        /// ignored, so a 200-unit sprite gives 2 and its 64-pixel width sets preferredWidth to 32.
        /// </summary>
        public float pixelsPerUnit => activeSprite != null ? activeSprite.pixelsPerUnit / 100f : 1f;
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
        /// <summary>
        /// Unity uses the sprite's border-based minimum size here for Sliced and Tiled images; this
        /// stub uses the sprite rect for every type.
        /// </summary>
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
        [SerializeField] protected string m_Text = string.Empty;
        [SerializeField] int m_FontSize = 14, m_MinSize = 10, m_MaxSize = 40;
        [SerializeField] TextAnchor m_Alignment = TextAnchor.UpperLeft;
        [SerializeField] bool m_RichText = true;
        [SerializeField] float m_LineSpacing = 1f;

        public virtual string text
        {
            get => m_Text;
            set
            {
                if (string.IsNullOrEmpty(value)) { if (string.IsNullOrEmpty(m_Text)) return; m_Text = ""; SetVerticesDirty(); }
                else if (m_Text != value) { m_Text = value; SetVerticesDirty(); SetLayoutDirty(); }
            }
        }
        public override Texture mainTexture => null;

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
