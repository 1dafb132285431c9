// Stands in for the game's server: its guild. Each new user joins the data set's first guild (the "guilds" lines,
// LocalGameServer.GuildJoin.cs; the user's "guildId" and "guild"), so the users of one server are members of one guild and
// meet in its chat.
using System.Collections.Generic;

namespace GameServer
{
	public sealed partial class LocalGameServer
	{
		void NewGuildMember(int uid)
		{
			string[] guilds;
			if (!_data.TryGetValue("guilds", out guilds) || guilds.Length == 0) return;
			_users[uid]["guildId"] = GuildLineId(guilds[0]);
			_users[uid]["guild"] = new Dictionary<string, object>() { { "guildId", GuildLineId(guilds[0]) } };
		}
	}
}
