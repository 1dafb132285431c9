// The tutorial: a new user (registered from the landing) enters its first floor in the tutorial (phase 1, the
// first battle's result ahead); the same device started again logs in as a known user, past the tutorial.
using System;
using System.Collections.Generic;
using GameServer;
using UnityEngine;
using Xunit;

public class TutorialTests
{
	[Fact]
	public void NewUsersFirstFloorRunsInTheTutorialAndAKnownUserIsPastIt()
	{
		List<string> printed = new List<string>();
		using (LocalGameServer server = LoginTests._Start(printed, true))   // the boot, storage access allowed, the patch
		{
			LoginTests._Input(printed, "tap TouchStart", "tap OK", "tap OK", "type Ann", "tap OK", "tap OK", "tap MONSTER_5", "tap OK", "frames 60");
			Assert.True(printed.Exists(line => line.EndsWith(": view WORLDMAP_WORLD_MAP shown")), string.Join("\n", printed));

			// the first floor (stage 1's floor 1) entered as BattleStartTests does
			Floor floor = Game.database.floors[1];
			Game.SetCurrentZone(floor.stage.zoneId);
			Game.SetCurrentStage(floor.stage);
			Game.SetCurrentFloor(floor);
			Game.SetCurrentSelectedHelper(new Helper() { helperCard = Game.runtimeData.user.helperCard });
			ViewController.SwitchView(ViewIndex.WORLDMAP_PLAY_CONFIRM, null, new View.ViewData() { backViewIndex = ViewIndex.WORLDMAP_HELPER_SELECTION });
			Program.Run(100, printed.Add);
			LoginTests._Input(printed, "tap MENU_21");
			// the floor's data comes over the network: waited for in real time, as a loaded machine is slow
			for (DateTime end = DateTime.Now.AddSeconds(60); DateTime.Now < end && !printed.Exists(line => line.Contains(": wave 1/")); ) Program.Run(10, printed.Add);
			Assert.Equal("GamePlay", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
			Assert.Contains(printed, line => line.Contains(": wave 1/"));
			Assert.True(Game.tutorialMode);
			Assert.Equal(TutorialController.Step.PHASE1_PLAY_RESULT, TutorialController.currentStep);
			PlayerPrefs.Save();

			// the same device again: a known user
			LoginTests._Restart(printed);
			LoginTests._Input(printed, "tap TouchStart", "frames 60");
			Assert.Contains("api/user/login", server.Requests);
			Assert.False(Game.tutorialMode);
			Assert.DoesNotContain(printed, line => line.Contains("Exception:"));
		}
	}
}
