// Stands in for the game's server: its answer to a floor won ("floor/complete"), in the FloorClear reply form the
// client parses. The rewards come from the floor's line of the "floors" data ("floorId|stageId|floorIndex|
// monsterId|stamina|waveCount|..."): the stand-in's own rule (the real server's is not known here) gives 10 exp
// per stamina point the floor costs and 50 coins per wave; both are added to the user's. A budo floor's reply also
// carries the bracket ("budoFloorInfo", LocalGameServer.Budo.cs), a guild war floor's its scores ("guildWarfare").
using System.Collections.Generic;

namespace GameServer
{
	public sealed partial class LocalGameServer
	{
		object CompleteReply(string path, Dictionary<string, string> param, Dictionary<string, object> user)
		{
			if (path != "api/floor/complete") return null;
			string floorId;
			string[] floors, fields = null;
			if (param.TryGetValue("floorId", out floorId) && _data.TryGetValue("floors", out floors))
			{
				foreach (string line in floors)
				{
					if (line.Split('|')[0] == floorId) fields = line.Split('|');
				}
			}
			if (fields == null || fields.Length < 6) return new Dictionary<string, object>() { { "respond", 0 } };
			int expGain = 10 * int.Parse(fields[4]);
			int coinGain = 50 * int.Parse(fields[5]);
			object exp, coin;
			user["exp"] = (user.TryGetValue("exp", out exp) ? (int)exp : 0) + expGain;
			user["coin"] = (user.TryGetValue("coin", out coin) ? (int)coin : 0) + coinGain;
			Dictionary<string, object> data = new Dictionary<string, object>() { { "expGain", expGain }, { "coinGain", coinGain } };
			List<object> bracket = BudoComplete(floorId, user);   // a budo floor: the bracket (LocalGameServer.Budo.cs)
			if (bracket != null) data["budoFloorInfo"] = bracket;
			Dictionary<string, object> warfare = WarfareComplete(floorId, user);   // a war floor (LocalGameServer.GuildWarfare.cs)
			if (warfare != null) data["guildWarfare"] = warfare;
			return new Dictionary<string, object>() {
				{ "respond", 1 },
				{ "user", user },
				{ "data", data },
			};
		}
	}
}
