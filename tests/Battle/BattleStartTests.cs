// The battle's start: logged in as the program does (Game.Login against the local server), a stage and floor
// chosen and a team confirmed on the play-confirm view, the floor is entered ("floor/enter"), the GamePlay scene
// loads and the first wave stands: the team's cards with their HP, wave 1's enemies from the server's reply with
// their HP and count-down, the board's 30 gems.
using System;
using System.IO;
using System.Linq;
using GameServer;
using UnityEngine;
using Xunit;

public class BattleStartTests
{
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
				Environment.SetEnvironmentVariable(LocalGameServer.UrlVariable, server.BaseURL);
				// The data set shipped with the server (stage 1, floor 1 of two waves: 101 and 109, then 105 and 109), but
				// the team's card (monster 1) costs 0 (its size, the 9th field): the user levels' team cost comes from a
				// table of the game's art, not shipped.
				server.SetData("monsters",
					"1|1|1|1|0|1|2|1|0|1|1|1|15|1|2|0|1||100|10|50|5|10|2|0|300|900|120|360|40|120|300|30|60|4|10|2",
					"101|4|1|1|0|1|1|1|1|1|1|1|15|1|2|0|0||100|10|50|5|10|2|0|300|900|120|360|40|120|300|30|60|4|10|2",
					"105|4|1|1|0|2|1|1|1|1|1|1|15|1|2|0|0||100|10|50|5|10|2|0|300|900|120|360|40|120|300|30|60|4|10|2",
					"109|4|1|1|0|3|1|1|1|1|1|1|15|1|2|0|0||100|10|50|5|10|2|0|300|900|120|360|40|120|300|30|60|4|10|2");
				BootLoader.missionCompleted = false;
				Game.Destory();
				Program.Boot();
				Program.Run(3, _ => { });
				bool loggedIn = false;
				Game.Login(() => loggedIn = true);
				for (int i = 0; i < 200 && !loggedIn; i++) EngineHost.Step(0.02f);
				Assert.True(loggedIn);

				Floor floor = Game.database.floors[1];
				Game.SetCurrentZone(floor.stage.zoneId);
				Game.SetCurrentStage(floor.stage);
				Game.SetCurrentFloor(floor);
				User user = Game.runtimeData.user;
				Team team = new Team(1);
				team.cards[0] = user.inventory.GetCard(1);
				user.teams = new[] { new Team(0), team };
				// Until the view prefabs land (h-views): the card icon's prefab, and the play-confirm view's entering
				// steps (_OnEnterSuccessPassLimitation's switch action) run here, not through the view switch.
				{ GameObject p = (GameObject)Resources.Load("Prefabs/CardIcon_Prefab"); Placeholders.Fill(p.AddComponent<CardIcon>(), p.transform); p.AddComponent<BoxCollider>(); }
				Game.SetCurrentTeamIndex(team.index, false);
				Core.gamePlayDataReady = false;
				Game.EnterCurrentFloor(data => { Core.gamePlayDataReady = true; }, false, false, false);
				Core.GamePlayEnter();
				for (int i = 0; i < 600 && (Labyrinth.BattleZoneEnemy.Count == 0 || !Labyrinth.isDuringBattlePhase); i++) EngineHost.Step(0.02f);
				EngineHost.RunFrames(30, 0.02f);

				Assert.Equal("GamePlay", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
				Assert.Contains("api/floor/enter", server.Requests);
				PlayerMonsterInstance leader = Labyrinth.LevelPlayerMonster.Single();
				Assert.Equal(1, leader.mData.mData.monsterId);
				Assert.Equal(300f, PlayerData.mMaxHP);
				Assert.Equal("300/300", Labyrinth.playerHP_JText.text);
				Assert.Equal(new[] { 101, 109 }, Labyrinth.BattleZoneEnemy.Select(e => e.mData.mData.monsterId).ToArray());
				Assert.Equal(new[] { 300f, 300f }, Labyrinth.BattleZoneEnemy.Select(e => e.mData.mMaxHP).ToArray());
				Assert.Equal(new[] { "2", "2" }, Labyrinth.BattleZoneEnemy.Select(e => e.roundLeft_JText.text).ToArray());
				Assert.Equal(30, Puzzle.instance.puzzleGems.Length);
			}
		}
		finally { Console.SetError(stderr); }
		Assert.True(!logged.ToString().Contains("Exception"), logged.ToString());
	}
}
