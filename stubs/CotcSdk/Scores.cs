// Stand-in for the CotC SDK (CotcSdk) leaderboards: each gamer's best score per board, kept with the gamer
// ("scores" in cotc/gamers.json of the data folder).
using System.Collections.Generic;
using Newtonsoft.Json.Linq;

namespace CotcSdk
{
    public class GamerScores
    {
        readonly Gamer gamer;
        internal GamerScores(Gamer gamer) { this.gamer = gamer; }

        /// <summary>Posts a score to a board; the gamer's best (highest) one stays.</summary>
        public Promise<Done> Post(long score, string board)
        {
            var data = LocalServer.Load();
            if (!(data[gamer.GamerId] is JObject g))
                return Promise<Done>.Rejected(new CotcException(ErrorCode.NotLoggedIn, "Unknown gamer"));
            if (!(g["scores"] is JObject scores)) g["scores"] = scores = new JObject();
            if (scores[board] == null || (long)scores[board] < score) scores[board] = score;
            LocalServer.Save(data);
            return Promise<Done>.Resolved(new Done(true));
        }

        /// <summary>The best score of every gamer on a board: gamer id -> score.</summary>
        public Promise<Dictionary<string, long>> BestHighScores(string board)
        {
            var best = new Dictionary<string, long>();
            foreach (var p in LocalServer.Load().Properties())
                if (p.Value["scores"]?[board] is JValue score)
                    best[p.Name] = (long)score;
            return Promise<Dictionary<string, long>>.Resolved(best);
        }
    }
}
