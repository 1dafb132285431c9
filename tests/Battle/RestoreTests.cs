// A battle resumed after a restart (issue 17): a floor entered as the program does (BattleStartTests' path), the
// enemies hurt, a move on the board through the puzzle's touch input, the program closed; the next start on the same
// preferences (a fresh Game, the boot) restores the cache, loads the gameplay scene and stands in the same wave with
// the enemies' HP, the team's HP and the board as they were. Until the round lands (issue 14: the board does not take
// the finger yet, the drag moves nothing) the enemies are hurt by a skill's damage to all and the battle stays in wave 1.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using GameServer;
using UnityEngine;
using Xunit;

public class RestoreTests
{
	[Fact]
	public void BattleStoppedAfterAMoveGoesOnAfterARestart()
	{
		string prefs = Path.Combine(Path.GetTempPath(), "restore-test-" + Guid.NewGuid().ToString("N"));
		Environment.SetEnvironmentVariable("GAME_PREFS_DIR", prefs);
		TextWriter stderr = Console.Error;
		StringWriter logged = new StringWriter();
		Console.SetError(logged);
		using (LocalGameServer server = LocalGameServer.Start())
		{
			string wave, teamHP, enemies, board;
			try
			{
				Environment.SetEnvironmentVariable(LocalGameServer.UrlVariable, server.BaseURL);
				Restart(false);
				ResourcesManager.PatchManager.Reset();
				Program.Boot();
				Program.Run(3, _ => { });
				PopUpDialog.instance.GetComponentsInChildren<SingleButton>()[0].Tap();   // storage access: the patch comes
				for (int i = 0; i < 600 && ResourcesManager.PatchManager.status != ResourcesManager.PatchManager.Status.DONE; i++) EngineHost.Step(1f / 60f);
				bool loggedIn = false;
				Game.Login(() => loggedIn = true);
				for (int i = 0; i < 200 && !loggedIn; i++) EngineHost.Step(0.02f);
				// stage 1's floor 1 chosen and entered with the user's first team (the play-confirm view's steps)
				Floor floor = Game.database.floors[1];
				Game.SetCurrentZone(floor.stage.zoneId);
				Game.SetCurrentStage(floor.stage);
				Game.SetCurrentFloor(floor);
				Game.SetCurrentTeamIndex(1, false);
				Core.gamePlayDataReady = false;
				Game.EnterCurrentFloor(data => { Core.gamePlayDataReady = true; }, false, false, false);
				Core.GamePlayEnter();
				Program.Run(300, _ => { });
				Labyrinth.instance.DamageAllEnemy(100f, Element.WATER, Labyrinth.LevelPlayerMonster[0]);   // the enemies hurt (a skill's damage to all)
				Program.Run(60, _ => { });
				Drag(13, 12, 6);   // a move
				for (int i = 0; i < 600 && (Puzzle.duringPuzzleRound || Puzzle.duringMoveGem); i++) EngineHost.Step(0.02f);
				Program.Run(60, _ => { });
				wave = ": wave " + (Game.runtimeData.currentWaveIndex + 1) + "/2: ";
				teamHP = "team HP " + Labyrinth.playerHP_JText.text + " (";
				enemies = string.Join(", ", Labyrinth.BattleZoneEnemy.Select(e => "monster " + e.mData.mData.monsterId + " HP " + e.mData.mCurrentHP + "/" + e.mData.mMaxHP));
				board = string.Join(" ", Puzzle.instance.puzzleGems.Select(g => g.element + "." + g.gemLv));   // as the host prints it
				Application.Quit();
			}
			finally { Console.SetError(stderr); }
			Assert.True(!logged.ToString().Contains("Exception"), logged.ToString());

			// the next start on the same preferences: the program's state as at launch, the boot
			Restart(false);
			List<string> printed = new List<string>();
			Console.SetError(logged);
			try
			{
				Program.Boot();
				Program.Run(300, printed.Add);
			}
			finally { Console.SetError(stderr); }
			string waveLine = printed.FirstOrDefault(line => line.Contains(": wave "));
			Assert.True(waveLine != null, string.Join("\n", printed));
			Assert.Contains(wave + teamHP, waveLine);
			Assert.Contains("; enemies " + enemies + ";", System.Text.RegularExpressions.Regex.Replace(waveLine, " count-down \\d+", ""));
			Assert.Contains(printed, line => line.EndsWith(": board " + board));
			Assert.DoesNotContain(printed, line => line.Contains("view LANDING_START shown"));
			Assert.True(!logged.ToString().Contains("Exception"), logged.ToString());
		}
		// the next test goes on in this process (its start is over) without this one's battle and preferences (a test
		// may keep the preferences' folder set)
		Environment.SetEnvironmentVariable("GAME_PREFS_DIR", Path.Combine(Path.GetTempPath(), "restore-test-" + Guid.NewGuid().ToString("N")));
		EngineHost.Reset();
		Restart(true);
	}

	// A new process (started: its boot has run): the preferences read back from their file (the engine's reset, at the
	// boot), the cache's, the boot's and the battle's static state as at launch (an earlier test's left behind).
	static void Restart(bool started)
	{
		MPlayerPrefManager.ReleaseInstance();
		typeof(BootLoader).GetField("_resumeChecked", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, started);
		((Dictionary<string, string>)typeof(GameStateManager).GetField("_cacheStrings", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null)).Clear();
		typeof(GameStateManager).GetField("_restoreOnResume", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, -1);
		Labyrinth.BattleZoneEnemy.Clear();
		Labyrinth.LevelPlayerMonster.Clear();
		Labyrinth.isDuringBattlePhase = false;
		BootLoader.missionCompleted = BootLoader.gameEntered = false;
		Core.gamePlayDataReady = false;
		Game.Destory();
	}

	// The finger down on the first cell, over the others, up on the last: touches on the board's screen points.
	static void Drag(params int[] cells)
	{
		Camera camera = GUILibObject.guiCamera;
		for (int i = 0; i < cells.Length; i++)
		{
			EngineHost.SetTouches(new Touch { position = camera.WorldToScreenPoint(PuzzleGem.positions[cells[i]]), phase = i == 0 ? TouchPhase.Began : TouchPhase.Moved });
			EngineHost.Step(0.02f);
		}
		EngineHost.SetTouches(new Touch { position = camera.WorldToScreenPoint(PuzzleGem.positions[cells[cells.Length - 1]]), phase = TouchPhase.Ended });
		EngineHost.Step(0.02f);
	}
}
