// Stand-in for FullSerializer: fsData / fsJsonParser over Newtonsoft (the game only imports the namespace).
using Newtonsoft.Json.Linq;

namespace FullSerializer
{
    public class fsData
    {
        public JToken Token { get; }
        public fsData(JToken token) { Token = token; }
        public override string ToString() => Token.ToString(Newtonsoft.Json.Formatting.None);
    }

    public static class fsJsonParser
    {
        public static fsData Parse(string input) => new fsData(JToken.Parse(input));
    }
}
