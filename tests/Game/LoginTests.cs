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
	// patch: storage access allowed at the first start's dialog, the patch (with the locale: "OK" for LABEL_OK) comes.
	internal static LocalGameServer _Start(List<string> printed, bool patch = false)
	{
		Environment.SetEnvironmentVariable("GAME_PREFS_DIR", Path.Combine(Path.GetTempPath(), "login-test-" + Guid.NewGuid().ToString("N")));
		LocalGameServer server = LocalGameServer.Start();
		Environment.SetEnvironmentVariable(LocalGameServer.UrlVariable, server.BaseURL);
		_Restart(printed);
		if (patch) _Input(printed, "tap LABEL_OK");
		for (DateTime end = DateTime.Now.AddSeconds(60); DateTime.Now < end && patch && ResourcesManager.PatchManager.status != ResourcesManager.PatchManager.Status.DONE; ) EngineHost.Step(1f / 60f);
		return server;
	}

	// The program started again on the same device: a fresh Game, the boot scene, up to the landing view.
	internal static void _Restart(List<string> printed)
	{
		BootLoader.missionCompleted = false;
		BootLoader.gameEntered = false;
		ResourcesManager.PatchManager.Reset();
		API.last_request_url = string.Empty;   // a new process: the last call, which API refuses again within the second, is forgotten
		Game.Destory();   // a fresh Game (its events), runtime data and database
		Program.Boot();   // EngineHost.Reset (the preferences read again), then the boot scene
		Program.Run(60, printed.Add);
	}

	// A known device (the first run: the storage access's patch, the first login), the program started again on
	// it; the server keeps its users in the device folder's users.json.
	internal static LocalGameServer _KnownDevice(List<string> printed, out string users)
	{
		string device = Path.Combine(Path.GetTempPath(), "device-test-" + Guid.NewGuid().ToString("N"));
		Environment.SetEnvironmentVariable("GAME_PREFS_DIR", device);
		Directory.CreateDirectory(device);
		users = Path.Combine(device, "users.json");
		LocalGameServer server = LocalGameServer.Start(users);
		Environment.SetEnvironmentVariable(LocalGameServer.UrlVariable, server.BaseURL);
		_Restart(printed);
		_Input(printed, "tap LABEL_OK");   // storage access: the patch (the locale) comes
		for (DateTime end = DateTime.Now.AddSeconds(60); DateTime.Now < end && ResourcesManager.PatchManager.status != ResourcesManager.PatchManager.Status.DONE; ) EngineHost.Step(1f / 60f);
		bool done = false;
		Game.Login(() => done = true);   // the device's first run
		for (int i = 0; i < 100 && !done; i++) EngineHost.Step(0.02f);
		PlayerPrefs.Save();
		_Restart(printed);
		return server;
	}

	internal static void _Input(List<string> printed, params string[] lines)
	{
		foreach (string line in lines) Program.Command(line, printed.Add);
	}

	[Fact]
	public void NewDeviceRegistersFromTheLandingWithTheNameAndPartnerChosen()
	{
		List<string> printed = new List<string>();
		using (LocalGameServer server = _Start(printed, true))
		{
			_Input(printed, "tap TouchStart");
			Assert.Equal(ViewIndex.REGISTER_NAMEINPUT, ViewController.currentView.viewIdentifier);

			_Input(printed, "tap OK");   // no name typed: refused
			Assert.Contains(printed, line => line.EndsWith(": dialog \"\" \"DIALOG_2\" [OK]"));
			_Input(printed, "tap OK", "type Ann", "tap OK", "tap OK", "tap MONSTER_5", "tap OK", "frames 60");

			Assert.Contains(printed, line => line.EndsWith(": view WORLDMAP_WORLD_MAP shown"));
			Assert.Equal("Ann", Game.runtimeData.user.name);
			Assert.Equal(5, Game.runtimeData.user.helperCard.monsterId);   // the data set's fire monster
			Assert.Equal(2, (int)Game.database.monsters[5].attribute);
			Assert.DoesNotContain("api/user/login", server.Requests);
			Assert.DoesNotContain(printed, line => line.Contains("Exception:"));
		}
	}

	[Fact]
	public void KnownDeviceLogsInFromTheLandingToTheWorldMap()
	{
		List<string> printed = new List<string>();
		using (LocalGameServer server = _Start(printed))
		{
			// the device's first run logged in, and the device keeps its key and user
			bool done = false;
			Game.Login(() => done = true);
			for (int i = 0; i < 100 && !done; i++) EngineHost.Step(0.02f);
			PlayerPrefs.Save();
			int firstRun = server.Requests.Count;
			_Restart(printed);

			_Input(printed, "tap TouchStart", "frames 60");

			Assert.Contains(printed, line => line.EndsWith(": view WORLDMAP_WORLD_MAP shown"));
			Assert.Equal(1, Game.runtimeData.user.uid);   // the same user
			Assert.Equal(1, Game.runtimeData.user.helperCard.monsterId);   // its starting card: the data set's first monster
			Assert.Equal("Forest Path", Game.database.stages[1].name);
			Game.runtimeData.user.timeZone = 8;   // the server's clock as this device's (no offset): Now is still the user's time
			Assert.InRange((Common.Now - DateTime.UtcNow).TotalHours, 7.99, 8.01);
			List<string> second = server.Requests.GetRange(firstRun, server.Requests.Count - firstRun).FindAll(p => !p.StartsWith("patch"));
			Assert.Equal(new[] { "config", "api/user/login", "tosapi/normalSkills", "tosapi/monsters" },
				second.GetRange(0, 4).ConvertAll(p => p.StartsWith("config/") ? "config" : p).ToArray());
			Assert.DoesNotContain(printed, line => line.Contains("Exception:"));
		}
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

			Assert.Equal("api/user/missionList", server.Requests.FindLast(p => p.StartsWith("api/")));
			Assert.Equal(0, RespondChecker.lastRespondCode);
			Assert.False(succeeded || failed);   // case 0 does not reach the caller's validator
			Assert.False(Game.restoreOnResume);
			Assert.EndsWith("#0", PopUpDialog.instance.title);
		}
	}
}
