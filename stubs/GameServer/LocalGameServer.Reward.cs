// Stands in for the game's server: the rewards a user is given and claims (a piece of LocalGameServer). A user's rewards
// waiting are kept as its "rewards" field (lines "rewardId|category|rewardType|rewardValue|title" joined by '\n': category
// normal, timeLimited or mission, the reward box's tabs; rewardType a TOS.RewardType), first the data set's "rewards" lines;
// its past rewards as its "rewardHistory" field (lines "rewardId|rewardType|rewardValue|title|claimedTime"), first the data
// set's "rewardHistory" lines. Each is given once, as the user first asks for it; after that the user keeps what it has.
//   *    /api/user/reward/list     {"respond":1,"user":{...},"data":{"rewards":[..]}} - the rewards waiting of the posted
//                                  "category" (all of them when none is posted), not claimed
//   *    /api/user/reward/claim    the posted "rewardId" claimed: diamonds (1) or coins (2) added to the user's, a card (3)
//                                  of monster <rewardValue> to its cards; the reward goes to its history, claimed now;
//                                  {"respond":1,"user":{...},"cards":[..],"data":{"rewards":[..]}} (the rewards still
//                                  waiting); a reward the user has not (claimed or unknown) respond 7, as the client
//                                  takes an expired one
//   *    /api/user/reward/history  {"respond":1,"user":{...},"data":{"rewards":[..]}} - the past rewards, claimed
using System;
using System.Collections.Generic;

namespace GameServer
{
	public sealed partial class LocalGameServer
	{
		object RewardReply(string path, Dictionary<string, string> param, Dictionary<string, object> user)
		{
			List<string> waiting = Kept(user, "rewards"), history = Kept(user, "rewardHistory");
			string value;
			List<object> rewards = new List<object>();
			if (path == "api/user/reward/list")
			{
				param.TryGetValue("category", out value);
				foreach (string line in waiting)
				{
					string[] fields = line.Split('|');
					if (value == null || fields[1] == value) rewards.Add(Reward(fields[0], fields[2], fields[3], fields[4], 0, 0));
				}
			}
			else if (path == "api/user/reward/claim")
			{
				param.TryGetValue("rewardId", out value);
				string claimed = waiting.Find(line => line.Split('|')[0] == value);
				if (claimed == null) return new Dictionary<string, object>() { { "respond", 7 } };
				string[] fields = claimed.Split('|');
				int type = int.Parse(fields[2]);
				if (type == 1 || type == 2)
				{
					string field = type == 1 ? "diamond" : "coin";
					object had;
					user[field] = (user.TryGetValue(field, out had) ? Convert.ToInt32(had) : 0) + int.Parse(fields[3]);
				}
				else if (type == 3)
				{
					List<string> cards = _cards[(int)user["uid"]];
					int cardId = 1;
					foreach (string line in cards) cardId = Math.Max(cardId, int.Parse(line.Split('|')[0]) + 1);
					cards.Add(cardId + "|" + fields[3] + "|0|1|1|" + DateTimeOffset.UtcNow.ToUnixTimeSeconds());
				}
				waiting.Remove(claimed);
				history.Add(fields[0] + "|" + fields[2] + "|" + fields[3] + "|" + fields[4] + "|" + DateTimeOffset.UtcNow.ToUnixTimeSeconds());
				user["rewards"] = string.Join("\n", waiting);
				user["rewardHistory"] = string.Join("\n", history);
				foreach (string line in waiting)
				{
					string[] each = line.Split('|');
					rewards.Add(Reward(each[0], each[2], each[3], each[4], 0, 0));
				}
				return new Dictionary<string, object>() {
					{ "respond", 1 },
					{ "user", user },
					{ "cards", _cards[(int)user["uid"]] },
					{ "data", new Dictionary<string, object>() { { "rewards", rewards } } },
				};
			}
			else if (path == "api/user/reward/history")
			{
				foreach (string line in history)
				{
					string[] fields = line.Split('|');
					rewards.Add(Reward(fields[0], fields[1], fields[2], fields[3], 1, int.Parse(fields[4])));
				}
			}
			else return null;
			return new Dictionary<string, object>() {
				{ "respond", 1 },
				{ "user", user },
				{ "data", new Dictionary<string, object>() { { "rewards", rewards } } },
			};
		}

		/// <summary>A reward in the client's GameJSON.Reward form.</summary>
		static Dictionary<string, object> Reward(string id, string type, string value, string title, int claimed, int claimedTime)
		{
			return new Dictionary<string, object>() {
				{ "rewardId", id }, { "rewardType", int.Parse(type) }, { "rewardValue", value }, { "title", title },
				{ "claimed", claimed }, { "claimedTime", claimedTime },
			};
		}

		/// <summary>The user's kept lines of a table ('\n' joined in its field of that name), the data set's lines the first time.</summary>
		List<string> Kept(Dictionary<string, object> user, string table)
		{
			object kept;
			string[] lines;
			if (!user.TryGetValue(table, out kept)) user[table] = kept = string.Join("\n", _data.TryGetValue(table, out lines) ? lines : new string[0]);
			return new List<string>(kept.ToString().Split('\n', StringSplitOptions.RemoveEmptyEntries));
		}
	}
}
