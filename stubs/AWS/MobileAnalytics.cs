// Stand-in for the AWS Mobile SDK for Unity analytics (Amazon, Amazon.MobileAnalytics...): events are recorded locally in aws/analytics.jsonl of the data folder.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json;
using UnityEngine;

namespace Amazon
{
    /// <summary>The SDK's scene component; nothing to start here.</summary>
    public class UnityInitializer : MonoBehaviour { }

    public class RegionEndpoint
    {
        RegionEndpoint(string systemName) { SystemName = systemName; }
        public string SystemName { get; }
        public static RegionEndpoint GetBySystemName(string systemName) => new RegionEndpoint(systemName);
        public override string ToString() => SystemName;
    }

    public enum LoggingOptions { None = 0, UnityLogger = 1 }
    public enum ResponseLoggingOption { Never, OnError, Always }
    public enum LogMetricsFormatOption { Standard, JSON }

    public static class AWSConfigs
    {
        public enum HttpClientOption { UnityWWW, UnityWebRequest }
        public static HttpClientOption HttpClient { get; set; }
        public static Util.LoggingConfig LoggingConfig { get; } = new Util.LoggingConfig();
    }
}

namespace Amazon.Util
{
    public class LoggingConfig
    {
        public LoggingOptions LogTo { get; set; }
        public bool LogMetrics { get; set; }
        public ResponseLoggingOption LogResponses { get; set; }
        public int LogResponsesSizeLimit { get; set; }
        public LogMetricsFormatOption LogMetricsFormat { get; set; }
    }
}

namespace Amazon.Runtime
{
    public abstract class AWSCredentials { }
}

namespace Amazon.CognitoIdentity
{
    /// <summary>Identity pool credentials: kept, never exchanged (no network).</summary>
    public class CognitoAWSCredentials : Runtime.AWSCredentials
    {
        public CognitoAWSCredentials(string identityPoolId, RegionEndpoint region) { IdentityPoolId = identityPoolId; Region = region; }
        public string IdentityPoolId { get; }
        public RegionEndpoint Region { get; }
    }
}

namespace Amazon.MobileAnalytics
{
    public interface IEvent { }
}

namespace Amazon.MobileAnalytics.MobileAnalyticsManager
{
    public class MobileAnalyticsManagerConfig
    {
        /// <summary>
        /// Stored but never read here, whereas the SDK uses this to decide whether events may go
        /// out over a mobile data connection.
        /// </summary>
        public bool AllowUseDataNetwork { get; set; }
    }

    public abstract class BaseEvent : IEvent
    {
        static readonly Dictionary<string, string> globalAttributes = new Dictionary<string, string>();
        internal readonly Dictionary<string, string> Attributes = new Dictionary<string, string>();
        internal readonly Dictionary<string, double> Metrics = new Dictionary<string, double>();
        internal abstract string EventType { get; }

        public void AddAttribute(string name, string value) => Attributes[name] = value;
        public void AddMetric(string name, double value) => Metrics[name] = value;
        /// <summary>An attribute added to every event recorded from now on.</summary>
        public void AddGlobalAttribute(string name, string value) { lock (globalAttributes) globalAttributes[name] = value; }

        internal Dictionary<string, string> AllAttributes()
        {
            lock (globalAttributes)
                return globalAttributes.Concat(Attributes.Where(a => !globalAttributes.ContainsKey(a.Key))).ToDictionary(a => a.Key, a => a.Value);
        }
    }

    public class CustomEvent : BaseEvent
    {
        readonly string eventType;
        public CustomEvent(string eventType) { this.eventType = eventType; }
        internal override string EventType => eventType;
    }

    public class MonetizationEvent : BaseEvent
    {
        public int? Quantity { get; set; }
        public double? ItemPrice { get; set; }
        public string ProductId { get; set; }
        public string Currency { get; set; }
        public string TransactionId { get; set; }
        public string Store { get; set; }
        internal override string EventType => "_monetization.purchase";
    }

    public class MobileAnalyticsManager
    {
        static readonly Dictionary<string, MobileAnalyticsManager> instances = new Dictionary<string, MobileAnalyticsManager>();
        readonly string appId;
        string sessionId;

        MobileAnalyticsManager(string appId) { this.appId = appId; }

        /// <summary>
        /// The credential, region and config are ignored here, whereas the SDK uses them to reach
        /// the service. There is one manager per appId, and a null appId shares the empty-string
        /// slot; the first creation starts a session at once.
        /// </summary>
        public static MobileAnalyticsManager GetOrCreateInstance(string appId, Runtime.AWSCredentials credential, RegionEndpoint regionEndpoint, MobileAnalyticsManagerConfig maConfig = null)
        {
            if (!instances.TryGetValue(appId ?? "", out var manager))
            {
                instances[appId ?? ""] = manager = new MobileAnalyticsManager(appId);
                manager.ResumeSession();
            }
            return manager;
        }

        public void RecordEvent(IEvent theEvent)
        {
            var e = (BaseEvent)theEvent;
            var attributes = e.AllAttributes();
            var metrics = new Dictionary<string, double>(e.Metrics);
            if (e is MonetizationEvent m)
            {
                attributes["_product_id"] = m.ProductId; attributes["_currency"] = m.Currency;
                attributes["_transaction_id"] = m.TransactionId; attributes["_store"] = m.Store;
                if (m.Quantity != null) metrics["_quantity"] = m.Quantity.Value;
                if (m.ItemPrice != null) metrics["_item_price"] = m.ItemPrice.Value;
            }
            Write(e.EventType, attributes, metrics);
        }

        public void ResumeSession()
        {
            if (sessionId != null) return;
            sessionId = Guid.NewGuid().ToString("N");
            Write("_session.start", new Dictionary<string, string>(), new Dictionary<string, double>());
        }

        public void PauseSession()
        {
            if (sessionId == null) return;
            Write("_session.stop", new Dictionary<string, string>(), new Dictionary<string, double>());
            sessionId = null;
        }

        /// <summary>
        /// Each record is appended at once, on the calling thread, as one JSON line. Nothing is
        /// sent over the network, whereas the SDK delivers recorded events to the Mobile Analytics
        /// service.
        /// </summary>
        void Write(string eventType, Dictionary<string, string> attributes, Dictionary<string, double> metrics)
        {
            var line = JsonConvert.SerializeObject(new { appId, session = sessionId, eventType, timestamp = DateTime.UtcNow, attributes, metrics });
            var folder = Path.Combine(Application.persistentDataPath, "aws");
            Directory.CreateDirectory(folder);
            File.AppendAllText(Path.Combine(folder, "analytics.jsonl"), line + "\n");
        }
    }
}
