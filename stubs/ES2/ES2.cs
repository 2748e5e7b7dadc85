// Stand-in for Easy Save 2 (ES2): values as JSON (Newtonsoft) under "file?tag=name" keys, in files in persistentDataPath or in PlayerPrefs; not encrypted.
using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UnityEngine;

public class ES2Settings
{
    public enum EncryptionType { AES128, Obfuscate, Rijndael }
    public enum SaveLocation { File, PlayerPrefs }
    public enum Format { Binary, JSON }

    /// <summary>
    /// The encrypt, encryptionType and format settings are never read here, so data is always
    /// written as plain JSON. Real Easy Save 2 encrypts when encrypt is set.
    /// </summary>
    public bool encrypt;
    public EncryptionType encryptionType;
    public SaveLocation saveLocation = SaveLocation.File;
    public Format format;
}

public class ES2InvalidDataException : Exception
{
    public ES2InvalidDataException(string message, Exception inner = null) : base(message, inner) { }
}

public static class ES2
{
    static readonly object sync = new object();
    static readonly JsonSerializer serializer = JsonSerializer.Create(new JsonSerializerSettings { TypeNameHandling = TypeNameHandling.Auto });

    public static void Init() { }

    public static void Save<T>(T data, string identifier, ES2Settings settings = null)
    {
        lock (sync)
        {
            var (path, tag) = Parse(identifier);
            var file = tag == null ? new JObject() : Read(path, settings) ?? new JObject();
            file[tag ?? ""] = data == null ? JValue.CreateNull() : JToken.FromObject(data, serializer);
            Write(path, settings, file);
        }
    }

    public static T Load<T>(string identifier, ES2Settings settings = null)
    {
        lock (sync)
        {
            var (path, tag) = Parse(identifier);
            var token = Read(path, settings)?[tag ?? ""];
            if (token == null) throw new InvalidOperationException("ES2: nothing saved at " + identifier);
            try { return token.ToObject<T>(serializer); }
            catch (JsonException e) { throw new ES2InvalidDataException("ES2: data at " + identifier + " is not a " + typeof(T).Name, e); }
        }
    }

    public static List<T> LoadList<T>(string identifier, ES2Settings settings = null) => Load<List<T>>(identifier, settings);
    public static HashSet<T> LoadHashSet<T>(string identifier, ES2Settings settings = null) => Load<HashSet<T>>(identifier, settings);
    public static Dictionary<TKey, TValue> LoadDictionary<TKey, TValue>(string identifier, ES2Settings settings = null) => Load<Dictionary<TKey, TValue>>(identifier, settings);

    public static bool Exists(string identifier, ES2Settings settings = null)
    {
        lock (sync)
        {
            var (path, tag) = Parse(identifier);
            if (tag == null) return Raw(path, settings) != null;
            return Read(path, settings)?[tag] != null;
        }
    }

    public static void Delete(string identifier, ES2Settings settings = null)
    {
        lock (sync)
        {
            var (path, tag) = Parse(identifier);
            if (tag == null) { Remove(path, settings); return; }
            var file = Read(path, settings);
            if (file != null && file.Remove(tag)) Write(path, settings, file);
        }
    }

    // "folder/file.txt?tag=name&..." -> (folder/file.txt, name); the tag is null when none is given.
    static (string path, string tag) Parse(string identifier)
    {
        int q = identifier.IndexOf('?');
        if (q < 0) return (identifier, null);
        string tag = null;
        foreach (var part in identifier.Substring(q + 1).Split('&'))
            if (part.StartsWith("tag=")) tag = Uri.UnescapeDataString(part.Substring(4));
        return (identifier.Substring(0, q), tag);
    }

    static ES2Settings.SaveLocation Location(ES2Settings settings) => settings?.saveLocation ?? ES2Settings.SaveLocation.File;
    static string FilePath(string path) => Path.Combine(Application.persistentDataPath, path);
    static string PrefsKey(string path) => "ES2/" + path;

    static string Raw(string path, ES2Settings settings)
    {
        if (Location(settings) == ES2Settings.SaveLocation.PlayerPrefs) return PlayerPrefs.HasKey(PrefsKey(path)) ? PlayerPrefs.GetString(PrefsKey(path)) : null;
        return File.Exists(FilePath(path)) ? File.ReadAllText(FilePath(path)) : null;
    }

    static JObject Read(string path, ES2Settings settings)
    {
        var raw = Raw(path, settings);
        if (raw == null) return null;
        try { return JObject.Parse(raw); }
        catch (JsonException e) { throw new ES2InvalidDataException("ES2: " + path + " is not valid save data", e); }
    }

    static void Write(string path, ES2Settings settings, JObject file)
    {
        var text = file.ToString(Formatting.None);
        if (Location(settings) == ES2Settings.SaveLocation.PlayerPrefs) { PlayerPrefs.SetString(PrefsKey(path), text); return; }
        var full = FilePath(path);
        Directory.CreateDirectory(Path.GetDirectoryName(full));
        File.WriteAllText(full, text);
    }

    static void Remove(string path, ES2Settings settings)
    {
        if (Location(settings) == ES2Settings.SaveLocation.PlayerPrefs) PlayerPrefs.DeleteKey(PrefsKey(path));
        else if (File.Exists(FilePath(path))) File.Delete(FilePath(path));
    }
}
