// Stand-in for SharpJson: JsonDecoder turns JSON text into dictionaries, lists, strings, numbers, booleans and nulls.
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace SharpJson
{
    public class JsonDecoder
    {
        public object Decode(string text) => Convert(JToken.Parse(text));

        public static object DecodeText(string text) => new JsonDecoder().Decode(text);

        static object Convert(JToken token)
        {
            switch (token)
            {
                case JObject o: return o.Properties().ToDictionary(p => p.Name, p => Convert(p.Value));
                case JArray a: return a.Select(Convert).ToList();
                case JValue v: return v.Value;
                default: return null;
            }
        }
    }
}
