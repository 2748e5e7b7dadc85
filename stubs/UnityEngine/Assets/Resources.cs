// Stand-in for Resources (registered prefabs, JSON ScriptableObjects, TextAssets, blank art placeholders) and JsonUtility (Newtonsoft.Json).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace UnityEngine
{
    public static class Resources
    {
        static readonly Dictionary<(string, Type), Object> s_Cache = new Dictionary<(string, Type), Object>();
        static readonly string[] TextExt = { ".txt", ".json", ".bytes", ".csv", ".xml", ".html", ".htm", ".yaml", ".fnt" };
        internal static void Reset() => s_Cache.Clear();

        static bool IsArt(Type t) => t == typeof(Sprite) || typeof(Texture).IsAssignableFrom(t) || t == typeof(AudioClip) || t == typeof(Font)
            || t == typeof(Material) || t == typeof(Shader) || t == typeof(Mesh) || t == typeof(RuntimeAnimatorController) || t == typeof(AnimationClip) || t == typeof(Audio.AudioMixer);

        // Unity loads every Resources folder under Assets: those under Application.dataPath first, then the game's.
        static IEnumerable<string> Roots()
        {
            if (Directory.Exists(Application.dataPath))
                foreach (var d in Directory.GetDirectories(Application.dataPath, "Resources", SearchOption.AllDirectories).OrderBy(d => d, StringComparer.Ordinal)) yield return d;
            yield return EngineHost.ResourcesDir;
        }
        static string FileOf(string path, params string[] exts) => Roots().Select(r => FileOf(r, path, exts)).FirstOrDefault(f => f != null);

        // Resources paths are matched without regard to case, as on the device.
        static string FileOf(string root, string path, string[] exts)
        {
            var parts = path.Replace('\\', '/').Split('/');
            var dir = root;
            for (int i = 0; i < parts.Length - 1; i++)
            {
                if (!Directory.Exists(dir)) return null;
                var next = Path.Combine(dir, parts[i]);
                dir = Directory.Exists(next) ? next : Directory.GetDirectories(dir).FirstOrDefault(d => string.Equals(Path.GetFileName(d), parts[i], StringComparison.OrdinalIgnoreCase));
                if (dir == null) return null;
            }
            if (!Directory.Exists(dir)) return null;
            var last = parts[parts.Length - 1];
            foreach (var e in exts) if (File.Exists(Path.Combine(dir, last + e))) return Path.Combine(dir, last + e);
            foreach (var e in exts)
            {
                var f = Directory.GetFiles(dir).FirstOrDefault(x => string.Equals(Path.GetFileName(x), last + e, StringComparison.OrdinalIgnoreCase));
                if (f != null) return f;
            }
            return null;
        }

        /// <summary>
        /// Any art type (sprite, texture, audio clip, font, material, shader, mesh, animator
        /// controller, animation clip or mixer) comes back as a blank placeholder named after the
        /// path even when no file exists, where Unity returns null for a missing asset.
        /// </summary>
        public static T Load<T>(string path) where T : Object => Load(path, typeof(T)) as T;
        public static Object Load(string path, Type type)
        {
            if (path == null) return null;
            path = path.Trim('/');
            if (s_Cache.TryGetValue((path, type), out var hit) && hit != null) return hit;
            foreach (var kv in s_Cache) if (kv.Key.Item1 == path && kv.Value is ScriptableObject && type.IsInstanceOfType(kv.Value) && kv.Value != null) return kv.Value;
            var o = LoadUncached(path, type);
            if (o != null) s_Cache[(path, type)] = o;
            return o;
        }

        static Object LoadUncached(string path, Type type)
        {
            if (type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type) || type == typeof(Object))
            {
                var prefab = EngineHost.LoadPrefab(path);
                if (prefab != null) return type == typeof(GameObject) || type == typeof(Object) ? prefab : prefab.GetComponent(type);
                if (type != typeof(Object)) return null;
            }
            var name = Path.GetFileName(path);
            // The placeholder textures are fixed at 100x100 and the sprites come from
            // Sprite.Placeholder, so no picture, sound or size is read from disk.
            if (IsArt(type)) return Placeholder(type, name);
            if (typeof(ScriptableObject).IsAssignableFrom(type) || type == typeof(Object))
            {
                var f = FileOf(path, ".json", ".asset");
                if (f != null)
                {
                    var json = File.ReadAllText(f);
                    var t = type;
                    var tn = json.Contains("\"$type\"") ? Newtonsoft.Json.Linq.JObject.Parse(json)["$type"]?.ToString() : null;
                    var st = tn == null ? null : FindType(tn);
                    if (st != null && t.IsAssignableFrom(st)) t = st;   // the asset is of its own type, whatever type is asked
                    else if (t.IsAbstract || t == typeof(ScriptableObject) || t == typeof(Object)) t = st;
                    else if (st != null) t = null;   // an asset of another type than the one asked for
                    if (t != null && typeof(ScriptableObject).IsAssignableFrom(t))
                    {
                        var so = ScriptableObject.CreateInstance(t);
                        so.name = name;
                        JsonUtility.FromJsonOverwrite(json, so);
                        return so;
                    }
                }
                if (type != typeof(Object)) return null;
            }
            if (type == typeof(TextAsset) || type == typeof(Object))
            {
                var f = FileOf(path, TextExt);
                if (f != null) return new TextAsset(File.ReadAllBytes(f), name);
            }
            return null;
        }

        internal static Object Placeholder(Type type, string name)
        {
            if (type == typeof(Sprite)) return Sprite.Placeholder(name);
            if (type == typeof(Texture) || type == typeof(Texture2D)) return new Texture2D(100, 100) { name = name };
            if (type == typeof(Material)) return new Material { name = name };
            var o = (Object)Activator.CreateInstance(type, true);
            o.name = name;
            return o;
        }

        internal static Type FindType(string name)
        {
            foreach (var a in AppDomain.CurrentDomain.GetAssemblies())
            {
                var t = a.GetType(name, false);
                if (t != null) return t;
            }
            foreach (var a in AppDomain.CurrentDomain.GetAssemblies())
            {
                Type[] ts; try { ts = a.GetTypes(); } catch (ReflectionTypeLoadException e) { ts = e.Types.Where(x => x != null).ToArray(); }
                var t = ts.FirstOrDefault(x => x.Name == name);
                if (t != null) return t;
            }
            return null;
        }

        public static T[] LoadAll<T>(string path) where T : Object => LoadAll(path, typeof(T)).Cast<T>().ToArray();
        public static Object[] LoadAll(string path, Type type)
        {
            path = (path ?? "").Trim('/');
            var result = new List<Object>();
            var prefix = path.Length == 0 ? "" : path + "/";
            foreach (var p in EngineHost.PrefabPaths.Where(p => p.StartsWith(prefix, StringComparison.OrdinalIgnoreCase) || string.Equals(p, path, StringComparison.OrdinalIgnoreCase)).OrderBy(p => p).ToList())
            {
                var o = Load(p, type == typeof(Object) ? typeof(GameObject) : type);
                if (o != null && type.IsInstanceOfType(o)) result.Add(o);
            }
            var dirs = Roots().Select(root => (root, dir: Path.Combine(root, path))).Where(r => Directory.Exists(r.dir)).ToList();
            foreach (var (root, dir) in dirs)
            {
                foreach (var f in Directory.GetFiles(dir, "*", SearchOption.AllDirectories).OrderBy(f => f, StringComparer.Ordinal))
                {
                    var rel = Path.GetRelativePath(root, f).Replace('\\', '/');
                    var ext = Path.GetExtension(rel).ToLowerInvariant();
                    if (ext == ".meta") continue;
                    rel = rel.Substring(0, rel.Length - ext.Length);
                    Object o = null;
                    if (typeof(ScriptableObject).IsAssignableFrom(type) && (ext == ".json" || ext == ".asset")) o = Load(rel, type);
                    else if ((type == typeof(TextAsset) || type == typeof(Object)) && TextExt.Contains(ext)) o = Load(rel, typeof(TextAsset));
                    else if (IsArt(type) && !TextExt.Contains(ext)) o = Load(rel, type);
                    if (o != null && !result.Contains(o)) result.Add(o);
                }
            }
            // When no folder matches, an art LoadAll still returns one placeholder for the path
            // itself, where Unity returns an empty array.
            if (dirs.Count == 0 && IsArt(type) && result.Count == 0) result.Add(Load(path, type));
            return result.ToArray();
        }
    }

    // JSON as Unity's JsonUtility: public and [SerializeField] fields; UnityEngine.Object fields given as Resources paths.
    public static class JsonUtility
    {
        sealed class Resolver : DefaultContractResolver
        {
            protected override List<MemberInfo> GetSerializableMembers(Type t)
            {
                // The base list also holds public properties, which are then read and written,
                // while Unity's JsonUtility handles fields only (public or [SerializeField]).
                var members = base.GetSerializableMembers(t);
                for (var b = t; b != null && b != typeof(object); b = b.BaseType)
                    foreach (var f in b.GetFields(BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        if (f.IsDefined(typeof(SerializeField), true) && !members.Contains(f)) members.Add(f);
                return members;
            }
            protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization ms)
            {
                var p = base.CreateProperty(member, ms);
                p.Readable = p.Writable = true;
                if (typeof(Object).IsAssignableFrom(p.PropertyType)) p.Converter = new ObjectRef();
                var item = p.PropertyType.IsArray ? p.PropertyType.GetElementType() : p.PropertyType.IsGenericType ? p.PropertyType.GetGenericArguments()[0] : null;
                if (item != null && typeof(Object).IsAssignableFrom(item)) p.ItemConverter = new ObjectRef();
                return p;
            }
            protected override JsonDictionaryContract CreateDictionaryContract(Type t)
            {
                var c = base.CreateDictionaryContract(t);   // a dictionary of assets (e.g. sprites by kind) gives them as paths too
                if (c.DictionaryValueType != null && typeof(Object).IsAssignableFrom(c.DictionaryValueType)) c.ItemConverter = new ObjectRef();
                return c;
            }
            protected override JsonContract CreateContract(Type t)
            {
                var c = base.CreateContract(t);
                if (c is JsonObjectContract oc && !t.IsValueType && t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) == null)
                    oc.DefaultCreator = () => System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(t);
                return c;
            }
        }
        sealed class ObjectRef : JsonConverter
        {
            public override bool CanConvert(Type t) => typeof(Object).IsAssignableFrom(t);
            public override object ReadJson(JsonReader r, Type t, object existing, JsonSerializer s) =>
                r.TokenType == JsonToken.String ? Resources.Load((string)r.Value, t) : (r.TokenType == JsonToken.Null ? null : Skip(r));
            static object Skip(JsonReader r) { r.Skip(); return null; }
            /// <summary>
            /// The written value is the object's name, not its full Resources path, so a reference
            /// from a subfolder may not load back.
            /// </summary>
            public override void WriteJson(JsonWriter w, object v, JsonSerializer s) { if (v is Object o && o != null) w.WriteValue(o.name); else w.WriteNull(); }
        }
        static readonly JsonSerializerSettings s_Settings = new JsonSerializerSettings
        {
            ContractResolver = new Resolver(), ObjectCreationHandling = ObjectCreationHandling.Replace,
            ReferenceLoopHandling = ReferenceLoopHandling.Ignore, MissingMemberHandling = MissingMemberHandling.Ignore,
            NullValueHandling = NullValueHandling.Include, FloatParseHandling = FloatParseHandling.Double,
        };
        public static T FromJson<T>(string json) => (T)FromJson(json, typeof(T));
        public static object FromJson(string json, Type type)
        {
            if (string.IsNullOrEmpty(json)) return null;
            if (typeof(Object).IsAssignableFrom(type)) throw new ArgumentException("Cannot deserialize JSON to new instances of type '" + type.Name + "'.");
            return JsonConvert.DeserializeObject(json, type, s_Settings);
        }
        public static void FromJsonOverwrite(string json, object objectToOverwrite)
        {
            if (string.IsNullOrEmpty(json) || objectToOverwrite == null) return;
            JsonConvert.PopulateObject(json, objectToOverwrite, s_Settings);
        }
    }
}
