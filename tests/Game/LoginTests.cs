// The boot's data load: Game.Boot (config, then Game.Login with the data download) against the
// local stand-in server, in the boot scene as the host builds it; and the server refusing a stale
// session, which RespondChecker handles itself.
using System;
using System.IO;
using GameServer;
using UnityEngine;
using Xunit;

public class LoginTests
{
	static LocalGameServer _Start()
	{
		Environment.SetEnvironmentVariable("GAME_PREFS_DIR", Path.Combine(Path.GetTempPath(), "login-test-" + Guid.NewGuid().ToString("N")));
		LocalGameServer server = LocalGameServer.Start();
		Environment.SetEnvironmentVariable(LocalGameServer.UrlVariable, server.BaseURL);
		BootLoader.missionCompleted = false;
		Game.Destory();   // a fresh Game (its events), runtime data and database
		Program.Boot();   // EngineHost.Reset, then the boot scene (its dialogs show the requests' waiting state)
		Program.Run(3, _ => { });
		return server;
	}

	static bool _Boot()
	{
		bool done = false;
		Game.Boot(() => done = true);
		for (int i = 0; i < 100 && !done; i++) EngineHost.Step(0.02f);
		return done;
	}

	[Fact]
	public void BootLogsInAndLoadsTheTables()
	{
		using (LocalGameServer server = _Start())
		{
			Assert.True(_Boot());

			User user = Game.runtimeData.user;
			Assert.Equal(1, user.uid);
			Assert.Equal(32, user.session.Length);
			Assert.Equal(1, user.level);
			Assert.Equal(1, user.helperCard.monsterId);   // the new user's starting card: the data set's first monster
			Assert.Equal(2, (int)Game.database.monsters[5].attribute);
			Assert.Equal("Forest Path", Game.database.stages[1].name);
			Assert.Equal(new[] { "config/debian", "api/user/login", "tosapi/normalSkills", "tosapi/monsters" },
				server.Requests.GetRange(0, 4).ConvertAll(p => p.StartsWith("config/") ? "config/debian" : p).ToArray());
		}
	}

	[Fact]
	public void StaleSessionIsRefusedAndHandledByRespondChecker()
	{
		using (LocalGameServer server = _Start())
		{
			Assert.True(_Boot());
			Game.runtimeData.user.session = "stale";
			Game.restoreOnResume = true;

			bool succeeded = false, failed = false;
			Game.GetPlayerMissionProgress(() => succeeded = true, () => failed = true);
			EngineHost.RunFrames(30, 0.02f);

			Assert.Equal("api/user/missionList", server.Requests[server.Requests.Count - 1]);
			Assert.Equal(0, RespondChecker.lastRespondCode);
			Assert.False(succeeded || failed);   // case 0 does not reach the caller's validator
			Assert.False(Game.restoreOnResume);
			Assert.EndsWith("#0", PopUpDialog.instance.title);
		}
	}
}
