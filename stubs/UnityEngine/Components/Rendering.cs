// Stand-in for rendering components kept as state only: Camera, Renderer/SpriteRenderer/LineRenderer/TrailRenderer, ParticleSystem, Canvas, CanvasGroup.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum RenderMode { ScreenSpaceOverlay = 0, ScreenSpaceCamera = 1, WorldSpace = 2 }

    public struct Ray
    {
        public Vector3 origin { get; set; }
        public Vector3 direction { get; set; }
        public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; this.direction = direction.normalized; }
        public Vector3 GetPoint(float distance) => origin + direction * distance;
    }

    // An orthographic camera looking down +z at a fixed 1080x1920 screen.
    public class Camera : Behaviour
    {
        internal static readonly List<Camera> s_Cameras = new List<Camera>();
        public Camera() { s_Cameras.RemoveAll(c => c.m_Destroyed); s_Cameras.Add(this); }
        static IEnumerable<Camera> Live => s_Cameras.Where(c => c != null && c.enabled && c.gameObject != null && c.gameObject.IsLive && c.gameObject.activeInHierarchy);
        public static Camera main => Live.FirstOrDefault(c => c.CompareTag("MainCamera"));

        public float orthographicSize { get; set; } = 5f;
        public int pixelWidth => Screen.width;
        public int pixelHeight => Screen.height;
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
    }

    public class Renderer : Component
    {
        bool m_Enabled = true;
        public bool enabled { get => m_Enabled; set => m_Enabled = value; }
        public int sortingOrder { get; set; }
        public string sortingLayerName { get; set; } = "Default";
        /// <summary>
        /// Plain renderers, MeshRenderer among them, report a zero-size box at the position, not
        /// the world bounds of their mesh as in Unity.
        /// </summary>
        public virtual Bounds bounds => new Bounds(transform.position, Vector3.zero);
    }
    public class MeshRenderer : Renderer { }

    public sealed class SpriteRenderer : Renderer
    {
        public Sprite sprite { get; set; }
        public Color color { get; set; } = Color.white;
        Vector2? m_Size;
        public override Bounds bounds
        {
            get
            {
                if (sprite == null) return new Bounds(transform.position, Vector3.zero);
                var b = sprite.bounds; var s = transform.lossyScale;
                // Only position and lossy scale are applied; rotation is not, so a turned sprite
                // keeps its unrotated width and height, unlike Unity's world-space box.
                return new Bounds(transform.TransformPoint(b.center), new Vector3(Math.Abs(b.size.x * s.x), Math.Abs(b.size.y * s.y), 0));
            }
        }
        public override string DescribeForDump() => enabled && sprite != null ? "Sprite " + sprite.name : null;
    }

    public class LineRenderer : Renderer
    {
        Vector3[] m_Positions = new Vector3[0];
        public int positionCount { get => m_Positions.Length; set => Array.Resize(ref m_Positions, value); }
        public void SetPosition(int index, Vector3 p) => m_Positions[index] = p;
    }
    public sealed class TrailRenderer : Renderer
    {
        public void Clear() { }
    }

    public sealed class Canvas : Behaviour
    {
        public RenderMode renderMode { get; set; }
        public Camera worldCamera { get; set; }
        public int sortingOrder { get; set; }
        public bool overrideSorting { get; set; }
    }

    public sealed class CanvasGroup : Behaviour
    {
        public float alpha { get; set; } = 1;
        public bool interactable { get; set; } = true;
        public bool blocksRaycasts { get; set; } = true;
        public bool ignoreParentGroups { get; set; }
    }
}

namespace UnityEngine.Rendering
{
    public sealed class SortingGroup : Behaviour
    {
        public int sortingOrder { get; set; }
    }
}
