// Stand-in for the CotC SDK (CotcSdk) Cloud and Gamer: a local "server" whose gamers, profiles and key-values live in the data folder.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json.Linq;
using UnityEngine;

namespace CotcSdk
{
    public enum LoginNetwork { Anonymous, Email, Facebook, GooglePlayGames, GameCenter }

    public static class LoginNetworkExtensions
    {
        public static string Describe(this LoginNetwork network) => network.ToString().ToLowerInvariant();
        internal static LoginNetwork ParseNetwork(string name) =>
            Enum.GetValues(typeof(LoginNetwork)).Cast<LoginNetwork>().FirstOrDefault(n => n.Describe() == (name ?? "").ToLowerInvariant());
    }

    /// <summary>Environment choice of the SDK settings (kept, but every environment is the local server).</summary>
    public class CotcSettings
    {
        public static CotcSettings Instance { get; } = new CotcSettings();
        public int SelectedEnvironment { get; set; }
    }

    public class SocialNetworkFriend
    {
        public SocialNetworkFriend(string id, string firstName, string lastName, string name)
        {
            Id = id; FirstName = firstName; LastName = lastName; Name = name;
        }
        public string Id { get; }
        public string FirstName { get; }
        public string LastName { get; }
        public string Name { get; }
    }

    /// <summary>The component that gives the Cloud object.</summary>
    public class CotcGameObject : MonoBehaviour
    {
        static Cloud cloud;
        public Promise<Cloud> GetCloud() => Promise<Cloud>.Resolved(cloud ??= new Cloud());
    }

    public class EventLoopArgs
    {
        internal EventLoopArgs(Bundle message) { Message = message; }
        public Bundle Message { get; }
    }

    /// <summary>
    /// Event loop of a gamer's domain: while it runs, the events sent to its gamer (kept in the gamer's "events" list
    /// until then) are handed to ReceivedEvent, those waiting at Start and each one as it is sent.
    /// </summary>
    public class DomainEventLoop
    {
        static readonly List<DomainEventLoop> running = new List<DomainEventLoop>();
        readonly Gamer gamer;

        /// <summary>
        /// domain is ignored: every running loop of the gamer is a candidate for all its events,
        /// and Deliver hands them only to the last one started, whereas the SDK's loop gets just
        /// the events of its own domain.
        /// </summary>
        public DomainEventLoop(Gamer gamer, string domain = "private") { this.gamer = gamer; }

        public event Action<DomainEventLoop, EventLoopArgs> ReceivedEvent;
        public bool Running => running.Contains(this);

        public DomainEventLoop Start()
        {
            if (!Running) running.Add(this);
            Deliver(gamer.GamerId);
            return this;
        }

        public void Stop() => running.Remove(this);

        internal static void Deliver(string gamerId)
        {
            var loop = running.LastOrDefault(l => l.gamer.GamerId == gamerId);
            if (loop == null) return;
            var data = LocalServer.Load();
            if (!(data[gamerId]?["events"] is JArray events) || events.Count == 0) return;
            ((JObject)data[gamerId]).Remove("events");
            LocalServer.Save(data);
            foreach (var e in events)
                loop.ReceivedEvent?.Invoke(loop, new EventLoopArgs(new Bundle(e)));
        }
    }

    public class Cloud
    {
        public Promise<Gamer> LoginAnonymously(Bundle additionalOptions = null)
        {
            var data = LocalServer.Load();
            var gamer = LocalServer.NewGamer(data, LoginNetwork.Anonymous, null);
            LocalServer.Save(data);
            return Promise<Gamer>.Resolved(gamer);
        }

        public Promise<Gamer> ResumeSession(string gamerId, string gamerSecret, Bundle additionalOptions = null)
        {
            var data = LocalServer.Load();
            if (data[gamerId ?? ""] is JObject g && (string)g["secret"] == gamerSecret)
                return Promise<Gamer>.Resolved(new Gamer(gamerId, gamerSecret, LoginNetworkExtensions.ParseNetwork((string)g["network"])));
            return Promise<Gamer>.Rejected(new CotcException(ErrorCode.ServerError, "BadGamerID"));
        }

        /// <summary>
        /// networkSecret is ignored, so a gamer is matched by network and networkId alone, where
        /// the CotC server checks the secret, such as the password for Email.
        /// </summary>
        public Promise<Gamer> Login(LoginNetwork network, string networkId, string networkSecret, bool preventRegistration = false, Bundle additionalOptions = null)
        {
            var data = LocalServer.Load();
            var found = LocalServer.FindByNetwork(data, network, networkId);
            if (found != null)
            {
                var g = (JObject)data[found];
                return ThenBatch(new Gamer(found, (string)g["secret"], network), additionalOptions);
            }
            if (preventRegistration)
                return Promise<Gamer>.Rejected(new CotcException(ErrorCode.ServerError, "PreventRegistration"));
            var gamer = LocalServer.NewGamer(data, network, networkId);
            LocalServer.Save(data);
            return ThenBatch(gamer, additionalOptions);
        }

        // The login option "thenBatch" ({domain, name, params}) runs that batch for the gamer once logged in.
        static Promise<Gamer> ThenBatch(Gamer gamer, Bundle options)
        {
            var batch = options?["thenBatch"];
            if (batch == null || batch.IsEmpty) return Promise<Gamer>.Resolved(gamer);
            var result = Promise<Gamer>.Resolved(gamer);
            gamer.Batches.Run(batch["name"], batch["params"], batch["domain"]).Catch(e => result = Promise<Gamer>.Rejected(e));
            return result;
        }

        public Promise<Done> Logout(Gamer gamer) => Promise<Done>.Resolved(new Done(true));

        /// <summary>Answers with the time of this machine, as the server's "utc".</summary>
        public Promise<Bundle> Ping()
        {
            var b = Bundle.CreateObject();
            b["utc"] = DateTime.UtcNow.ToString("o");
            return Promise<Bundle>.Resolved(b);
        }
    }

    public class Gamer
    {
        internal Gamer(string gamerId, string gamerSecret, LoginNetwork network)
        {
            GamerId = gamerId; GamerSecret = gamerSecret; Network = network;
            Profile = new GamerProfileMethods(this);
            Account = new GamerAccountMethods(this);
            Batches = new GamerBatches(this);
            GamerVfs = new GamerVfs(this);
            Community = new GamerCommunity(this);
            Scores = new GamerScores(this);
        }

        public string GamerId { get; }
        public string GamerSecret { get; }
        public LoginNetwork Network { get; internal set; }
        public GamerProfileMethods Profile { get; }
        public GamerAccountMethods Account { get; }
        public GamerBatches Batches { get; }
        public GamerVfs GamerVfs { get; }
        public GamerCommunity Community { get; }
        public GamerScores Scores { get; }
    }

    public class GamerProfileMethods
    {
        readonly Gamer gamer;
        internal GamerProfileMethods(Gamer gamer) { this.gamer = gamer; }

        public Promise<Bundle> Get()
        {
            var g = LocalServer.Load()[gamer.GamerId] as JObject;
            return g == null ? Promise<Bundle>.Rejected(new CotcException(ErrorCode.NotLoggedIn, "Unknown gamer"))
                : Promise<Bundle>.Resolved(new Bundle(g["profile"].DeepClone()));
        }

        public Promise<Bundle> Outline()
        {
            var g = LocalServer.Load()[gamer.GamerId] as JObject;
            if (g == null) return Promise<Bundle>.Rejected(new CotcException(ErrorCode.NotLoggedIn, "Unknown gamer"));
            var outline = new JObject { ["gamer_id"] = gamer.GamerId, ["network"] = g["network"], ["networkid"] = g["networkId"], ["profile"] = g["profile"].DeepClone() };
            return Promise<Bundle>.Resolved(new Bundle(outline));
        }
    }

    public class GamerAccountMethods
    {
        readonly Gamer gamer;
        internal GamerAccountMethods(Gamer gamer) { this.gamer = gamer; }

        /// <summary>Links this gamer to a network account; refused with "UserExists" when another gamer has it.</summary>
        public Promise<Done> Convert(string network, string networkId, string networkSecret, Bundle options = null)
        {
            // networkSecret and options are ignored here too; the CotC server checks the
            // credential before linking.
            var data = LocalServer.Load();
            var net = LoginNetworkExtensions.ParseNetwork(network);
            var other = LocalServer.FindByNetwork(data, net, networkId);
            if (other != null && other != gamer.GamerId)
                return Promise<Done>.Rejected(new CotcException(ErrorCode.ServerError, "UserExists"));
            if (!(data[gamer.GamerId] is JObject g))
                return Promise<Done>.Rejected(new CotcException(ErrorCode.NotLoggedIn, "Unknown gamer"));
            g["network"] = net.Describe(); g["networkId"] = networkId;
            LocalServer.Save(data);
            gamer.Network = net;
            return Promise<Done>.Resolved(new Done(true));
        }

        public Promise<Done> Unlink(LoginNetwork network)
        {
            var data = LocalServer.Load();
            if (data[gamer.GamerId] is JObject g && (string)g["network"] == network.Describe())
            {
                g["network"] = LoginNetwork.Anonymous.Describe(); g["networkId"] = null;
                LocalServer.Save(data);
                gamer.Network = LoginNetwork.Anonymous;
            }
            return Promise<Done>.Resolved(new Done(true));
        }
    }

    /// <summary>Server-side scripts. The local server runs the handlers in <see cref="Handlers"/> (ServerScripts); others are unknown.</summary>
    public class GamerBatches
    {
        public static readonly Dictionary<string, Func<Gamer, Bundle, Bundle>> Handlers = ServerScripts.Create();
        readonly Gamer gamer;
        internal GamerBatches(Gamer gamer) { this.gamer = gamer; }

        public Promise<Bundle> Run(string batchName, Bundle batchParams = null, string domain = "private")
        {
            // domain is ignored and only the Handlers table is consulted, whereas the SDK runs the
            // batch of that name on the server in the given domain; an exception from a handler
            // becomes a rejection carrying its message.
            if (!Handlers.TryGetValue(batchName, out var handler))
                return Promise<Bundle>.Rejected(new CotcException(ErrorCode.ServerError, "NoSuchBatch " + batchName));
            try { return Promise<Bundle>.Resolved(handler(gamer, batchParams ?? Bundle.CreateObject())); }
            catch (Exception e) { return Promise<Bundle>.Rejected(new CotcException(ErrorCode.ServerError, e.Message)); }
        }
    }

    /// <summary>The gamer's key-value store, kept in the data folder.</summary>
    public class GamerVfs
    {
        readonly Gamer gamer;
        internal GamerVfs(Gamer gamer) { this.gamer = gamer; }

        /// <summary>The value under key; rejected with "KeyNotFound" when the gamer has none.</summary>
        public Promise<Bundle> GetValue(string key)
        {
            var value = LocalServer.Load()[gamer.GamerId]?["vfs"]?[key];
            return value == null ? Promise<Bundle>.Rejected(new CotcException(ErrorCode.ServerError, "KeyNotFound"))
                : Promise<Bundle>.Resolved(new Bundle(value.DeepClone()));
        }

        public Promise<Done> SetValue(string key, Bundle value)
        {
            var data = LocalServer.Load();
            if (!(data[gamer.GamerId] is JObject g))
                return Promise<Done>.Rejected(new CotcException(ErrorCode.NotLoggedIn, "Unknown gamer"));
            if (!(g["vfs"] is JObject vfs)) g["vfs"] = vfs = new JObject();
            vfs[key] = value?.Token?.DeepClone() ?? JValue.CreateNull();
            LocalServer.Save(data);
            return Promise<Done>.Resolved(new Done(true));
        }
    }

    /// <summary>The gamers of the local server: {gamerId: {secret, network, networkId, profile, vfs}} in cotc/gamers.json.</summary>
    static class LocalServer
    {
        static string FilePath => Path.Combine(Application.persistentDataPath, "cotc", "gamers.json");

        public static JObject Load() => File.Exists(FilePath) ? JObject.Parse(File.ReadAllText(FilePath)) : new JObject();

        public static void Save(JObject data)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(FilePath));
            File.WriteAllText(FilePath, data.ToString());
        }

        public static string FindByNetwork(JObject data, LoginNetwork network, string networkId) =>
            data.Properties().FirstOrDefault(p => (string)p.Value["network"] == network.Describe() && (string)p.Value["networkId"] == networkId)?.Name;

        public static Gamer NewGamer(JObject data, LoginNetwork network, string networkId)
        {
            var id = Guid.NewGuid().ToString("N").Substring(0, 24);
            var secret = Guid.NewGuid().ToString("N");
            data[id] = new JObject
            {
                ["secret"] = secret, ["network"] = network.Describe(), ["networkId"] = networkId,
                ["profile"] = new JObject { ["displayName"] = "Guest", ["email"] = "", ["lang"] = "en", ["avatar"] = "" },
                ["vfs"] = new JObject()
            };
            return new Gamer(id, secret, network);
        }
    }
}
