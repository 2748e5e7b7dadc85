// Stand-in for WWW, WWWForm, Hash128 and AssetBundle: local files (file:// or a path) are read; http(s) URLs are fetched
// for real (GET, or POST with postData), at once, so the request is done when the next frame looks at it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
    public class WWW : CustomYieldInstruction, IDisposable
    {
        byte[] m_Bytes = new byte[0];
        public string url { get; }
        public string error { get; private set; }
        readonly int m_Frame = Time.frameCount;   // as in Unity, a request is not done in the frame that made it
        public bool isDone => Time.frameCount > m_Frame;
        public float progress => isDone ? 1f : 0f;
        public Dictionary<string, string> responseHeaders { get; } = new Dictionary<string, string>();
        public override bool keepWaiting => !isDone;
        public WWW(string url) : this(url, (byte[])null, null) { }
        public WWW(string url, WWWForm form) : this(url, form?.data, form?.headers) { }
        public WWW(string url, byte[] postData) : this(url, postData, null) { }
        public WWW(string url, byte[] postData, Dictionary<string, string> headers)
        {
            this.url = url;
            if (url.StartsWith("http://") || url.StartsWith("https://")) { Fetch(postData, headers); return; }
            string path = url.StartsWith("file://") ? new Uri(url).LocalPath : url.Contains("://") ? null : url;
            if (path != null && File.Exists(path)) { m_Bytes = File.ReadAllBytes(path); responseHeaders["STATUS"] = "HTTP/1.1 200 OK"; }
            else { error = path == null ? "Cannot connect to destination host" : "404 Not Found"; Debug.LogWarning("WWW " + url + ": " + error); }
        }

        static readonly HttpClient s_Client = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };

        void Fetch(byte[] postData, Dictionary<string, string> headers)
        {
            var request = new HttpRequestMessage(postData != null ? HttpMethod.Post : HttpMethod.Get, url);
            if (postData != null) request.Content = new ByteArrayContent(postData);
            if (headers != null)
                foreach (var h in headers)
                    if (!request.Headers.TryAddWithoutValidation(h.Key, h.Value)) request.Content?.Headers.TryAddWithoutValidation(h.Key, h.Value);
            try
            {
                // Send blocks until the whole response arrives or the ten-second timeout passes,
                // unlike Unity's WWW, which downloads in the background. Only isDone waits for the
                // next frame.
                using var response = s_Client.Send(request);
                m_Bytes = response.Content.ReadAsByteArrayAsync().GetAwaiter().GetResult();
                responseHeaders["STATUS"] = "HTTP/" + response.Version + " " + (int)response.StatusCode + " " + response.ReasonPhrase;
                foreach (var h in response.Headers) responseHeaders[h.Key.ToUpperInvariant()] = string.Join(", ", h.Value);
                foreach (var h in response.Content.Headers) responseHeaders[h.Key.ToUpperInvariant()] = string.Join(", ", h.Value);
                if (!response.IsSuccessStatusCode) error = (int)response.StatusCode + " " + response.ReasonPhrase;
            }
            catch (Exception e) when (e is HttpRequestException || e is TaskCanceledException) { error = "Cannot connect to destination host"; }
            if (error != null) Debug.LogWarning("WWW " + url + ": " + error);
        }
        public string text => Encoding.UTF8.GetString(m_Bytes);
        public byte[] bytes => m_Bytes;
        public Texture2D texture { get { var t = new Texture2D(2, 2) { name = Path.GetFileNameWithoutExtension(url ?? "") }; t.LoadImage(m_Bytes); return t; } }
        /// <summary>
        /// Always null here, unlike Unity, which gives the bundle loaded from the downloaded bytes.
        /// </summary>
        public AssetBundle assetBundle => null;
        public static string EscapeURL(string s) => Uri.EscapeDataString(s ?? "");
        /// <summary>
        /// The version, hash and CRC arguments are ignored and nothing is cached. Each call makes a
        /// new request, as the plain constructor does.
        /// </summary>
        public static WWW LoadFromCacheOrDownload(string url, int version) => new WWW(url);
        public static WWW LoadFromCacheOrDownload(string url, int version, uint crc) => new WWW(url);
        public static WWW LoadFromCacheOrDownload(string url, Hash128 hash, uint crc = 0) => new WWW(url);
        public void Dispose() { }
    }

    public class WWWForm
    {
        readonly List<(string key, string value)> m_Fields = new List<(string, string)>();
        public Dictionary<string, string> headers { get; } = new Dictionary<string, string> { { "Content-Type", "application/x-www-form-urlencoded" } };
        public byte[] data
        {
            get
            {
                var sb = new StringBuilder();
                foreach (var (k, v) in m_Fields) sb.Append(sb.Length > 0 ? "&" : "").Append(WWW.EscapeURL(k)).Append('=').Append(WWW.EscapeURL(v));
                return Encoding.UTF8.GetBytes(sb.ToString());
            }
        }
    }

    public struct Hash128
    {
        readonly string m_Hex;
        public override string ToString() => m_Hex ?? "00000000000000000000000000000000";
    }

    public class AssetBundle : Object
    {
    }
}
