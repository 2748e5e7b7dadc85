// Stand-in for Unity asset types: ScriptableObject, TextAsset and blank placeholders (Sprite, Texture2D, AudioClip, Font, Material, Shader...).
using System;
using System.Text;

namespace UnityEngine
{
    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject => (T)CreateInstance(typeof(T));
        public static ScriptableObject CreateInstance(string className)
        {
            foreach (var a in AppDomain.CurrentDomain.GetAssemblies())
                foreach (var t in SafeTypes(a)) if (t.Name == className && typeof(ScriptableObject).IsAssignableFrom(t)) return CreateInstance(t);
            return null;
        }
        static Type[] SafeTypes(System.Reflection.Assembly a) { try { return a.GetTypes(); } catch { return new Type[0]; } }
        public static ScriptableObject CreateInstance(Type type)
        {
            var so = (ScriptableObject)Activator.CreateInstance(type, true);
            Messages.Call(so, "Awake");
            Messages.Call(so, "OnEnable");
            return so;
        }
        public void SetDirty() { }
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
        public byte[] bytes => m_Bytes;
        public long dataSize => m_Bytes.Length;
        public override string ToString() => text;
    }

    public enum FilterMode { Point = 0, Bilinear = 1, Trilinear = 2 }
    public enum TextureWrapMode { Repeat = 0, Clamp = 1, Mirror = 2, MirrorOnce = 3 }
    public enum TextureFormat { Alpha8 = 1, ARGB4444 = 2, RGB24 = 3, RGBA32 = 4, ARGB32 = 5, RGB565 = 7, DXT1 = 10, DXT5 = 12, BGRA32 = 14 }
    public enum SpriteMeshType { FullRect = 0, Tight = 1 }
    public enum SpritePackingMode { Tight = 0, Rectangle = 1 }

    public class Texture : Object
    {
        public virtual int width { get; set; } = 2;
        public virtual int height { get; set; } = 2;
        public FilterMode filterMode { get; set; } = FilterMode.Bilinear;
        public TextureWrapMode wrapMode { get; set; }
        public int anisoLevel { get; set; }
        public IntPtr GetNativeTexturePtr() => IntPtr.Zero;
    }

    public class Texture2D : Texture
    {
        Color[] m_Pixels;
        public TextureFormat format { get; private set; } = TextureFormat.RGBA32;
        public Texture2D(int width, int height) { this.width = width; this.height = height; m_Pixels = new Color[Math.Max(0, width * height)]; }
        public Texture2D(int width, int height, TextureFormat format, bool mipChain) : this(width, height) { this.format = format; }
        public Texture2D(int width, int height, TextureFormat format, bool mipChain, bool linear) : this(width, height) { this.format = format; }
        public static Texture2D whiteTexture => new Texture2D(4, 4) { name = "white" };
        public static Texture2D blackTexture => new Texture2D(4, 4) { name = "black" };
        public Color GetPixel(int x, int y) => x >= 0 && y >= 0 && x < width && y < height ? m_Pixels[y * width + x] : default;
        public void SetPixel(int x, int y, Color c) { if (x >= 0 && y >= 0 && x < width && y < height) m_Pixels[y * width + x] = c; }
        public Color[] GetPixels() => (Color[])m_Pixels.Clone();
        public void SetPixels(Color[] colors) { Array.Copy(colors, m_Pixels, Math.Min(colors.Length, m_Pixels.Length)); }
        public Color32[] GetPixels32() => Array.ConvertAll(m_Pixels, c => (Color32)c);
        public void SetPixels32(Color32[] colors) => SetPixels(Array.ConvertAll(colors, c => (Color)c));
        public void Apply() { }
        public void Apply(bool updateMipmaps, bool makeNoLongerReadable = false) { }
        public bool Resize(int w, int h) { width = w; height = h; m_Pixels = new Color[w * h]; return true; }
        public bool LoadImage(byte[] data) => data != null && data.Length > 0;
        public byte[] EncodeToPNG() => new byte[0];
        public byte[] EncodeToJPG() => new byte[0];
    }
    public sealed class RenderTexture : Texture { public RenderTexture(int width, int height, int depth) { this.width = width; this.height = height; } }

    public sealed class Sprite : Object
    {
        public Texture2D texture { get; private set; }
        public Rect rect { get; private set; }
        public Rect textureRect => rect;
        public Vector2 pivot { get; private set; }
        public float pixelsPerUnit { get; private set; } = 100;
        public Vector4 border { get; private set; }
        public Bounds bounds => new Bounds(new Vector3((rect.width / 2 - pivot.x) / pixelsPerUnit, (rect.height / 2 - pivot.y) / pixelsPerUnit, 0), new Vector3(rect.width / pixelsPerUnit, rect.height / pixelsPerUnit, 0));
        public Vector2[] vertices => new Vector2[0];
        public ushort[] triangles => new ushort[0];
        internal static Sprite Placeholder(string name) => Create(new Texture2D(100, 100) { name = name }, new Rect(0, 0, 100, 100), new Vector2(0.5f, 0.5f), 100, name);
        static Sprite Create(Texture2D t, Rect r, Vector2 pivot01, float ppu, string name) =>
            new Sprite { texture = t, rect = r, pivot = new Vector2(pivot01.x * r.width, pivot01.y * r.height), pixelsPerUnit = ppu, name = name };
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) => Create(texture, rect, pivot, 100f, texture != null ? texture.name : "");
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit) => Create(texture, rect, pivot, pixelsPerUnit, texture != null ? texture.name : "");
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit, uint extrude) => Create(texture, rect, pivot, pixelsPerUnit);
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit, uint extrude, SpriteMeshType meshType) => Create(texture, rect, pivot, pixelsPerUnit);
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit, uint extrude, SpriteMeshType meshType, Vector4 border) { var s = Create(texture, rect, pivot, pixelsPerUnit); s.border = border; return s; }
    }

    public sealed class AudioClip : Object
    {
        public float length { get; internal set; } = 1f;
        public int samples => (int)(length * frequency);
        public int frequency { get; internal set; } = 44100;
        public int channels { get; internal set; } = 2;
        public bool preloadAudioData => true;
        public AudioDataLoadState loadState => AudioDataLoadState.Loaded;
        public bool LoadAudioData() => true;
        public bool UnloadAudioData() => true;
        public bool GetData(float[] data, int offsetSamples) => true;
        public bool SetData(float[] data, int offsetSamples) => true;
        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream) =>
            new AudioClip { name = name, channels = channels, frequency = frequency, length = (float)lengthSamples / Math.Max(1, frequency) };
    }
    public enum AudioDataLoadState { Unloaded = 0, Loading = 1, Loaded = 2, Failed = 3 }

    public class Font : Object
    {
        public Font() { }
        public Font(string name) { this.name = name; }
        public int fontSize => 14;
        public bool dynamic => true;
        public Material material { get; set; }
        public static Font CreateDynamicFontFromOSFont(string fontname, int size) => new Font(fontname);
    }

    public class Shader : Object
    {
        public static Shader Find(string name) => new Shader { name = name };
        public static int PropertyToID(string name) => name.GetHashCode();
    }

    public class Material : Object
    {
        readonly System.Collections.Generic.Dictionary<string, object> m_Props = new System.Collections.Generic.Dictionary<string, object>();
        public Material(Shader shader) { this.shader = shader; name = shader?.name ?? ""; }
        public Material(Material source) { shader = source.shader; color = source.color; name = source.name; foreach (var kv in source.m_Props) m_Props[kv.Key] = kv.Value; }
        internal Material() { }
        public Shader shader { get; set; }
        public Color color { get; set; } = Color.white;
        public Texture mainTexture { get; set; }
        public Vector2 mainTextureOffset { get; set; }
        public Vector2 mainTextureScale { get; set; } = Vector2.one;
        public int renderQueue { get; set; } = 2000;
        public bool HasProperty(string name) => m_Props.ContainsKey(name);
        public void SetFloat(string name, float v) => m_Props[name] = v;
        public float GetFloat(string name) => m_Props.TryGetValue(name, out var v) && v is float f ? f : 0f;
        public void SetInt(string name, int v) => m_Props[name] = v;
        public int GetInt(string name) => m_Props.TryGetValue(name, out var v) && v is int i ? i : 0;
        public void SetColor(string name, Color v) => m_Props[name] = v;
        public Color GetColor(string name) => m_Props.TryGetValue(name, out var v) && v is Color c ? c : Color.white;
        public void SetVector(string name, Vector4 v) => m_Props[name] = v;
        public Vector4 GetVector(string name) => m_Props.TryGetValue(name, out var v) && v is Vector4 c ? c : default;
        public void SetTexture(string name, Texture t) => m_Props[name] = t;
        public Texture GetTexture(string name) => m_Props.TryGetValue(name, out var v) ? v as Texture : null;
        public void EnableKeyword(string k) => m_Props["#" + k] = true;
        public void DisableKeyword(string k) => m_Props.Remove("#" + k);
        public bool IsKeywordEnabled(string k) => m_Props.ContainsKey("#" + k);
    }
    public sealed class MaterialPropertyBlock
    {
        readonly System.Collections.Generic.Dictionary<string, object> m_Props = new System.Collections.Generic.Dictionary<string, object>();
        public void SetFloat(string name, float v) => m_Props[name] = v;
        public void SetColor(string name, Color v) => m_Props[name] = v;
        public void SetTexture(string name, Texture v) => m_Props[name] = v;
        public void Clear() => m_Props.Clear();
    }

    public class Mesh : Object
    {
        public Vector3[] vertices { get; set; } = new Vector3[0];
        public int[] triangles { get; set; } = new int[0];
        public Vector2[] uv { get; set; } = new Vector2[0];
        public Color[] colors { get; set; } = new Color[0];
        public Bounds bounds { get; set; }
        public void Clear() { vertices = new Vector3[0]; triangles = new int[0]; uv = new Vector2[0]; colors = new Color[0]; }
        public void RecalculateBounds() { }
        public void RecalculateNormals() { }
    }
}
