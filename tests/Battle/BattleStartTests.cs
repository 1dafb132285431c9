// The battle's start: logged in as the program does (Game.Login against the local server), a stage and floor
// chosen and a team confirmed on the play-confirm view, the floor is entered ("floor/enter"), the GamePlay scene
// loads and the first wave stands: the team's cards with their HP, wave 1's enemies from the server's reply with
// their HP and count-down, the board's 30 gems.
using System;
using System.Collections.Generic;
using System.IO;
using GameServer;
using UnityEngine;
using Xunit;

public class BattleStartTests
{
	// Booted and logged in as the program does (the patch taken, Game.Login against the local server).
	internal static void Login(LocalGameServer server)
	{
		Environment.SetEnvironmentVariable(LocalGameServer.UrlVariable, server.BaseURL);
		BootLoader.missionCompleted = false;
		ResourcesManager.PatchManager.Reset();
		Game.Destory();
		Program.Boot();
		Program.Run(3, _ => { });
		PopUpDialog.instance.GetComponentsInChildren<SingleButton>()[0].Tap();   // storage access: the patch (the levels' table) comes
		for (DateTime end = DateTime.Now.AddSeconds(60); DateTime.Now < end && ResourcesManager.PatchManager.status != ResourcesManager.PatchManager.Status.DONE; ) EngineHost.Step(1f / 60f);
		bool loggedIn = false;
		Game.Login(() => loggedIn = true);
		for (DateTime end = DateTime.Now.AddSeconds(60); DateTime.Now < end && !loggedIn; ) EngineHost.Step(0.02f);
		Assert.True(loggedIn);
	}

	// Logged in; stage 1's floor 1 and the helper (the user's own card) chosen, as the floor list and the helper
	// selection leave them (Flow.EnterFloor, WorldMap_HelperSelection_View.OnItemTapped); the play-confirm view shows the
	// user's team (team 1: the first, as the team selector leaves it) and its button (MENU_21) confirms it. print gets
	// what the host prints meanwhile; chosen, if given, runs once logged in (the team screens' choices).
	internal static void Confirm(LocalGameServer server, Action<string> print, int team = 1, Action chosen = null)
	{
		Login(server);
		if (chosen != null) chosen();
		Floor floor = Game.database.floors[1];
		Game.SetCurrentZone(floor.stage.zoneId);
		Game.SetCurrentStage(floor.stage);
		Game.SetCurrentFloor(floor);
		Game.SetCurrentSelectedHelper(new Helper() { helperCard = Game.runtimeData.user.helperCard });
		Game.runtimeData.storedUiTeamIndex = team - 1;
		ViewController.SwitchView(ViewIndex.WORLDMAP_PLAY_CONFIRM, null, new View.ViewData() { backViewIndex = ViewIndex.WORLDMAP_HELPER_SELECTION });
		Program.Run(100, print);
		Program.Command("tap MENU_21", print);
	}

	// As Confirm, until the first wave stands.
	internal static void Enter(LocalGameServer server, int team = 1, Action chosen = null)
	{
		Confirm(server, _ => { }, team, chosen);
		for (DateTime end = DateTime.Now.AddSeconds(60); DateTime.Now < end && (Labyrinth.BattleZoneEnemy.Count == 0 || Labyrinth.BattleZoneEnemy[0] == null || !Labyrinth.isDuringBattlePhase); ) EngineHost.Step(0.02f);
		EngineHost.RunFrames(30, 0.02f);
		Assert.Equal("GamePlay", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
	}

	[Fact]
	public void ConfirmedTeamEntersTheFloorAndTheFirstWaveStands()
	{
		Environment.SetEnvironmentVariable("GAME_PREFS_DIR", Path.Combine(Path.GetTempPath(), "battle-test-" + Guid.NewGuid().ToString("N")));
		TextWriter stderr = Console.Error;
		StringWriter logged = new StringWriter();
		Console.SetError(logged);
		try
		{
			using (LocalGameServer server = LocalGameServer.Start())
			{
				List<string> printed = new List<string>();
				Confirm(server, printed.Add);
				// as the host runs its frames, printing what is shown (the floor comes over the network: waited for in real time)
				for (DateTime end = DateTime.Now.AddSeconds(60); DateTime.Now < end && !printed.Exists(line => line.Contains(": wave 1/")); ) Program.Run(10, printed.Add);

				Assert.Contains(printed, line => line.EndsWith(": wave 1/2: team HP 600/600 (monster 1 HP 300, monster 1 HP 300); enemies monster 101 HP "
					+ "300/300 count-down 2, monster 109 HP 300/300 count-down 2; board 30 gems"));

				Assert.Equal("GamePlay", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
				Assert.Contains("api/floor/enter", server.Requests);
			}
		}
		finally { Console.SetError(stderr); }
		Assert.True(!logged.ToString().Contains("Exception"), logged.ToString());
	}
}
