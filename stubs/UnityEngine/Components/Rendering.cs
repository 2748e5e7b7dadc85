// Stand-in for rendering components kept as state only: Camera, Renderer/SpriteRenderer/LineRenderer/TrailRenderer, ParticleSystem, Canvas, CanvasGroup.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum CameraClearFlags { Skybox = 1, Color = 2, SolidColor = 2, Depth = 3, Nothing = 4 }
    public enum RenderMode { ScreenSpaceOverlay = 0, ScreenSpaceCamera = 1, WorldSpace = 2 }
    public enum SpriteDrawMode { Simple = 0, Sliced = 1, Tiled = 2 }
    public enum SpriteMaskInteraction { None = 0, VisibleInsideMask = 1, VisibleOutsideMask = 2 }
    public enum LineAlignment { View = 0, TransformZ = 1 }

    public struct Ray
    {
        public Vector3 origin { get; set; }
        public Vector3 direction { get; set; }
        public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; this.direction = direction.normalized; }
        public Vector3 GetPoint(float distance) => origin + direction * distance;
    }
    public struct Ray2D
    {
        public Vector2 origin { get; set; }
        public Vector2 direction { get; set; }
        public Ray2D(Vector2 origin, Vector2 direction) { this.origin = origin; this.direction = direction.normalized; }
        public Vector2 GetPoint(float distance) => origin + direction * distance;
    }

    // An orthographic camera looking down +z at a fixed 1080x1920 screen.
    public class Camera : Behaviour
    {
        internal static readonly List<Camera> s_Cameras = new List<Camera>();
        public Camera() { s_Cameras.RemoveAll(c => c.m_Destroyed); s_Cameras.Add(this); }
        static IEnumerable<Camera> Live => s_Cameras.Where(c => c != null && c.enabled && c.gameObject != null && c.gameObject.IsLive && c.gameObject.activeInHierarchy);
        public static Camera main => Live.FirstOrDefault(c => c.CompareTag("MainCamera"));
        public static Camera current => main;
        public static Camera[] allCameras => Live.ToArray();
        public static int allCamerasCount => Live.Count();

        public bool orthographic { get; set; } = true;
        public float orthographicSize { get; set; } = 5f;
        public float fieldOfView { get; set; } = 60f;
        public float nearClipPlane { get; set; } = 0.3f;
        public float farClipPlane { get; set; } = 1000f;
        public float depth { get; set; }
        public int cullingMask { get; set; } = -1;
        public Color backgroundColor { get; set; } = Color.black;
        public CameraClearFlags clearFlags { get; set; } = CameraClearFlags.Skybox;
        public RenderTexture targetTexture { get; set; }
        public Rect rect { get; set; } = new Rect(0, 0, 1, 1);
        public bool allowHDR { get; set; }
        public bool allowMSAA { get; set; }
        public int pixelWidth => Screen.width;
        public int pixelHeight => Screen.height;
        public Rect pixelRect => new Rect(0, 0, pixelWidth, pixelHeight);
        public float aspect { get => (float)pixelWidth / pixelHeight; set { } }
        public Matrix4x4 worldToCameraMatrix => Matrix4x4.identity;
        public Matrix4x4 projectionMatrix { get; set; } = Matrix4x4.identity;
        float UnitsPerPixel => orthographicSize * 2f / pixelHeight;

        public Vector3 ScreenToWorldPoint(Vector3 p)
        {
            var c = transform.position; float u = UnitsPerPixel;
            return new Vector3(c.x + (p.x - pixelWidth / 2f) * u, c.y + (p.y - pixelHeight / 2f) * u, c.z + p.z);
        }
        public Vector3 WorldToScreenPoint(Vector3 w)
        {
            var c = transform.position; float u = UnitsPerPixel;
            return new Vector3((w.x - c.x) / u + pixelWidth / 2f, (w.y - c.y) / u + pixelHeight / 2f, w.z - c.z);
        }
        public Vector3 ViewportToWorldPoint(Vector3 v) => ScreenToWorldPoint(new Vector3(v.x * pixelWidth, v.y * pixelHeight, v.z));
        public Vector3 WorldToViewportPoint(Vector3 w) { var s = WorldToScreenPoint(w); return new Vector3(s.x / pixelWidth, s.y / pixelHeight, s.z); }
        public Vector3 ScreenToViewportPoint(Vector3 p) => new Vector3(p.x / pixelWidth, p.y / pixelHeight, p.z);
        public Vector3 ViewportToScreenPoint(Vector3 v) => new Vector3(v.x * pixelWidth, v.y * pixelHeight, v.z);
        public Ray ScreenPointToRay(Vector3 p) { var w = ScreenToWorldPoint(p); return new Ray(new Vector3(w.x, w.y, transform.position.z), Vector3.forward); }
        public Ray ViewportPointToRay(Vector3 v) => ScreenPointToRay(ViewportToScreenPoint(v));
        public void Render() { }
        public void ResetAspect() { }
    }

    public class Renderer : Component
    {
        bool m_Enabled = true;
        public bool enabled { get => m_Enabled; set => m_Enabled = value; }
        public bool isVisible => m_Enabled && gameObject.activeInHierarchy;
        public int sortingOrder { get; set; }
        public string sortingLayerName { get; set; } = "Default";
        public int sortingLayerID { get; set; }
        public Material sharedMaterial { get; set; }
        public Material material { get => sharedMaterial ?? (sharedMaterial = new Material { name = "Default-Material" }); set => sharedMaterial = value; }
        public Material[] sharedMaterials { get => sharedMaterial != null ? new[] { sharedMaterial } : new Material[0]; set => sharedMaterial = value?.FirstOrDefault(); }
        public Material[] materials { get => new[] { material }; set => sharedMaterials = value; }
        public int rendererPriority { get; set; }
        public virtual Bounds bounds => new Bounds(transform.position, Vector3.zero);
        public void GetPropertyBlock(MaterialPropertyBlock block) { }
        public void SetPropertyBlock(MaterialPropertyBlock block) { }
    }
    public class MeshRenderer : Renderer { }
    public class MeshFilter : Component { public Mesh mesh { get; set; } public Mesh sharedMesh { get => mesh; set => mesh = value; } }
    public class SkinnedMeshRenderer : Renderer { }

    public sealed class SpriteRenderer : Renderer
    {
        public Sprite sprite { get; set; }
        public Color color { get; set; } = Color.white;
        public bool flipX { get; set; }
        public bool flipY { get; set; }
        public SpriteDrawMode drawMode { get; set; }
        public SpriteMaskInteraction maskInteraction { get; set; }
        Vector2? m_Size;
        public Vector2 size { get => m_Size ?? (sprite != null ? (Vector2)sprite.bounds.size : Vector2.zero); set => m_Size = value; }
        public override Bounds bounds
        {
            get
            {
                if (sprite == null) return new Bounds(transform.position, Vector3.zero);
                var b = sprite.bounds; var s = transform.lossyScale;
                return new Bounds(transform.TransformPoint(b.center), new Vector3(Math.Abs(b.size.x * s.x), Math.Abs(b.size.y * s.y), 0));
            }
        }
        public override string DescribeForDump() => enabled && sprite != null ? "Sprite " + sprite.name : null;
    }
    public sealed class SpriteMask : Renderer { public Sprite sprite { get; set; } }

    public class LineRenderer : Renderer
    {
        Vector3[] m_Positions = new Vector3[0];
        public int positionCount { get => m_Positions.Length; set => Array.Resize(ref m_Positions, value); }
        [Obsolete] public int numPositions { get => positionCount; set => positionCount = value; }
        public float startWidth { get; set; } = 1;
        public float endWidth { get; set; } = 1;
        public float widthMultiplier { get; set; } = 1;
        public Color startColor { get; set; } = Color.white;
        public Color endColor { get; set; } = Color.white;
        public bool useWorldSpace { get; set; } = true;
        public bool loop { get; set; }
        public LineAlignment alignment { get; set; }
        public AnimationCurve widthCurve { get; set; }
        public void SetPosition(int index, Vector3 p) => m_Positions[index] = p;
        public Vector3 GetPosition(int index) => m_Positions[index];
        public void SetPositions(Vector3[] positions) { m_Positions = (Vector3[])positions.Clone(); }
        public int GetPositions(Vector3[] positions) { Array.Copy(m_Positions, positions, Math.Min(positions.Length, m_Positions.Length)); return m_Positions.Length; }
        public void SetWidth(float start, float end) { startWidth = start; endWidth = end; }
        public void SetColors(Color start, Color end) { startColor = start; endColor = end; }
        public void SetVertexCount(int count) => positionCount = count;
    }
    public sealed class TrailRenderer : Renderer
    {
        public float time { get; set; } = 5;
        public float startWidth { get; set; } = 1;
        public float endWidth { get; set; } = 1;
        public float widthMultiplier { get; set; } = 1;
        public Color startColor { get; set; } = Color.white;
        public Color endColor { get; set; } = Color.white;
        public bool emitting { get; set; } = true;
        public bool autodestruct { get; set; }
        public float minVertexDistance { get; set; } = 0.1f;
        public int positionCount => 0;
        public void Clear() { }
    }

    public sealed class Canvas : Behaviour
    {
        public RenderMode renderMode { get; set; }
        public Camera worldCamera { get; set; }
        public float planeDistance { get; set; } = 100;
        public int sortingOrder { get; set; }
        public string sortingLayerName { get; set; } = "Default";
        public int sortingLayerID { get; set; }
        public bool overrideSorting { get; set; }
        public bool pixelPerfect { get; set; }
        public float scaleFactor { get; set; } = 1;
        public float referencePixelsPerUnit { get; set; } = 100;
        public int targetDisplay { get; set; }
        public bool isRootCanvas => transform.parent == null || transform.parent.GetComponentInParent<Canvas>() == null;
        public Canvas rootCanvas { get { Canvas r = this; foreach (var c in GetComponentsInParent<Canvas>(true)) r = c; return r; } }
        public Rect pixelRect => new Rect(0, 0, Screen.width, Screen.height);
        public static void ForceUpdateCanvases() { }
    }

    public sealed class CanvasGroup : Behaviour
    {
        public float alpha { get; set; } = 1;
        public bool interactable { get; set; } = true;
        public bool blocksRaycasts { get; set; } = true;
        public bool ignoreParentGroups { get; set; }
    }

    public sealed class CanvasRenderer : Component
    {
        float m_Alpha = 1;
        public Color color { get; set; } = Color.white;
        public bool cull { get; set; }
        public int absoluteDepth => 0;
        public float GetAlpha() => m_Alpha;
        public void SetAlpha(float alpha) => m_Alpha = alpha;
        public Color GetColor() => color;
        public void SetColor(Color c) => color = c;
        public void Clear() { }
    }
}

namespace UnityEngine.Rendering
{
    public sealed class SortingGroup : Behaviour
    {
        public int sortingOrder { get; set; }
        public string sortingLayerName { get; set; } = "Default";
        public int sortingLayerID { get; set; }
    }
}
