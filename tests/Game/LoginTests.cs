// From the landing view to the world map, as the host's device does it (taps, typed text, frames), against the
// local stand-in server and its data set: registration on a new device, the login (the daily update) on a known
// one; and the server refusing a stale session, which RespondChecker handles itself.
using System;
using System.Collections.Generic;
using System.IO;
using GameServer;
using UnityEngine;
using Xunit;

public class LoginTests
{
	static LocalGameServer _Start(List<string> printed)
	{
		Environment.SetEnvironmentVariable("GAME_PREFS_DIR", Path.Combine(Path.GetTempPath(), "login-test-" + Guid.NewGuid().ToString("N")));
		LocalGameServer server = LocalGameServer.Start();
		Environment.SetEnvironmentVariable(LocalGameServer.UrlVariable, server.BaseURL);
		_Restart(printed);
		return server;
	}

	// The program started again on the same device: a fresh Game, the boot scene, up to the landing view.
	static void _Restart(List<string> printed)
	{
		BootLoader.missionCompleted = false;
		BootLoader.gameEntered = false;
		Game.Destory();   // a fresh Game (its events), runtime data and database
		Program.Boot();   // EngineHost.Reset (the preferences read again), then the boot scene
		Program.Run(60, printed.Add);
	}

	static void _Input(List<string> printed, params string[] lines)
	{
		foreach (string line in lines) Program.Command(line, printed.Add);
	}

	[Fact]
	public void StaleSessionIsRefusedAndHandledByRespondChecker()
	{
		using (LocalGameServer server = _Start(new List<string>()))
		{
			bool done = false;
			Game.Login(() => done = true);
			for (int i = 0; i < 100 && !done; i++) EngineHost.Step(0.02f);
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
