// Stand-in for Transform and RectTransform: the hierarchy, local/world position, rotation and scale, sibling order, UI rect values.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum Space { World = 0, Self = 1 }

    public class Transform : Component, IEnumerable
    {
        internal Transform m_Parent;
        internal readonly List<Transform> m_Children = new List<Transform>();
        internal Vector3 m_LocalPosition = Vector3.zero, m_LocalScale = Vector3.one;
        internal Quaternion m_LocalRotation = Quaternion.identity;
        protected internal Transform() { }

        public Vector3 localPosition { get => m_LocalPosition; set { m_LocalPosition = value; hasChanged = true; } }
        public Quaternion localRotation { get => m_LocalRotation; set { m_LocalRotation = value; hasChanged = true; } }
        public Vector3 localScale { get => m_LocalScale; set { m_LocalScale = value; hasChanged = true; } }
        public bool hasChanged { get; set; }
        public Vector3 position
        {
            get => m_Parent == null ? m_LocalPosition : m_Parent.TransformPoint(m_LocalPosition);
            set => localPosition = m_Parent == null ? value : m_Parent.InverseTransformPoint(value);
        }
        public Quaternion rotation
        {
            get => m_Parent == null ? m_LocalRotation : m_Parent.rotation * m_LocalRotation;
            set => localRotation = m_Parent == null ? value : Quaternion.Inverse(m_Parent.rotation) * value;
        }
        /// <summary>
        /// World scale here is the componentwise product of local scales up the chain, with parent
        /// rotation ignored. Unity derives lossyScale from the world matrix, so under a rotated,
        /// non-uniformly scaled parent the two differ.
        /// </summary>
        public Vector3 lossyScale => m_Parent == null ? m_LocalScale : Vector3.Scale(m_Parent.lossyScale, m_LocalScale);

        public Vector3 TransformPoint(Vector3 p) => position + rotation * Vector3.Scale(lossyScale, p);
        public Vector3 TransformPoint(float x, float y, float z) => TransformPoint(new Vector3(x, y, z));
        public Vector3 InverseTransformPoint(Vector3 p)
        {
            var s = lossyScale; var v = Quaternion.Inverse(rotation) * (p - position);
            return new Vector3(Div(v.x, s.x), Div(v.y, s.y), Div(v.z, s.z));
        }
        static float Div(float a, float b) => b == 0 ? 0 : a / b;

        public void Rotate(Vector3 euler, Space relativeTo = Space.Self)
        {
            var q = Quaternion.Euler(euler);
            if (relativeTo == Space.Self) localRotation = m_LocalRotation * q; else rotation = q * rotation;
        }

        // ---- hierarchy ----
        public Transform parent { get => m_Parent; set => SetParent(value, true); }
        public Transform root { get { var t = this; while (t.m_Parent != null) t = t.m_Parent; return t; } }
        public int childCount => m_Children.Count;
        /// <summary>
        /// An out-of-range index throws the List's ArgumentOutOfRangeException here, while Unity
        /// throws a UnityException saying the child is out of bounds.
        /// </summary>
        public Transform GetChild(int index) => m_Children[index];
        public IEnumerator GetEnumerator() => m_Children.ToArray().GetEnumerator();
        public bool IsChildOf(Transform p) { for (var t = this; t != null; t = t.m_Parent) if (t == p) return true; return false; }
        public void SetParent(Transform p) => SetParent(p, true);
        public void SetParent(Transform p, bool worldPositionStays)
        {
            if (p == m_Parent) return;
            if (p != null && p.IsChildOf(this)) { Debug.LogError("Cannot set the parent of " + name + " to its own child."); return; }
            var go = gameObject;
            bool wasActive = go.activeInHierarchy;
            Vector3 wp = position; Quaternion wr = rotation; Vector3 ws = lossyScale;
            var oldScene = go.RootScene;
            if (m_Parent != null) m_Parent.m_Children.Remove(this); else Scenes.RemoveRoot(go);
            m_Parent = p;
            if (p != null) { p.m_Children.Add(this); go.m_Scene = null; }
            else Scenes.AddRoot(go, oldScene ?? Scenes.CreationTarget);
            if (worldPositionStays)
            {
                position = wp; rotation = wr;
                var ps = p != null ? p.lossyScale : Vector3.one;
                m_LocalScale = new Vector3(Div(ws.x, ps.x), Div(ws.y, ps.y), Div(ws.z, ps.z));
            }
            hasChanged = true;
            if (p != null && p.gameObject.RootScene != oldScene) Loop.OnSceneChanged(go, oldScene);
            else if (wasActive != go.activeInHierarchy) Loop.RefreshActive(go);
        }
        public Transform Find(string n)
        {
            var t = this;
            foreach (var part in n.Split('/'))
            {
                if (part.Length == 0) continue;
                Transform found = null;
                foreach (var c in t.m_Children) if (c.name == part) { found = c; break; }
                if (found == null) return null;
                t = found;
            }
            return t;
        }

        public void SetSiblingIndex(int index)
        {
            if (m_Parent != null) Move(m_Parent.m_Children, this, index);
            else if (gameObject.RootScene != null) Move(gameObject.RootScene.roots, gameObject, index);
        }
        static void Move<T>(List<T> list, T item, int index) { list.Remove(item); list.Insert(Math.Max(0, Math.Min(index, list.Count)), item); }
        public void SetAsLastSibling() => SetSiblingIndex(int.MaxValue);

        // AddComponent<RectTransform>() turns the Transform into a RectTransform in place, as Unity does.
        internal RectTransform ReplaceWithRect()
        {
            var r = new RectTransform { m_LocalPosition = m_LocalPosition, m_LocalRotation = m_LocalRotation, m_LocalScale = m_LocalScale, m_Parent = m_Parent };
            r.m_GameObject = m_GameObject;
            r.m_Children.AddRange(m_Children);
            foreach (var c in m_Children) c.m_Parent = r;
            if (m_Parent != null) m_Parent.m_Children[m_Parent.m_Children.IndexOf(this)] = r;
            m_GameObject.m_Components[0] = r;
            r.m_Awoken = m_Awoken; r.m_EnableCalled = m_EnableCalled; r.m_Started = m_Started;
            m_Destroyed = true;
            return r;
        }
    }

    public sealed class RectTransform : Transform
    {
        public Vector2 anchorMin { get; set; } = new Vector2(0.5f, 0.5f);
        public Vector2 anchorMax { get; set; } = new Vector2(0.5f, 0.5f);
        public Vector2 sizeDelta { get; set; } = new Vector2(100, 100);
        public Vector2 pivot { get; set; } = new Vector2(0.5f, 0.5f);
        /// <summary>
        /// The value here is just localPosition's x and y, with anchors and the parent rect left
        /// out. In Unity, anchoredPosition is measured from the anchor reference point inside the
        /// parent rect, so the two differ whenever that point is off the parent's pivot.
        /// </summary>
        public Vector2 anchoredPosition { get => localPosition; set => localPosition = new Vector3(value.x, value.y, localPosition.z); }
        public Vector2 offsetMin
        {
            get => anchoredPosition - Vector2.Scale(sizeDelta, pivot);
            set { var d = value - offsetMin; sizeDelta -= d; anchoredPosition += Vector2.Scale(d, Vector2.one - pivot); }
        }
        public Vector2 offsetMax
        {
            get => anchoredPosition + Vector2.Scale(sizeDelta, Vector2.one - pivot);
            set { var d = value - offsetMax; sizeDelta += d; anchoredPosition += Vector2.Scale(d, pivot); }
        }
        Vector2 ParentSize => m_Parent is RectTransform pr ? pr.rect.size : new Vector2(Screen.width, Screen.height);
        public Rect rect
        {
            get
            {
                var size = sizeDelta + Vector2.Scale(ParentSize, anchorMax - anchorMin);
                return new Rect(-pivot.x * size.x, -pivot.y * size.y, size.x, size.y);
            }
        }
    }
}
