// The content server stand-in (stubs/ContentServer) served in-process on a free port for a test, and the game's remote
// config pointed at it.
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading.Tasks;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using Zenject;

public sealed class ContentServer : IDisposable
{
    readonly HttpListener listener = new HttpListener();
    readonly string root;
    public readonly string Url;
    public readonly List<string> Requested = new List<string>();

    // The stand-in's files (stubs/ContentServer of this worktree).
    public static string Root
    {
        get
        {
            var dir = new DirectoryInfo(AppContext.BaseDirectory);
            while (!Directory.Exists(Path.Combine(dir.FullName, "stubs", "ContentServer"))) dir = dir.Parent;
            return Path.Combine(dir.FullName, "stubs", "ContentServer");
        }
    }

    public ContentServer()
    {
        root = Root;
        // Port 0 lets the system pick a free port. The probe is stopped so HttpListener can bind
        // that port.
        var probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        int port = ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();
        // HttpListener prefixes must end in '/'.
        Url = "http://localhost:" + port + "/";
        listener.Prefixes.Add(Url);
        listener.Start();
        // Serve runs on the thread pool. It returns once the listener is closed, because
        // GetContextAsync then throws.
        Task.Run(Serve);
    }

    async Task Serve()
    {
        while (listener.IsListening)
        {
            HttpListenerContext context;
            try { context = await listener.GetContextAsync(); } catch (Exception) { return; }
            // Serve adds to Requested from a pool thread while the test may read it, so the list
            // is locked.
            lock (Requested) Requested.Add(context.Request.Url.AbsolutePath);
            // The request path, without its leading '/', is resolved under root.
            var path = Path.Combine(root, context.Request.Url.AbsolutePath.TrimStart('/'));
            if (File.Exists(path))
            {
                var bytes = File.ReadAllBytes(path);   // the served files name the server as localhost:8080: here it is this one
                // Only .json files are rewritten. Every other file is served byte for byte.
                if (path.EndsWith(".json")) bytes = System.Text.Encoding.UTF8.GetBytes(File.ReadAllText(path).Replace("http://localhost:8080/", Url));
                context.Response.OutputStream.Write(bytes, 0, bytes.Length);
            }
            else context.Response.StatusCode = 404;
            context.Response.Close();
        }
    }

    // Points the game at this server: the environment's Remote-Assets-Config as the game's Resources hold it, with its rootURL here.
    public void PointGameAtIt()
    {
        var path = ProjectContext.Instance.Container.Resolve<AppEnvironmentData>().patchConfigPath;
        var text = Resources.Load<TextAsset>(path).text.Replace("http://localhost:8080/", Url);
        // Resources' private s_Cache, reached by reflection, takes the rewritten TextAsset under
        // the key (path, TextAsset).
        var cache = (IDictionary<(string, Type), UnityEngine.Object>)typeof(Resources).GetField("s_Cache", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
        cache[(path, typeof(TextAsset))] = new TextAsset(text);
    }

    /// <summary>
    /// Closing the listener ends Serve's loop.
    /// </summary>
    public void Dispose() => listener.Close();
}
