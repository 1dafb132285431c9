// A user's progress kept from one start to the next: a floor won ("floor/enter" takes its stamina,
// "floor/complete" gives its coins), then the program started again on the same device, its server stand-in reading
// the users it keeps beside the preferences: the login gives the stamina and coins as left, and the menus show them.
using System;
using System.Collections.Generic;
using System.IO;
using GameServer;
using Xunit;

public class ProgressTests
{
	[Fact]
	public void AFloorWonIsKeptAtTheNextStartOnTheSameDevice()
	{
		string prefs = Path.Combine(Path.GetTempPath(), "progress-test-" + Guid.NewGuid().ToString("N"));
		Environment.SetEnvironmentVariable("GAME_PREFS_DIR", prefs);
		string users = Path.Combine(prefs, "LocalGameServer.users.json");
		using (LocalGameServer server = LocalGameServer.Start(users))
		{
			BattleStartTests.Enter(server);   // floor 1 (3 stamina, 2 waves) by the play-confirm's button
			Labyrinth.instance.DamageAllEnemy(100000f, Element.WATER, Labyrinth.LevelPlayerMonster[0]);
			RoundTests.WaitForWave(1);
			Labyrinth.instance.DamageAllEnemy(100000f, Element.WATER, Labyrinth.LevelPlayerMonster[0]);
			// the reply of "floor/complete" comes over the network: waited for in real time
			for (DateTime end = DateTime.Now.AddSeconds(60); DateTime.Now < end && !(ViewController.currentView != null && ViewController.currentView.viewIdentifier == ViewIndex.WORLDMAP_GAME_PLAY_RESULT); ) UnityEngine.EngineHost.Step(0.02f);
			Assert.Contains("api/floor/complete", server.Requests);
			UnityEngine.Application.Quit();   // as the device closes the program: the preferences are written
		}

		List<string> printed = new List<string>();
		using (LocalGameServer server = LocalGameServer.Start(users))
		{
			Environment.SetEnvironmentVariable(LocalGameServer.UrlVariable, server.BaseURL);
			LoginTests._Restart(printed);
			LoginTests._Input(printed, "tap TouchStart", "frames 120");

			Assert.Contains(printed, line => line.EndsWith(": view WORLDMAP_WORLD_MAP shown"));
			Assert.Equal(17, Game.runtimeData.user.currentStamina);   // 20 less the floor's 3
			Assert.Equal(100, Game.runtimeData.user.coin);            // 50 for each of its 2 waves
			Assert.Contains(printed, line => line.Contains(": footer stamina 17/20 ") && line.EndsWith(", header coins 100"));
		}
	}
}
