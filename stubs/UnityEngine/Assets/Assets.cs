// Stand-in for Unity asset types: ScriptableObject, TextAsset and blank placeholders (Sprite, Texture2D, AudioClip, Font, Material, Shader...).
using System;
using System.Text;

namespace UnityEngine
{
    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject => (T)CreateInstance(typeof(T));
        static Type[] SafeTypes(System.Reflection.Assembly a) { try { return a.GetTypes(); } catch { return new Type[0]; } }
        public static ScriptableObject CreateInstance(Type type)
        {
            var so = (ScriptableObject)Activator.CreateInstance(type, true);
            Messages.Call(so, "Awake");
            Messages.Call(so, "OnEnable");
            return so;
        }
    }

    public class TextAsset : Object
    {
        readonly byte[] m_Bytes;
        public TextAsset() : this("") { }
        public TextAsset(string text) { m_Bytes = Encoding.UTF8.GetBytes(text ?? ""); }
        internal TextAsset(byte[] bytes, string name) { m_Bytes = bytes; this.name = name; }
        public string text
        {
            get
            {
                int skip = m_Bytes.Length >= 3 && m_Bytes[0] == 0xEF && m_Bytes[1] == 0xBB && m_Bytes[2] == 0xBF ? 3 : 0;
                return Encoding.UTF8.GetString(m_Bytes, skip, m_Bytes.Length - skip);
            }
        }
        public override string ToString() => text;
    }

    public enum TextureFormat { Alpha8 = 1, ARGB4444 = 2, RGB24 = 3, RGBA32 = 4, ARGB32 = 5, RGB565 = 7, DXT1 = 10, DXT5 = 12, BGRA32 = 14 }

    public class Texture : Object
    {
        public virtual int width { get; set; } = 2;
        public virtual int height { get; set; } = 2;
    }

    public class Texture2D : Texture
    {
        Color[] m_Pixels;
        public TextureFormat format { get; private set; } = TextureFormat.RGBA32;
        public Texture2D(int width, int height) { this.width = width; this.height = height; m_Pixels = new Color[Math.Max(0, width * height)]; }
        public Texture2D(int width, int height, TextureFormat format, bool mipChain) : this(width, height) { this.format = format; }
        /// <summary>
        /// This stub decodes nothing. It returns true for any non-empty data and leaves the size
        /// and pixels as they were, whereas Unity decodes PNG or JPG data and resizes the texture
        /// to the image.
        /// </summary>
        public bool LoadImage(byte[] data) => data != null && data.Length > 0;
        /// <summary>
        /// Unity returns the texture encoded as PNG bytes, while this stub always returns an empty
        /// array.
        /// </summary>
        public byte[] EncodeToPNG() => new byte[0];
    }

    public sealed class Sprite : Object
    {
        public Texture2D texture { get; private set; }
        public Rect rect { get; private set; }
        public Vector2 pivot { get; private set; }
        public float pixelsPerUnit { get; private set; } = 100;
        public Bounds bounds => new Bounds(new Vector3((rect.width / 2 - pivot.x) / pixelsPerUnit, (rect.height / 2 - pivot.y) / pixelsPerUnit, 0), new Vector3(rect.width / pixelsPerUnit, rect.height / pixelsPerUnit, 0));
        internal static Sprite Placeholder(string name) => Create(new Texture2D(100, 100) { name = name }, new Rect(0, 0, 100, 100), new Vector2(0.5f, 0.5f), 100, name);
        static Sprite Create(Texture2D t, Rect r, Vector2 pivot01, float ppu, string name) =>
            new Sprite { texture = t, rect = r, pivot = new Vector2(pivot01.x * r.width, pivot01.y * r.height), pixelsPerUnit = ppu, name = name };
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) => Create(texture, rect, pivot, 100f, texture != null ? texture.name : "");
    }

    public sealed class AudioClip : Object
    {
        public float length { get; internal set; } = 1f;
    }

    public class Font : Object
    {
        public Font() { }
    }

    public class Shader : Object
    {
    }

    public class Material : Object
    {
        readonly System.Collections.Generic.Dictionary<string, object> m_Props = new System.Collections.Generic.Dictionary<string, object>();
        internal Material() { }
    }

    public class Mesh : Object
    {
    }
}
