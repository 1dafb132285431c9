// The debug console as the BootLoader scene holds it: not there by default; with its setting on, its Report button
// sends the log report (user/report/log) to the server.
using System;
using System.IO;
using GameServer;
using UnityEngine;
using Xunit;

public class DebugConsoleTests
{
	static void Click(Vector2 guiPoint)
	{
		Vector3 screen = new Vector3(guiPoint.x, Screen.height - guiPoint.y, 0);
		EngineHost.SetMouse(screen, true);
		EngineHost.Step(1f / 60f);
		EngineHost.SetMouse(screen, false);
		EngineHost.RunFrames(90, 1f / 60f);   // the screenshot, then a second's wait
	}

	static void Boot()
	{
		Game.Destory();
		Program.Boot();
		Program.Run(3, _ => { });
	}

	[Fact]
	public void ReportButtonSendsTheLogOnlyWhenTheSettingTurnsItOn()
	{
		Environment.SetEnvironmentVariable("GAME_PREFS_DIR", Path.Combine(Path.GetTempPath(), "debug-test-" + Guid.NewGuid().ToString("N")));
		using (LocalGameServer server = LocalGameServer.Start())
		{
			Environment.SetEnvironmentVariable(LocalGameServer.UrlVariable, server.BaseURL);
			Game.getInstance();   // a patch step done: no patch dialog at the boot
			ResourcesManager.PatchManager.SwitchStatus(ResourcesManager.PatchManager.Status.DONE);
			Boot();
			Assert.Null(GameObject.Find("DebugConsole"));
			Click(new Vector2(50, 25));   // where the Report button would be
			Assert.DoesNotContain("api/user/report/log", server.Requests);

			Environment.SetEnvironmentVariable("GAME_DEBUG_CONSOLE", "enablePlayerDebug");
			try
			{
				Boot();
				Click(new Vector2(50, 25));
			}
			finally { Environment.SetEnvironmentVariable("GAME_DEBUG_CONSOLE", null); }
			Assert.Contains("api/user/report/log", server.Requests);
		}
	}
}
