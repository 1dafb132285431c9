// Stands in for the game's server: the guild as the server keeps it, its name, texts, leader and red rewards (a piece of
// LocalGameServer). A guild is the data set's "guilds" line "guildId|name|level|leaderUid|announcement|fixAnnouncement|
// description" (the first user of a fresh server, uid 1, leads the first guild) with its "guildRedRewards" lines
// "guildId|rewardId|rewardType|totalCount|rewardValue|hours|sent" (packets the leader may send while the reward's hours
// last from the guild's first use, each worth rewardValue coins, type 2; "sent": "uid:count,..." already sent to members),
// taken once, as the guild is first used, then kept in the users file ("Guilds") with its changes.
// Each user's "guild" in every reply carries the guild as it is now (name, level, texts, leader, committee, members'
// count, the red rewards: "canClaimCount" the packets sent to the user, "redRewardCount" the ones it claimed).
//   *    /api/guild/changeName        the posted "name", the leader's only, for the client's guildNameChangeCost (its
//                                     default 10: no table gives it) of the leader's diamonds: {"respond":1,"user":{..}};
//                                     respond 0 for an empty name, a user not the leader or short of diamonds
//   *    /api/guild/announcement      the posted "announcement" as the announcement ("type" 0) or the fixed one (1), by the
//                                     leader or a committee member
//   *    /api/guild/description/set   the posted "description", the leader's only
//   *    /api/guild/sendRedReward     "count" packets of the reward "rewardId" sent to the member "targetUid" by the leader,
//                                     while the reward's send time lasts and it has that many left
//   *    /api/guild/claimRedReward    every packet sent to the user and not yet claimed, while the reward period lasts: the
//                                     packets' coins added to the user's; respond 0 when none is left
// A leader who leaves (LocalGameServer.GuildJoin.cs) hands the guild to its first committee member, else to the first other
// member of the server's users, else to the data set's first "guildMembers" line.
using System;
using System.Collections.Generic;
using System.Text.Json;

namespace GameServer
{
	public sealed partial class LocalGameServer
	{
		const int GuildNameChangeCost = 10;

		readonly Dictionary<int, GuildState> _guilds = new Dictionary<int, GuildState>();

		class GuildState
		{
			public string Name { get; set; }
			public int Level { get; set; }
			public int LeaderUid { get; set; }
			public string Announcement { get; set; }
			public string FixAnnouncement { get; set; }
			public string Description { get; set; }
			public List<int> Committee { get; set; } = new List<int>();
			public List<RedReward> RedRewards { get; set; } = new List<RedReward>();
			public int RedRewardStart { get; set; }
			public int RedRewardEnd { get; set; }
			public Dictionary<int, int> Sent { get; set; } = new Dictionary<int, int>();
			public Dictionary<int, int> Claimed { get; set; } = new Dictionary<int, int>();
		}

		class RedReward
		{
			public int Id { get; set; }
			public int RewardType { get; set; }
			public int TotalCount { get; set; }
			public int Remain { get; set; }
			public string RewardValue { get; set; }
		}

		static int GuildLineId(string line)
		{
			return int.Parse(line.Split('|')[0]);
		}

		/// <summary>The guild of that id as kept, taken from the data set as it is first used; null for a guild not served.</summary>
		GuildState Guild(int guildId)
		{
			GuildState guild;
			if (_guilds.TryGetValue(guildId, out guild)) return guild;
			string[] lines;
			if (!_data.TryGetValue("guilds", out lines)) return null;
			foreach (string line in lines)
			{
				string[] f = line.Split('|');
				if (int.Parse(f[0]) != guildId) continue;
				int now = (int)DateTimeOffset.UtcNow.ToUnixTimeSeconds();
				guild = new GuildState() {
					Name = f.Length > 1 ? f[1] : string.Empty, Level = f.Length > 2 ? int.Parse(f[2]) : 1,
					LeaderUid = f.Length > 3 ? int.Parse(f[3]) : 0, Announcement = f.Length > 4 ? f[4] : string.Empty,
					FixAnnouncement = f.Length > 5 ? f[5] : string.Empty, Description = f.Length > 6 ? f[6] : string.Empty,
					RedRewardStart = now, RedRewardEnd = now,
				};
				string[] rewards;
				if (_data.TryGetValue("guildRedRewards", out rewards))
				{
					foreach (string entry in rewards)
					{
						string[] r = entry.Split('|');
						if (int.Parse(r[0]) != guildId) continue;
						RedReward reward = new RedReward() { Id = int.Parse(r[1]), RewardType = int.Parse(r[2]), TotalCount = int.Parse(r[3]), RewardValue = r[4] };
						reward.Remain = reward.TotalCount;
						guild.RedRewardEnd = Math.Max(guild.RedRewardEnd, now + int.Parse(r[5]) * 3600);
						foreach (string sent in r[6].Split(',', StringSplitOptions.RemoveEmptyEntries))
						{
							int uid = int.Parse(sent.Split(':')[0]), count = int.Parse(sent.Split(':')[1]);
							guild.Sent[uid] = (guild.Sent.ContainsKey(uid) ? guild.Sent[uid] : 0) + count;
							reward.Remain -= count;
						}
						guild.RedRewards.Add(reward);
					}
				}
				_guilds[guildId] = guild;
				return guild;
			}
			return null;
		}

		/// <summary>Each user's "guild" as its guild is now (a guild the data set does not serve, the world guild, is left as it is).</summary>
		void UserGuilds()
		{
			foreach (KeyValuePair<int, Dictionary<string, object>> each in _users)
			{
				object guildId;
				GuildState guild;
				if (!each.Value.TryGetValue("guildId", out guildId) || (guild = Guild(Convert.ToInt32(guildId))) == null) continue;
				Dictionary<string, object> json = new Dictionary<string, object>();
				object kept;
				if (each.Value.TryGetValue("guild", out kept) && kept is Dictionary<string, object>) json = (Dictionary<string, object>)kept;
				else if (kept is JsonElement && ((JsonElement)kept).ValueKind == JsonValueKind.Object)
					foreach (JsonProperty p in ((JsonElement)kept).EnumerateObject()) json[p.Name] = p.Value.Clone();   // the fields other pieces keep (the war's)
				int uid = each.Key, sent, claimed;
				guild.Sent.TryGetValue(uid, out sent);
				guild.Claimed.TryGetValue(uid, out claimed);
				json["guildId"] = Convert.ToInt32(guildId);
				json["name"] = guild.Name;
				json["level"] = guild.Level;
				json["announcement"] = guild.Announcement;
				json["fixAnnouncement"] = guild.FixAnnouncement;
				json["description"] = guild.Description;
				json["leaderUid"] = guild.LeaderUid;
				json["committeeUids"] = guild.Committee;
				json["totalMembers"] = GuildMemberUids(Convert.ToInt32(guildId)).Count;
				List<object> rewards = new List<object>();
				foreach (RedReward r in guild.RedRewards)
					rewards.Add(new Dictionary<string, object>() { { "id", r.Id }, { "rewardType", r.RewardType }, { "totalCount", r.TotalCount },
						{ "remain", r.Remain }, { "rewardValue", r.RewardValue } });
				json["redReward"] = new Dictionary<string, object>() { { "startTime", guild.RedRewardStart }, { "endTime", guild.RedRewardEnd },
					{ "sendRedRewardEndTime", guild.RedRewardEnd }, { "canClaimCount", sent }, { "rewardList", rewards } };
				json["redRewardCount"] = claimed;
				each.Value["guild"] = json;
			}
		}

		/// <summary>The guild's members: the server's users in it, then the data set's "guildMembers" lines.</summary>
		List<int> GuildMemberUids(int guildId)
		{
			List<int> uids = new List<int>();
			foreach (KeyValuePair<int, Dictionary<string, object>> each in _users)
				if (each.Value.ContainsKey("guildId") && Convert.ToInt32(each.Value["guildId"]) == guildId) uids.Add(each.Key);
			string[] others;
			if (_data.TryGetValue("guildMembers", out others))
				foreach (string line in others) uids.Add(int.Parse(line.Split('|')[0]));
			return uids;
		}

		/// <summary>The leader leaving hands the guild on (its committee's first, else the next member).</summary>
		void GuildLeaderLeaves(int uid, int guildId)
		{
			GuildState guild = Guild(guildId);
			if (guild == null || guild.LeaderUid != uid) return;
			guild.Committee.Remove(uid);
			List<int> members = GuildMemberUids(guildId);
			members.Remove(uid);
			guild.LeaderUid = guild.Committee.Count > 0 ? guild.Committee[0] : members.Count > 0 ? members[0] : 0;
			guild.Committee.Remove(guild.LeaderUid);
		}

		object GuildInfoReply(string path, Dictionary<string, string> param, int uid, Dictionary<string, object> user)
		{
			if (path != "api/guild/changeName" && path != "api/guild/announcement" && path != "api/guild/description/set"
				&& path != "api/guild/sendRedReward" && path != "api/guild/claimRedReward") return null;
			Dictionary<string, object> refused = new Dictionary<string, object>() { { "respond", 0 } };
			GuildState guild = user.ContainsKey("guildId") ? Guild(Convert.ToInt32(user["guildId"])) : null;
			if (guild == null) return refused;
			string text;
			int now = (int)DateTimeOffset.UtcNow.ToUnixTimeSeconds();
			if (path == "api/guild/changeName")
			{
				if (guild.LeaderUid != uid || !param.TryGetValue("name", out text) || text.Length == 0 || _Int(user, "diamond") < GuildNameChangeCost) return refused;
				user["diamond"] = _Int(user, "diamond") - GuildNameChangeCost;
				guild.Name = text;
			}
			else if (path == "api/guild/announcement")
			{
				string type;
				if ((guild.LeaderUid != uid && !guild.Committee.Contains(uid)) || !param.TryGetValue("announcement", out text)) return refused;
				if (param.TryGetValue("type", out type) && type == "1") guild.FixAnnouncement = text;
				else guild.Announcement = text;
			}
			else if (path == "api/guild/description/set")
			{
				if (guild.LeaderUid != uid || !param.TryGetValue("description", out text)) return refused;
				guild.Description = text;
			}
			else if (path == "api/guild/sendRedReward")
			{
				string target, id, count;
				if (guild.LeaderUid != uid || now >= guild.RedRewardEnd || !param.TryGetValue("targetUid", out target)
					|| !param.TryGetValue("rewardId", out id) || !param.TryGetValue("count", out count)) return refused;
				RedReward reward = guild.RedRewards.Find(r => r.Id == int.Parse(id));
				int n = int.Parse(count), targetUid = int.Parse(target);
				if (reward == null || n <= 0 || n > reward.Remain || !GuildMemberUids(Convert.ToInt32(user["guildId"])).Contains(targetUid)) return refused;
				reward.Remain -= n;
				guild.Sent[targetUid] = (guild.Sent.ContainsKey(targetUid) ? guild.Sent[targetUid] : 0) + n;
			}
			else
			{
				int sent, claimed;
				guild.Sent.TryGetValue(uid, out sent);
				guild.Claimed.TryGetValue(uid, out claimed);
				if (sent <= claimed || now < guild.RedRewardStart || now >= guild.RedRewardEnd || guild.RedRewards.Count == 0) return refused;
				int value;
				if (guild.RedRewards[0].RewardType == 2 && int.TryParse(guild.RedRewards[0].RewardValue, out value))
					user["coin"] = _Int(user, "coin") + value * (sent - claimed);
				guild.Claimed[uid] = sent;
			}
			return new Dictionary<string, object>() {
				{ "respond", 1 },
				{ "user", user },
			};
		}
	}
}
