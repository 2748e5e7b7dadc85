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
        public PlayFabErrorCode Error;
        public string ErrorMessage;
        public string GenerateErrorReport() => Error + ": " + ErrorMessage;
    }

    /// <summary>
    /// Client calls answered locally: players (login by device id) in playfab/players.json,
    /// news in playfab/title.json ({"news": [{"Body"}]}),
    /// written events appended to playfab/events.jsonl.
    /// </summary>
    public static class PlayFabClientAPI
    {
        static string loggedInPlayFabId;

        public static bool IsClientLoggedIn() => loggedInPlayFabId != null;
        public static void ForgetAllCredentials() => loggedInPlayFabId = null;

        /// <summary>
        /// Unlike the PlayFab SDK, which sends the request over the network and calls back later,
        /// this stub reads and writes local files and calls the callback before the call returns.
        /// The customData argument is ignored here, while the SDK hands it back on the result.
        /// </summary>
        public static void LoginWithAndroidDeviceID(LoginWithAndroidDeviceIDRequest request, Action<LoginResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null)
            => Login("android:" + request.AndroidDeviceId, request.CreateAccount ?? false, resultCallback, errorCallback);

        static void Login(string key, bool create, Action<LoginResult> resultCallback, Action<PlayFabError> errorCallback)
        {
            var players = Load("players.json");
            var id = players.Properties().FirstOrDefault(p => (p.Value["ids"] as JArray)?.Any(i => (string)i == key) == true)?.Name;
            if (id == null)
            {
                if (!create) { Fail(errorCallback, PlayFabErrorCode.AccountNotFound, "User not found"); return; }
                id = Guid.NewGuid().ToString("N").Substring(0, 16).ToUpperInvariant();
                players[id] = new JObject { ["ids"] = new JArray(key), ["data"] = new JObject() };
                Save("players.json", players);
            }
            loggedInPlayFabId = id;
            resultCallback?.Invoke(new LoginResult { PlayFabId = id });
        }

        public static void GetTitleNews(GetTitleNewsRequest request, Action<GetTitleNewsResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null)
        {
            if (!IsClientLoggedIn()) { Fail(errorCallback, PlayFabErrorCode.NotAuthenticated, "Must be logged in"); return; }
            var news = (Load("title.json")["news"] as JArray ?? new JArray()).ToObject<List<TitleNewsItem>>();
            resultCallback?.Invoke(new GetTitleNewsResult { News = news.Take(request.Count ?? 10).ToList() });
        }

        /// <summary>
        /// The event is not sent to PlayFab in this stub. It is appended as one JSON line to a
        /// local file, and the returned EventId is a locally made GUID.
        /// </summary>
        public static void WritePlayerEvent(WriteClientPlayerEventRequest request, Action<WriteEventResponse> resultCallback, Action<PlayFabError> errorCallback, object customData = null)
        {
            if (!IsClientLoggedIn()) { Fail(errorCallback, PlayFabErrorCode.NotAuthenticated, "Must be logged in"); return; }
            var id = Guid.NewGuid().ToString("N");
            var line = JsonConvert.SerializeObject(new { EventId = id, PlayFabId = loggedInPlayFabId, request.EventName, request.Body, Timestamp = DateTime.UtcNow });
            Directory.CreateDirectory(Folder);
            File.AppendAllText(Path.Combine(Folder, "events.jsonl"), line + "\n");
            resultCallback?.Invoke(new WriteEventResponse { EventId = id });
        }

        static void Fail(Action<PlayFabError> errorCallback, PlayFabErrorCode code, string message) =>
            errorCallback?.Invoke(new PlayFabError { Error = code, ErrorMessage = message });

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
    public class LoginWithAndroidDeviceIDRequest { public string AndroidDeviceId; public string AndroidDevice; public string OS; public bool? CreateAccount; }
    public class LoginResult { public string PlayFabId; }

    public class GetUserDataResult { public Dictionary<string, UserDataRecord> Data; }
    public class UserDataRecord { public string Value; }

    public class GetTitleNewsRequest { public int? Count; }
    public class GetTitleNewsResult { public List<TitleNewsItem> News; }
    public class TitleNewsItem { public string Body; }

    public class WriteClientPlayerEventRequest { public string EventName; public Dictionary<string, object> Body; }
    public class WriteEventResponse { public string EventId; }

    public class CatalogItem { }
}
