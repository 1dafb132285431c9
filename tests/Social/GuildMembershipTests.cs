// Leaving the guild and joining one again, by taps as the player does from the world map: the header's helper icon, the
// guild, its emblem's options, the leave screen's confirmations ("guild/leave": the server stand-in puts the user in the
// world guild; the server's first user leads the guild, so it hands the guild on first), then the world guild's recommend button ("guild/list") and a guild of the list ("guild/request/send").
using System;
using System.Collections.Generic;
using System.IO;
using GameServer;
using Xunit;

public class GuildMembershipTests
{
	// The input line, then frames until the host has printed what is expected (requests are answered in real time).
	internal static void Do(string line, string expected, List<string> printed)
	{
		int from = printed.Count;
		Program.Command(line, printed.Add);
		for (DateTime end = DateTime.Now.AddSeconds(60); DateTime.Now < end && !printed.GetRange(from, printed.Count - from).Exists(p => p.Contains(expected)); )
			Program.Run(10, printed.Add);
		Assert.Contains(printed.GetRange(from, printed.Count - from), p => p.Contains(expected));
	}

	// Logged in as BattleStartTests does, on the world map with the header walked in.
	internal static void WorldMap(LocalGameServer server, List<string> printed)
	{
		BattleStartTests.Login(server);
		ViewController.SwitchView(ViewIndex.WORLDMAP_WORLD_MAP);
		for (DateTime end = DateTime.Now.AddSeconds(60); DateTime.Now < end && !printed.Exists(p => p.Contains("view WORLDMAP_WORLD_MAP shown")); )
			Program.Run(10, printed.Add);
		Program.Run(60, printed.Add);
	}

	[Fact]
	public void LeftGuildIsJoinedAgainFromTheWorldGuild()
	{
		Environment.SetEnvironmentVariable("GAME_PREFS_DIR", Path.Combine(Path.GetTempPath(), "guild-test-" + Guid.NewGuid().ToString("N")));
		using (LocalGameServer server = LocalGameServer.Start())
		{
			List<string> printed = new List<string>();
			WorldMap(server, printed);
			Do("drag 540,900", "card options", printed);
			Do("tap LABEL_184", "view GUILD_MAIN shown", printed);
			Program.Command("tap [RM]EmblemIcon_Prefab", printed.Add);
			Do("tap LABEL_197", "view GUILD_QUIT shown", printed);
			Do("tap LABEL_198", "[LABEL_415 (", printed);   // the leader's: the guild handed on (Guild_Double_Confirm_Leader_Transfer)
			Do("frames 600", "[LABEL_415] [Cancel]", printed);
			Do("tap LABEL_415", "[LABEL_199 (", printed);
			Do("frames 600", "[LABEL_199] [Cancel]", printed);   // the count-down over
			Do("tap LABEL_199", "\"LABEL_257\"", printed);
			Assert.Contains("api/guild/leave", server.Requests);
			Assert.True(Game.runtimeData.user.guild.isWorldGuild);
			Do("tap OK", "view WORLDMAP_WORLD_MAP shown", printed);

			Do("drag 540,900", "card options", printed);
			Do("tap LABEL_184", "view GUILD_MAIN shown", printed);
			Do("tap LABEL_187", "view GUILD_LIST shown", printed);   // recommended guilds
			Do("tap [RM]ScrollMenuOptionGuild_Prefab(Clone)", "\"LABEL_229\"", printed);
			Do("tap OK", "\"LABEL_255\"", printed);
			Assert.Contains("api/guild/request/send", server.Requests);
			Assert.False(Game.runtimeData.user.guild.isWorldGuild);
			Assert.Equal(1, Game.runtimeData.user.guildId);
		}
	}

	[Fact]
	public void UserWithNoGuildInTheReplyIsNoMember()
	{
		BaseUser user = new BaseUser();
		user.SetInfo(new GameJSON.BaseUser() { uid = 7, guildId = 3, guild = new GameJSON.Guild() { guildId = 3, leaderUid = 7 } });
		Assert.True(user.isGuildLeader);
		user.SetInfo(new GameJSON.BaseUser() { uid = 7 });
		Assert.False(user.isGuildMember);
		Assert.Equal(0, user.guildId);
	}
}
