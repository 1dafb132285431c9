// A guild warfare floor: logged in as the program does, the war signed in to and a land's stamina paid
// (guild/warfare/selectMode), a floor of the user's own land chosen as the land's floor list does, the team screen's
// button: the floor is entered by its own request ("guild/warfare/enter"), the battle won is reported
// ("floor/complete", its guild warfare part) and the result shows the battle's and the groups' scores the reply brought.
using System;
using System.Collections.Generic;
using System.IO;
using GameServer;
using UnityEngine;
using Xunit;

public class GuildWarfareTests
{
	static void _Wait(Action<Action> call)
	{
		bool done = false;
		API.last_request_url = string.Empty;   // a player's taps are seconds apart: API refuses a call repeated within the second
		call(() => done = true);
		for (DateTime end = DateTime.Now.AddSeconds(60); DateTime.Now < end && !done; ) EngineHost.Step(0.02f);
		Assert.True(done);
	}

	static void _WaitForView(ViewIndex view)
	{
		for (DateTime end = DateTime.Now.AddSeconds(60); DateTime.Now < end && !(ViewController.currentView != null && ViewController.currentView.viewIdentifier == view); ) EngineHost.Step(0.02f);
		Assert.Equal(view, ViewController.currentView.viewIdentifier);
	}

	[Fact]
	public void WarfareFloorIsEnteredAndCompletedByItsOwnRequestsAndTheResultShowsTheGroupScores()
	{
		Environment.SetEnvironmentVariable("GAME_PREFS_DIR", Path.Combine(Path.GetTempPath(), "warfare-test-" + Guid.NewGuid().ToString("N")));
		TextWriter stderr = Console.Error;
		StringWriter logged = new StringWriter();
		Console.SetError(logged);
		try
		{
			using (LocalGameServer server = LocalGameServer.Start())
			{
				BattleStartTests.Login(server);
				GuildWarfareManager manager = GuildWarfareManager.GetInstance();
				_Wait(done => manager.GetGuildWarfareLogin(done));
				// the map's first choice: one multiplay stamina, taken by the server, which keeps the battle's end
				_Wait(done => Game.GuildWarfareSelectStaminaMode(manager.warfareDetail.staminaNormalCost, done, null));
				_Wait(done => manager.GetGuildWarfareLogin(done));
				Assert.Equal(4, Game.runtimeData.user.currentMultiplayStamina);
				Assert.True(manager.warfareUser.battleEndTime > Common.getTimeStamp());

				// the blue land's first floor (the user's own land: a defense) as the floor list's tap chooses it; the helper
				// by the team screen's helper slot, the data set's Rin, "use"; the team screen's button
				manager.selectedGuildWarfareGroup = 1;
				manager.selectedGuildWarfareFloorId = manager.GetFloorWithSelectedArea(1)[0].id;
				API.last_request_url = string.Empty;
				Flow.EnterGuildWarfareFloor(manager.GetSelectedFloor(), ViewIndex.GUILD_WARFARE_FLOOR);
				_WaitForView(ViewIndex.GUILD_WARFARE_SELECT_TEAM);
				Labyrinth.BattleZoneEnemy.Clear();   // an earlier test's battle left in the battle's static lists
				Labyrinth.LevelPlayerMonster.Clear();
				Labyrinth.isDuringBattlePhase = false;
				List<string> printed = new List<string>();
				Program.Run(100, printed.Add);
				foreach (string line in new[] { "tap CachedCardIcon - 1", "tap Rin", "tap MENU_39", "frames 60", "tap MENU_21" }) Program.Command(line, printed.Add);
				RoundTests.WaitForWave();

				Assert.Contains("api/guild/warfare/enter", server.Requests);
				Assert.DoesNotContain("api/floor/enter", server.Requests);
				Assert.True(manager.isGuildWarfareGamePlay);

				Labyrinth.instance.DamageAllEnemy(100000f, Element.WATER, Labyrinth.LevelPlayerMonster[0]);
				_WaitForView(ViewIndex.WORLDMAP_GAME_PLAY_RESULT);
				WorldMap_GamePlayResult_Panel_Result panel = ViewController.currentView.GetComponentInChildren<WorldMap_GamePlayResult_Panel_Result>();
				for (DateTime end = DateTime.Now.AddSeconds(60); DateTime.Now < end && string.IsNullOrEmpty(panel.modeResult_TC.Text); ) EngineHost.Step(0.02f);

				Assert.Contains("api/floor/complete", server.Requests);
				// a defense: the data set's defense score; the groups: the data set's scores, the user's group with it
				Assert.Equal(300, manager.floorCompleteBattleScore);
				Assert.Equal(new[] { "1|300", "2|450", "3|200" }, manager.floorCompleteGroupScore);
				Assert.Equal("300\n\n300\n450\n200", panel.modeResult_TC.Text);
				Assert.Equal(new[] { 2 }, panel.guildWarfareLeaders);
			}
		}
		finally { Console.SetError(stderr); }
		Assert.True(!logged.ToString().Contains("Exception"), logged.ToString());
	}

	// The guild war's mission list: each mission's remaining time (seconds from now) becomes the battle's end timestamp,
	// so a battle with ten minutes left ends ten minutes from now, not in 1970.
	[Fact]
	public void MissionListRemainingTimeEndsTheBattleThatLongFromNow()
	{
		Environment.SetEnvironmentVariable("GAME_PREFS_DIR", Path.Combine(Path.GetTempPath(), "warfare-test-" + Guid.NewGuid().ToString("N")));
		using (LocalGameServer server = LocalGameServer.Start())
		{
			BattleStartTests.Login(server);
			GameJSON.GuildWarMissionList missions = JsonFx.Json.JsonReader.Deserialize<GameJSON.GuildWarMissionList>(
				@"{""respond"": 1, ""data"": {""missionItems"": [{""battleId"": ""b1"", ""floorId"": 2901, ""title"": ""War"", ""remainingTime"": 600, ""canEnter"": true}]}}");
			int now = Common.getTimeStamp();
			GuildWarController.GetInstance().SetupAvailableMissionList(missions);

			GuildWarBattleInfo battle = GuildWarController.GetInstance().GetGameSetting().GetFloorBattleInfoList()[0];
			Assert.InRange(battle.GetEndTimestamp(), now + 600, Common.getTimeStamp() + 600);
		}
	}
}
