// Instantiate for the engine stand-in: clones a hierarchy with its serialized fields; references into the clone are re-pointed.
#pragma warning disable SYSLIB0050
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    internal static class Cloner
    {
        static readonly Assembly Engine = typeof(Object).Assembly;
        static readonly object Skip = new object();

        internal static Object Instantiate(Object original, Transform parent, bool worldSpace, Vector3? pos, Quaternion? rot)
        {
            if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            var srcGo = original as GameObject ?? (original as Component)?.gameObject;
            if (srcGo == null)
            {
                var copy = (Object)New(original.GetType());
                CopyFields(original, copy, map, 0);
                copy.name = original.name + "(Clone)";
                return copy;
            }
            var pairs = new List<(Component, Component)>();
            var root = CloneGo(srcGo, map, pairs);
            foreach (var (s, d) in pairs) CopyFields(s, d, map, 0);
            root.name = srcGo.name + "(Clone)";
            var tr = root.transform;
            Vector3 wp = srcGo.transform.position; Quaternion wr = srcGo.transform.rotation;
            if (parent != null) { tr.m_Parent = parent; parent.m_Children.Add(tr); }
            else Scenes.AddRoot(root, Scenes.CreationTarget);
            if (pos.HasValue) { tr.position = pos.Value; tr.rotation = rot.Value; }
            else if (parent != null && worldSpace) { tr.position = wp; tr.rotation = wr; }
            Loop.AwakenBatch(root);
            return original is Component oc ? (Object)map[oc] : root;
        }

        static GameObject CloneGo(GameObject src, Dictionary<object, object> map, List<(Component, Component)> pairs)
        {
            var st = src.transform;
            var g = new GameObject(src.name, false, st is RectTransform) { layer = src.layer, tag = src.tag, isStatic = src.isStatic };
            g.m_ActiveSelf = src.m_ActiveSelf;
            map[src] = g;
            var t = g.transform;
            map[st] = t;
            t.m_LocalPosition = st.m_LocalPosition; t.m_LocalRotation = st.m_LocalRotation; t.m_LocalScale = st.m_LocalScale;
            if (st is RectTransform) pairs.Add((st, t));
            foreach (var c in src.m_Components.Skip(1))
            {
                var n = (Component)New(c.GetType());
                g.Attach(n);
                if (c is Behaviour b) ((Behaviour)n).m_Enabled = b.m_Enabled;
                Loop.OnComponentAdded(n);
                map[c] = n;
                pairs.Add((c, n));
            }
            foreach (var ch in st.m_Children)
            {
                var cg = CloneGo(ch.gameObject, map, pairs);
                cg.transform.m_Parent = t;
                t.m_Children.Add(cg.transform);
            }
            return g;
        }

        static object New(Type t)
        {
            try { return Activator.CreateInstance(t, true); }
            catch (MissingMethodException) { return RuntimeHelpers.GetUninitializedObject(t); }
        }

        static bool IsBase(Type t) => t == typeof(Object) || t == typeof(Component) || t == typeof(Behaviour) || t == typeof(MonoBehaviour) || t == typeof(Transform) || t == typeof(ScriptableObject) || t == typeof(object);

        internal static bool IsSerialized(FieldInfo f) =>
            !f.IsStatic && !f.IsInitOnly && !f.IsNotSerialized && (f.IsPublic || f.IsDefined(typeof(SerializeField), true));

        internal static void CopyFields(object src, object dst, Dictionary<object, object> map, int depth)
        {
            for (var t = src.GetType(); t != null && !IsBase(t); t = t.BaseType)
            {
                bool engine = t.Assembly == Engine;
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (!engine && !IsSerialized(f)) continue;
                    var v = CopyValue(f.GetValue(src), f.FieldType, map, engine, depth);
                    if (v != Skip) f.SetValue(dst, v);
                }
            }
        }

        static object CopyValue(object v, Type declared, Dictionary<object, object> map, bool engine, int depth)
        {
            if (v == null) return null;
            if (v is Object o) return map.TryGetValue(o, out var m) ? m : o;
            var t = v.GetType();
            // Any struct is copied whole, whether it is marked serializable or not, and Object
            // references inside it are not re-pointed to the clone; Unity's serializer copies only
            // serializable structs, field by field.
            if (t.IsPrimitive || t.IsEnum || v is string || t.IsValueType) return v;
            if (v is Delegate d)
            {
                // A delegate with one target that is being cloned is rebound to the copy of that
                // target; other delegates in user types are skipped and keep whatever value the
                // new object was created with. Unity's Instantiate does not copy delegate fields
                // at all.
                if (d.GetInvocationList().Length == 1 && d.Target is Object dt && map.TryGetValue(dt, out var nt)) return Delegate.CreateDelegate(d.GetType(), nt, d.Method);
                return engine ? v : Skip;
            }
            if (depth > 10) return engine ? v : Skip;
            if (v is Array a)
            {
                var et = t.GetElementType();
                if (!engine && !Serializable(et)) return Skip;
                var na = Array.CreateInstance(et, a.Length);
                for (int i = 0; i < a.Length; i++) { var x = CopyValue(a.GetValue(i), et, map, engine, depth + 1); na.SetValue(x == Skip ? null : x, i); }
                return na;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                var et = t.GetGenericArguments()[0];
                if (!engine && !Serializable(et)) return Skip;
                var nl = (IList)Activator.CreateInstance(t);
                foreach (var x in (IList)v) { var y = CopyValue(x, et, map, engine, depth + 1); nl.Add(y == Skip ? null : y); }
                return nl;
            }
            if (engine && v is IDictionary dict)
            {
                var nd = (IDictionary)Activator.CreateInstance(t);
                foreach (DictionaryEntry e in dict) nd[e.Key] = e.Value;
                return nd;
            }
            if (t.Assembly == Engine || Ser(t))
            {
                var n = New(t);
                CopyFields(v, n, map, depth + 1);
                return n;
            }
            return engine ? v : Skip;
        }

        static bool Ser(Type t) => t.IsSerializable && t.Assembly != typeof(object).Assembly && !t.Assembly.GetName().Name.StartsWith("System");
        static bool Serializable(Type t) => t.IsPrimitive || t.IsEnum || t == typeof(string) || t.IsValueType || typeof(Object).IsAssignableFrom(t)
            || Ser(t) || t.Assembly == Engine || (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) || t.IsArray;
    }
}
