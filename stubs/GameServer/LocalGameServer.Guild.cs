// Stands in for the game's server: its guild. It keeps one guild (id 1; chosen, as no data set gives guilds), which each new
// user joins (the user's "guildId" and "guild"), so the users of one server are members of one guild and meet in its chat.
using System.Collections.Generic;

namespace GameServer
{
	public sealed partial class LocalGameServer
	{
		void NewGuildMember(int uid)
		{
			_users[uid]["guildId"] = 1;
			_users[uid]["guild"] = new Dictionary<string, object>() { { "guildId", 1 } };
		}
	}
}
