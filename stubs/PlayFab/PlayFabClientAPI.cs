// Stand-in for the PlayFab client SDK (PlayFab, PlayFab.ClientModels): answered from local state kept in the data folder (playfab/).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using PlayFab.ClientModels;
using UnityEngine;

namespace PlayFab
{
    public enum PlayFabErrorCode { Success = 0, Unknown = 1, NotAuthenticated = 1074, AccountNotFound = 1001, InvalidParams = 1000 }

    public class PlayFabError
    {
        public int HttpCode;
        public PlayFabErrorCode Error;
        public string ErrorMessage;
        public string GenerateErrorReport() => Error + ": " + ErrorMessage;
    }

    /// <summary>
    /// Client calls answered locally: players (login by custom or device id, user data) in playfab/players.json,
    /// title data and news in playfab/title.json ({"data": {key: value}, "news": [{"NewsId","Title","Body","Timestamp"}]}),
    /// written events appended to playfab/events.jsonl.
    /// </summary>
    public static class PlayFabClientAPI
    {
        static string loggedInPlayFabId;

        public static bool IsClientLoggedIn() => loggedInPlayFabId != null;
        public static void ForgetAllCredentials() => loggedInPlayFabId = null;

        public static void LoginWithCustomID(LoginWithCustomIDRequest request, Action<LoginResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null)
            => Login("custom:" + request.CustomId, request.CreateAccount ?? false, resultCallback, errorCallback);

        public static void LoginWithAndroidDeviceID(LoginWithAndroidDeviceIDRequest request, Action<LoginResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null)
            => Login("android:" + request.AndroidDeviceId, request.CreateAccount ?? false, resultCallback, errorCallback);

        static void Login(string key, bool create, Action<LoginResult> resultCallback, Action<PlayFabError> errorCallback)
        {
            var players = Load("players.json");
            var id = players.Properties().FirstOrDefault(p => (p.Value["ids"] as JArray)?.Any(i => (string)i == key) == true)?.Name;
            bool created = false;
            if (id == null)
            {
                if (!create) { Fail(errorCallback, PlayFabErrorCode.AccountNotFound, "User not found"); return; }
                id = Guid.NewGuid().ToString("N").Substring(0, 16).ToUpperInvariant();
                players[id] = new JObject { ["ids"] = new JArray(key), ["data"] = new JObject() };
                Save("players.json", players);
                created = true;
            }
            loggedInPlayFabId = id;
            resultCallback?.Invoke(new LoginResult { PlayFabId = id, SessionTicket = id + "-" + Guid.NewGuid().ToString("N"), NewlyCreated = created, LastLoginTime = DateTime.UtcNow });
        }

        public static void GetUserData(GetUserDataRequest request, Action<GetUserDataResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null)
        {
            if (!IsClientLoggedIn()) { Fail(errorCallback, PlayFabErrorCode.NotAuthenticated, "Must be logged in"); return; }
            var data = Load("players.json")[request.PlayFabId ?? loggedInPlayFabId]?["data"] as JObject ?? new JObject();
            var result = new GetUserDataResult { Data = new Dictionary<string, UserDataRecord>() };
            foreach (var p in data.Properties())
                if (request.Keys == null || request.Keys.Contains(p.Name))
                    result.Data[p.Name] = p.Value.ToObject<UserDataRecord>();
            resultCallback?.Invoke(result);
        }

        public static void UpdateUserData(UpdateUserDataRequest request, Action<UpdateUserDataResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null)
        {
            if (!IsClientLoggedIn()) { Fail(errorCallback, PlayFabErrorCode.NotAuthenticated, "Must be logged in"); return; }
            var players = Load("players.json");
            var data = players[loggedInPlayFabId]?["data"] as JObject;
            if (data == null) { Fail(errorCallback, PlayFabErrorCode.AccountNotFound, "User not found"); return; }
            if (request.Data != null)
                foreach (var kv in request.Data)
                    data[kv.Key] = JObject.FromObject(new UserDataRecord { Value = kv.Value, LastUpdated = DateTime.UtcNow });
            if (request.KeysToRemove != null)
                foreach (var k in request.KeysToRemove) data.Remove(k);
            Save("players.json", players);
            resultCallback?.Invoke(new UpdateUserDataResult());
        }

        public static void GetTitleData(GetTitleDataRequest request, Action<GetTitleDataResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null)
        {
            var data = Load("title.json")["data"] as JObject ?? new JObject();
            var result = new GetTitleDataResult { Data = new Dictionary<string, string>() };
            foreach (var p in data.Properties())
                if (request.Keys == null || request.Keys.Contains(p.Name))
                    result.Data[p.Name] = p.Value.Type == JTokenType.String ? (string)p.Value : p.Value.ToString(Formatting.None);
            resultCallback?.Invoke(result);
        }

        public static void GetTitleNews(GetTitleNewsRequest request, Action<GetTitleNewsResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null)
        {
            if (!IsClientLoggedIn()) { Fail(errorCallback, PlayFabErrorCode.NotAuthenticated, "Must be logged in"); return; }
            var news = (Load("title.json")["news"] as JArray ?? new JArray()).ToObject<List<TitleNewsItem>>();
            resultCallback?.Invoke(new GetTitleNewsResult { News = news.Take(request.Count ?? 10).ToList() });
        }

        public static void WritePlayerEvent(WriteClientPlayerEventRequest request, Action<WriteEventResponse> resultCallback, Action<PlayFabError> errorCallback, object customData = null)
        {
            if (!IsClientLoggedIn()) { Fail(errorCallback, PlayFabErrorCode.NotAuthenticated, "Must be logged in"); return; }
            var id = Guid.NewGuid().ToString("N");
            var line = JsonConvert.SerializeObject(new { EventId = id, PlayFabId = loggedInPlayFabId, request.EventName, request.Body, Timestamp = request.Timestamp ?? DateTime.UtcNow });
            Directory.CreateDirectory(Folder);
            File.AppendAllText(Path.Combine(Folder, "events.jsonl"), line + "\n");
            resultCallback?.Invoke(new WriteEventResponse { EventId = id });
        }

        static void Fail(Action<PlayFabError> errorCallback, PlayFabErrorCode code, string message) =>
            errorCallback?.Invoke(new PlayFabError { Error = code, ErrorMessage = message, HttpCode = 400 });

        static string Folder => Path.Combine(Application.persistentDataPath, "playfab");
        static JObject Load(string file)
        {
            var path = Path.Combine(Folder, file);
            return File.Exists(path) ? JObject.Parse(File.ReadAllText(path)) : new JObject();
        }
        static void Save(string file, JObject data)
        {
            Directory.CreateDirectory(Folder);
            File.WriteAllText(Path.Combine(Folder, file), data.ToString());
        }
    }
}

namespace PlayFab.ClientModels
{
    public class LoginWithCustomIDRequest { public string CustomId; public bool? CreateAccount; public string TitleId; }
    public class LoginWithAndroidDeviceIDRequest { public string AndroidDeviceId; public string AndroidDevice; public string OS; public bool? CreateAccount; public string TitleId; }
    public class LoginResult { public string PlayFabId; public string SessionTicket; public bool NewlyCreated; public DateTime? LastLoginTime; }

    public class GetUserDataRequest { public List<string> Keys; public string PlayFabId; public uint? IfChangedFromDataVersion; }
    public class GetUserDataResult { public Dictionary<string, UserDataRecord> Data; public uint DataVersion; }
    public class UserDataRecord { public string Value; public DateTime LastUpdated; }
    public class UpdateUserDataRequest { public Dictionary<string, string> Data; public List<string> KeysToRemove; }
    public class UpdateUserDataResult { public uint DataVersion; }

    public class GetTitleDataRequest { public List<string> Keys; }
    public class GetTitleDataResult { public Dictionary<string, string> Data; }
    public class GetTitleNewsRequest { public int? Count; }
    public class GetTitleNewsResult { public List<TitleNewsItem> News; }
    public class TitleNewsItem { public string NewsId; public string Title; public string Body; public DateTime Timestamp; }

    public class WriteClientPlayerEventRequest { public string EventName; public Dictionary<string, object> Body; public DateTime? Timestamp; }
    public class WriteEventResponse { public string EventId; }

    public class CatalogItem
    {
        public string ItemId;
        public string ItemClass;
        public string CatalogVersion;
        public string DisplayName;
        public string Description;
        public Dictionary<string, uint> VirtualCurrencyPrices;
    }
}
