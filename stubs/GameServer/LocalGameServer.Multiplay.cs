// Stands in for the game's server: its answers to a multiplayer floor entered ("multiplay/enter", in the FloorEnter
// reply form: the floor's waves from the "waves" lines "floorId|monsterId,monsterId,...|level", a new floor hash)
// and won ("multiplay/complete": the rewards as for a floor won, see LocalGameServer.Complete.cs); lost ("multiplay/fail")
// gets the plain reply, as "floor/fail" does.
using System;
using System.Collections.Generic;

namespace GameServer
{
	public sealed partial class LocalGameServer
	{
		object MultiplayReply(string path, Dictionary<string, string> param, Dictionary<string, object> user)
		{
			if (path == "api/multiplay/complete") return CompleteReply("api/floor/complete", param, user);
			if (path != "api/multiplay/enter") return null;
			string floorId;
			string[] lines;
			List<object> waves = new List<object>();
			if (param.TryGetValue("floorId", out floorId) && _data.TryGetValue("waves", out lines))
			{
				foreach (string line in lines)
				{
					string[] fields = line.Split('|');
					if (fields.Length < 3 || fields[0] != floorId) continue;
					List<object> enemies = new List<object>();
					foreach (string monsterId in fields[1].Split(','))
					{
						enemies.Add(new Dictionary<string, object>() { { "monsterId", int.Parse(monsterId) }, { "level", int.Parse(fields[2]) } });
					}
					waves.Add(new Dictionary<string, object>() { { "enemies", enemies } });
				}
			}
			if (waves.Count == 0) return new Dictionary<string, object>() { { "respond", 0 } };
			return new Dictionary<string, object>() {
				{ "respond", 1 },
				{ "user", user },
				{ "data", new Dictionary<string, object>() { { "waves", waves }, { "floorHash", Guid.NewGuid().ToString("N") } } },
			};
		}
	}
}
