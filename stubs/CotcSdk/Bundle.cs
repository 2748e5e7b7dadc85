// Stand-in for the CotC SDK (CotcSdk) Bundle: a JSON value (object, array or scalar) with indexers and conversions.
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace CotcSdk
{
    public class Bundle
    {
        /// <summary>The missing value: what an indexer returns for an absent key.</summary>
        public static readonly Bundle Empty = new Bundle(null);

        internal readonly JToken Token;
        internal Bundle(JToken token) { Token = token; }

        public static Bundle CreateObject() => new Bundle(new JObject());
        public static Bundle FromJson(string json) => string.IsNullOrEmpty(json) ? Empty : new Bundle(JToken.Parse(json));

        public bool IsEmpty => Token == null || Token.Type == JTokenType.Null;

        public Bundle this[string key]
        {
            get => Token is JObject o && o.TryGetValue(key, out var v) ? new Bundle(v) : Empty;
            set { if (Token is JObject o) o[key] = value?.Token ?? JValue.CreateNull(); }
        }

        public List<Bundle> AsArray() => Token is JArray a ? a.Select(t => new Bundle(t)).ToList() : new List<Bundle>();
        public string AsString(string defaultValue = null) => IsEmpty ? defaultValue : Token.Type == JTokenType.String ? (string)Token : Token.ToString(Formatting.None);
        public int AsInt(int defaultValue = 0) => IsEmpty ? defaultValue : Token.Value<int>();
        public long AsLong(long defaultValue = 0) => IsEmpty ? defaultValue : Token.Value<long>();
        public double AsDouble(double defaultValue = 0) => IsEmpty ? defaultValue : Token.Value<double>();
        public bool AsBool(bool defaultValue = false) => IsEmpty ? defaultValue : Token.Value<bool>();

        public override string ToString() => Token == null ? "null" : Token.ToString(Formatting.None);

        public static implicit operator Bundle(string value) => new Bundle(value == null ? JValue.CreateNull() : new JValue(value));
        public static implicit operator Bundle(bool value) => new Bundle(new JValue(value));
        public static implicit operator Bundle(int value) => new Bundle(new JValue(value));
        public static implicit operator Bundle(long value) => new Bundle(new JValue(value));
        public static implicit operator Bundle(double value) => new Bundle(new JValue(value));
        public static implicit operator string(Bundle b) => b?.AsString();
        public static explicit operator bool(Bundle b) => b is not null && b.AsBool();
        public static explicit operator int(Bundle b) => b?.AsInt() ?? 0;
        public static explicit operator long(Bundle b) => b?.AsLong() ?? 0;
        public static explicit operator double(Bundle b) => b?.AsDouble() ?? 0;
    }
}
