// The guild's announcement by its leader, by taps as the player does: the guild screen's edit button, the text typed,
// the title bar's right button ("guild/announcement"); the server stand-in keeps it, and the login of its next start
// gives it back in the user's guild.
using System;
using System.Collections.Generic;
using System.IO;
using GameServer;
using Xunit;

public class GuildTextsTests
{
	[Fact]
	public void AnnouncementSavedIsReadBackAtTheNextLogin()
	{
		string folder = Path.Combine(Path.GetTempPath(), "guild-texts-test-" + Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(folder);
		Environment.SetEnvironmentVariable("GAME_PREFS_DIR", folder);
		string usersFile = Path.Combine(folder, "LocalGameServer.users.json");
		using (LocalGameServer server = LocalGameServer.Start(usersFile))
		{
			List<string> printed = new List<string>();
			GuildMembershipTests.WorldMap(server, printed);   // the server's first user: the guild's leader
			GuildMembershipTests.Do("drag 540,900", "card options", printed);
			GuildMembershipTests.Do("tap LABEL_184", "view GUILD_MAIN shown", printed);
			GuildMembershipTests.Do("tap announcementEdit_Btn", "view GUILD_EDIT_ANNOUNCEMENT shown", printed);
			GuildMembershipTests.Do("type Hunt at nine tonight", "\"Hunt at nine tonight\"", printed);
			GuildMembershipTests.Do("tap OK", "view GUILD_MAIN shown", printed);
			Assert.Contains("api/guild/announcement", server.Requests);
		}
		using (LocalGameServer server = LocalGameServer.Start(usersFile))
		{
			BattleStartTests.Login(server);
			Assert.Equal("Hunt at nine tonight", Game.runtimeData.user.guild.announcement);
		}
	}
}
