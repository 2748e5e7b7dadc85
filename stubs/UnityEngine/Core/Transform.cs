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
        public Vector3 eulerAngles { get => rotation.eulerAngles; set => rotation = Quaternion.Euler(value); }
        public Vector3 localEulerAngles { get => m_LocalRotation.eulerAngles; set => localRotation = Quaternion.Euler(value); }
        public Vector3 lossyScale => m_Parent == null ? m_LocalScale : Vector3.Scale(m_Parent.lossyScale, m_LocalScale);
        public Vector3 right { get => rotation * Vector3.right; set => rotation = Quaternion.Euler(0, 0, Mathf.Atan2(value.y, value.x) * Mathf.Rad2Deg); }
        public Vector3 up { get => rotation * Vector3.up; set => rotation = Quaternion.Euler(0, 0, Mathf.Atan2(-value.x, value.y) * Mathf.Rad2Deg); }
        public Vector3 forward => rotation * Vector3.forward;
        public Matrix4x4 localToWorldMatrix => Matrix4x4.TRS(position, rotation, lossyScale);

        public Vector3 TransformPoint(Vector3 p) => position + rotation * Vector3.Scale(lossyScale, p);
        public Vector3 TransformPoint(float x, float y, float z) => TransformPoint(new Vector3(x, y, z));
        public Vector3 InverseTransformPoint(Vector3 p)
        {
            var s = lossyScale; var v = Quaternion.Inverse(rotation) * (p - position);
            return new Vector3(Div(v.x, s.x), Div(v.y, s.y), Div(v.z, s.z));
        }
        public Vector3 InverseTransformPoint(float x, float y, float z) => InverseTransformPoint(new Vector3(x, y, z));
        public Vector3 TransformDirection(Vector3 d) => rotation * d;
        public Vector3 InverseTransformDirection(Vector3 d) => Quaternion.Inverse(rotation) * d;
        public Vector3 TransformVector(Vector3 v) => rotation * Vector3.Scale(lossyScale, v);
        public Vector3 InverseTransformVector(Vector3 v) { var s = lossyScale; var r = Quaternion.Inverse(rotation) * v; return new Vector3(Div(r.x, s.x), Div(r.y, s.y), Div(r.z, s.z)); }
        static float Div(float a, float b) => b == 0 ? 0 : a / b;

        public void Translate(Vector3 t) => Translate(t, Space.Self);
        public void Translate(Vector3 t, Space relativeTo) => position += relativeTo == Space.World ? t : TransformDirection(t);
        public void Translate(float x, float y, float z, Space relativeTo = Space.Self) => Translate(new Vector3(x, y, z), relativeTo);
        public void Translate(Vector3 t, Transform relativeTo) => position += relativeTo ? relativeTo.TransformDirection(t) : t;
        public void Rotate(Vector3 euler, Space relativeTo = Space.Self)
        {
            var q = Quaternion.Euler(euler);
            if (relativeTo == Space.Self) localRotation = m_LocalRotation * q; else rotation = q * rotation;
        }
        public void Rotate(float x, float y, float z, Space relativeTo = Space.Self) => Rotate(new Vector3(x, y, z), relativeTo);
        public void Rotate(Vector3 axis, float angle, Space relativeTo = Space.Self) => Rotate(axis * angle, relativeTo);
        public void RotateAround(Vector3 point, Vector3 axis, float angle)
        {
            var q = Quaternion.AngleAxis(angle, axis);
            position = point + q * (position - point);
            rotation = q * rotation;
        }
        public void SetPositionAndRotation(Vector3 p, Quaternion r) { position = p; rotation = r; }

        // ---- hierarchy ----
        public Transform parent { get => m_Parent; set => SetParent(value, true); }
        public Transform parentInternal { get => m_Parent; set => SetParent(value, true); }
        public Transform root { get { var t = this; while (t.m_Parent != null) t = t.m_Parent; return t; } }
        public int childCount => m_Children.Count;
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
        public Transform FindChild(string n) => Find(n);
        public void DetachChildren() { foreach (var c in m_Children.ToArray()) c.SetParent(null, true); }

        List<Transform> Siblings => m_Parent != null ? m_Parent.m_Children : gameObject.RootScene?.roots.ConvertAll(g => g.transform);
        public int GetSiblingIndex() => m_Parent != null ? m_Parent.m_Children.IndexOf(this) : gameObject.RootScene?.roots.IndexOf(gameObject) ?? 0;
        public void SetSiblingIndex(int index)
        {
            if (m_Parent != null) Move(m_Parent.m_Children, this, index);
            else if (gameObject.RootScene != null) Move(gameObject.RootScene.roots, gameObject, index);
        }
        static void Move<T>(List<T> list, T item, int index) { list.Remove(item); list.Insert(Math.Max(0, Math.Min(index, list.Count)), item); }
        public void SetAsFirstSibling() => SetSiblingIndex(0);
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
        public enum Axis { Horizontal = 0, Vertical = 1 }
        public enum Edge { Left = 0, Right = 1, Top = 2, Bottom = 3 }
        public Vector2 anchorMin { get; set; } = new Vector2(0.5f, 0.5f);
        public Vector2 anchorMax { get; set; } = new Vector2(0.5f, 0.5f);
        public Vector2 sizeDelta { get; set; } = new Vector2(100, 100);
        public Vector2 pivot { get; set; } = new Vector2(0.5f, 0.5f);
        public Vector2 anchoredPosition { get => localPosition; set => localPosition = new Vector3(value.x, value.y, localPosition.z); }
        public Vector3 anchoredPosition3D { get => localPosition; set => localPosition = value; }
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
        public void SetSizeWithCurrentAnchors(Axis axis, float size)
        {
            var s = sizeDelta; var ps = ParentSize;
            if (axis == Axis.Horizontal) s.x = size - ps.x * (anchorMax.x - anchorMin.x); else s.y = size - ps.y * (anchorMax.y - anchorMin.y);
            sizeDelta = s;
        }
        public void SetInsetAndSizeFromParentEdge(Edge edge, float inset, float size)
        {
            bool h = edge == Edge.Left || edge == Edge.Right, end = edge == Edge.Top || edge == Edge.Right;
            float a = end ? 1 : 0, pv = h ? pivot.x : pivot.y, pos = end ? -inset - size * (1 - pv) : inset + size * pv;
            var amin = anchorMin; var amax = anchorMax; var sd = sizeDelta; var ap = anchoredPosition;
            if (h) { amin.x = amax.x = a; sd.x = size; ap.x = pos; } else { amin.y = amax.y = a; sd.y = size; ap.y = pos; }
            anchorMin = amin; anchorMax = amax; sizeDelta = sd; anchoredPosition = ap;
        }
        public void GetLocalCorners(Vector3[] corners)
        {
            var r = rect;
            corners[0] = new Vector3(r.xMin, r.yMin); corners[1] = new Vector3(r.xMin, r.yMax);
            corners[2] = new Vector3(r.xMax, r.yMax); corners[3] = new Vector3(r.xMax, r.yMin);
        }
        public void GetWorldCorners(Vector3[] corners) { GetLocalCorners(corners); for (int i = 0; i < 4; i++) corners[i] = TransformPoint(corners[i]); }
        public void ForceUpdateRectTransforms() { }
    }
}
