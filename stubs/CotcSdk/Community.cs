// Stand-in for the CotC SDK (CotcSdk) community calls: which gamers of the local server a gamer's network friends are,
// and events sent from gamer to gamer (kept with the recipient until its DomainEventLoop takes them).
using System.Collections.Generic;
using Newtonsoft.Json.Linq;

namespace CotcSdk
{
    public class GamerCommunity
    {
        readonly Gamer gamer;
        internal GamerCommunity(Gamer gamer) { this.gamer = gamer; }

        /// <summary>The gamers linked to these network friends: network id -> gamer id.</summary>
        public Promise<Dictionary<string, string>> ListNetworkFriends(LoginNetwork network, List<SocialNetworkFriend> friends)
        {
            var data = LocalServer.Load();
            var gamers = new Dictionary<string, string>();
            foreach (var friend in friends)
            {
                var gamerId = LocalServer.FindByNetwork(data, network, friend.Id);
                if (gamerId != null && gamerId != gamer.GamerId) gamers[friend.Id] = gamerId;
            }
            return Promise<Dictionary<string, string>>.Resolved(gamers);
        }

        /// <summary>Sends eventData to a gamer, with the sender's id as "from".</summary>
        public Promise<Done> SendEvent(string gamerId, Bundle eventData)
        {
            var data = LocalServer.Load();
            if (!(data[gamerId ?? ""] is JObject recipient))
                return Promise<Done>.Rejected(new CotcException(ErrorCode.BadParameters, "Unknown gamer " + gamerId));
            if (!(recipient["events"] is JArray events)) recipient["events"] = events = new JArray();
            var message = eventData.Token is JObject o ? (JObject)o.DeepClone() : new JObject();
            message["from"] = gamer.GamerId;
            events.Add(message);
            LocalServer.Save(data);
            DomainEventLoop.Deliver(gamerId);
            return Promise<Done>.Resolved(new Done(true));
        }
    }
}
