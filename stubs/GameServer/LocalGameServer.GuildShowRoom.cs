// Stands in for the game's server: the guild's show rooms (a piece of LocalGameServer), the data set's "guildShowRooms"
// lines "roomId|roomName|roomDesc|showRoomType" (no item is shown yet: each room's "itemData" is empty).
//   *    /api/guild/showroom  {"respond":1,"user":{..},"data":{"showRoom":[{"roomId","roomName","roomDesc","itemData",
//                             "showRoomType"},..]}}; a user of no guild is refused (respond 0)
using System;
using System.Collections.Generic;

namespace GameServer
{
	public sealed partial class LocalGameServer
	{
		object GuildShowRoomReply(string path, Dictionary<string, object> user)
		{
			if (path != "api/guild/showroom") return null;
			if (!user.TryGetValue("guildId", out object guildId) || Convert.ToInt32(guildId) == 0) return new Dictionary<string, object>() { { "respond", 0 } };
			List<object> rooms = new List<object>();
			foreach (string line in _data.TryGetValue("guildShowRooms", out string[] lines) ? lines : new string[0])
			{
				string[] f = line.Split('|');
				rooms.Add(new Dictionary<string, object>() { { "roomId", int.Parse(f[0]) }, { "roomName", f[1] }, { "roomDesc", f[2] },
					{ "itemData", new object[0] }, { "showRoomType", int.Parse(f[3]) } });
			}
			return new Dictionary<string, object>() {
				{ "respond", 1 },
				{ "user", user },
				{ "data", new Dictionary<string, object>() { { "showRoom", rooms } } },
			};
		}
	}
}
