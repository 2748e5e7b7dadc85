// Stand-in for the game's CotC server scripts ("batches"), run by the local server of the CotcSdk stand-in: the daily
// login reward (a week of rewards, the next day's claimed once a server day, in UTC-5), its save, the data migration
// between gamers and the cloud-save key made at registration. Their state is kept with the gamer in cotc/gamers.json.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace CotcSdk
{
    static class ServerScripts
    {
        const int ServerUtcOffsetHours = -5;

        // The rewards of the seven days, in the form the game reads (rewardType, amount).
        static readonly (string type, int amount)[][] Week =
        {
            new[] { ("COIN", 25) }, new[] { ("COIN", 50) }, new[] { ("BOOSTER_RAINBOW", 1) }, new[] { ("COIN", 75) },
            new[] { ("BOOSTER_STRIPE_AREA", 1) }, new[] { ("COIN", 100) }, new[] { ("COIN", 200), ("BOOSTER_DOUBLE_FLYING", 1) },
        };

        public static Dictionary<string, Func<Gamer, Bundle, Bundle>> Create() => new Dictionary<string, Func<Gamer, Bundle, Bundle>>
        {
            ["ClaimDailyReward"] = (gamer, p) => ClaimDailyReward(gamer, DateTime.UtcNow.AddHours(ServerUtcOffsetHours).Date),
            ["CustomClaimDailyReward"] = (gamer, p) => ClaimDailyReward(gamer, DateTime.Parse(p["claimDate"], CultureInfo.CurrentCulture).Date),
            ["SaveDailyReward"] = (gamer, p) => WithGamer(gamer, g => g["dailyReward"] = JObject.Parse(p["dailyRewardData"])),
            ["MigrateUserData"] = MigrateUserData,
            ["CreateCloudSaveKey"] = (gamer, p) => WithGamer(gamer, g =>
            {
                var vfs = (JObject)(g["vfs"] ??= new JObject());
                return vfs[(string)p["CloudSaveKey"]] ??= (string)p["CloudSaveValue"];
            }),
        };

        // Runs change on the gamer's record and saves it; answers what change returned.
        static Bundle WithGamer(Gamer gamer, Func<JObject, JToken> change)
        {
            var data = LocalServer.Load();
            if (!(data[gamer.GamerId] is JObject g)) throw new InvalidOperationException("Unknown gamer");
            var result = change(g);
            LocalServer.Save(data);
            return new Bundle(result.DeepClone());
        }

        // The next unclaimed day of the gamer's week is claimed, unless a day was claimed on this date; after the seventh a
        // new week starts. Answers the week with claimTarget, the day just claimed (-1: none).
        static Bundle ClaimDailyReward(Gamer gamer, DateTime today) => WithGamer(gamer, g =>
        {
            var state = g["dailyReward"] as JObject;
            var days = state?["dayRewardList"] as JArray;
            var claimed = days?.Count(d => (bool)d["isClaimed"]) ?? 0;
            var last = claimed > 0 ? DateTime.Parse((string)days[claimed - 1]["claimDate"], CultureInfo.InvariantCulture).Date : DateTime.MinValue;
            int target = -1;
            if (last != today)
            {
                if (state == null || claimed == Week.Length) state = NewWeek(today);
                days = (JArray)state["dayRewardList"];
                target = days.Count(d => (bool)d["isClaimed"]);
                days[target]["isClaimed"] = true;
                days[target]["claimDate"] = today.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture);
                g["dailyReward"] = state;
            }
            var answer = (JObject)(state ?? NewWeek(today)).DeepClone();
            answer["claimTarget"] = target;
            return answer;
        });

        static JObject NewWeek(DateTime today) => new JObject
        {
            ["created"] = today.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture),
            ["dayRewardList"] = new JArray(Week.Select(day => new JObject
            {
                ["claimDate"] = "", ["isClaimed"] = false,
                ["rewards"] = new JArray(day.Select(r => new JObject { ["rewardType"] = r.type, ["amount"] = r.amount })),
            })),
        };

        // The source gamer's server data (key-values, daily reward) is copied to this gamer.
        static Bundle MigrateUserData(Gamer gamer, Bundle p)
        {
            var source = LocalServer.Load()[(string)p["sourceUserId"]] as JObject ?? throw new InvalidOperationException("Unknown source gamer");
            return WithGamer(gamer, g =>
            {
                foreach (var key in new[] { "vfs", "dailyReward" })
                    if (source[key] != null) g[key] = source[key].DeepClone();
                return new JObject { ["sourceUserId"] = (string)p["sourceUserId"], ["migrated"] = true };
            });
        }
    }
}
