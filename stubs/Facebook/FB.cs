// Stand-in for the Facebook SDK (Facebook.Unity): log-in as a local test account, Graph answers from local state in the data folder.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json.Linq;
using UnityEngine;

namespace Facebook.Unity
{
    public delegate void InitDelegate();
    public delegate void HideUnityDelegate(bool isUnityShown);
    public delegate void FacebookDelegate<T>(T result) where T : IResult;
    public enum HttpMethod { GET, POST, DELETE }

    public interface IResult
    {
        string Error { get; }
        string RawResult { get; }
    }
    public interface ILoginResult : IResult { }
    public interface IGraphResult : IResult { }

    class Result : ILoginResult, IGraphResult
    {
        public string Error { get; set; }
        public string RawResult { get; set; }
        public AccessToken AccessToken { get; set; }
    }

    public class AccessToken
    {
        public AccessToken(string tokenString, string userId, DateTime expirationTime, IEnumerable<string> permissions)
        {
            TokenString = tokenString; UserId = userId; ExpirationTime = expirationTime; Permissions = permissions;
        }
        public static AccessToken CurrentAccessToken { get; internal set; }
        public string TokenString { get; }
        public string UserId { get; }
        public DateTime ExpirationTime { get; }
        public IEnumerable<string> Permissions { get; }
    }

    /// <summary>
    /// The SDK entry. The test account and its friends are kept in facebook/account.json of the data folder
    /// ({"id", "name", "token", "friends": [{"id", "first_name", "last_name", "name", "picture": {"data": {"url"}}}]});
    /// a friend without a picture gets a blank one.
    /// </summary>
    public static class FB
    {
        public static bool IsInitialized { get; private set; }
        public static bool IsLoggedIn => AccessToken.CurrentAccessToken != null;

        public static void Init(InitDelegate onInitComplete = null, HideUnityDelegate onHideUnity = null, string authResponse = null)
        {
            IsInitialized = true;
            onInitComplete?.Invoke();
        }

        public static void LogInWithReadPermissions(IEnumerable<string> permissions = null, FacebookDelegate<ILoginResult> callback = null)
        {
            if (!IsInitialized) { callback?.Invoke(new Result { Error = "FB.Init has not been called" }); return; }
            var account = LoadAccount();
            // Log-in always succeeds here, with no dialog, and the token holds every requested
            // permission. With the real SDK the user can cancel or decline permissions.
            AccessToken.CurrentAccessToken = new AccessToken((string)account["token"], (string)account["id"],
                DateTime.UtcNow.AddDays(60), permissions?.ToList() ?? new List<string>());
            var raw = new JObject { ["user_id"] = account["id"], ["access_token"] = account["token"] };
            callback?.Invoke(new Result { RawResult = raw.ToString(), AccessToken = AccessToken.CurrentAccessToken });
        }

        public static void LogOut() => AccessToken.CurrentAccessToken = null;

        /// <summary>Graph queries answered locally: "/me" and "/me/friends"; anything else is an error.</summary>
        public static void API(string query, HttpMethod method, FacebookDelegate<IGraphResult> callback = null, IDictionary<string, string> formData = null)
        {
            if (!IsLoggedIn) { callback?.Invoke(new Result { Error = "Not logged in" }); return; }
            var account = LoadAccount();
            // The HTTP method and formData are ignored, and the query string is cut off. Fields,
            // limits and other parameters have no effect here, unlike the real Graph API, which
            // applies them.
            var path = (query ?? "").Split('?')[0].TrimEnd('/');
            JObject answer = null;
            if (path == "/me" || path == "me")
                answer = new JObject { ["id"] = account["id"], ["name"] = account["name"] };
            else if (path == "/me/friends" || path == "me/friends")
            {
                var friends = account["friends"] as JArray ?? new JArray();
                foreach (var friend in friends.OfType<JObject>().Where(f => f["picture"] == null))
                    friend["picture"] = new JObject { ["data"] = new JObject { ["url"] = BlankPicture() } };
                answer = new JObject { ["data"] = friends, ["paging"] = new JObject(), ["summary"] = new JObject { ["total_count"] = friends.Count } };
            }
            callback?.Invoke(answer == null ? new Result { Error = "Graph path not available: " + path } : new Result { RawResult = answer.ToString() });
        }

        // A friend's picture when the account file gives none: a blank image file in the data folder.
        static string BlankPicture()
        {
            var path = Path.Combine(Application.persistentDataPath, "facebook", "blank.png");
            if (!File.Exists(path)) File.WriteAllBytes(path, new byte[0]);
            return path;
        }

        static string AccountPath => Path.Combine(Application.persistentDataPath, "facebook", "account.json");

        static JObject LoadAccount()
        {
            if (File.Exists(AccountPath)) return JObject.Parse(File.ReadAllText(AccountPath));
            var account = new JObject
            {
                ["id"] = "test" + Guid.NewGuid().ToString("N").Substring(0, 12),
                ["name"] = "Test User",
                ["token"] = Guid.NewGuid().ToString("N"),
                ["friends"] = new JArray()
            };
            Directory.CreateDirectory(Path.GetDirectoryName(AccountPath));
            File.WriteAllText(AccountPath, account.ToString());
            return account;
        }
    }
}
