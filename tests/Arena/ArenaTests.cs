// The arena's way in: the world map's arena button signs in to the arena (ArenaManager.EnterArenaMainView), the menu's
// buildings button lists the data set's buildings, a building tapped shows its detail. The list's reply brings its own
// arena user (ArenaFloorList.arenaUser, which the JSON reader fills), and the building's tap reaches the view's copy of
// its button (the engine's copy of the building places, ArenaSet); with no attacks left the attack gives the code's dialog.
using System;
using System.Collections.Generic;
using GameServer;
using UnityEngine;
using Xunit;

public class ArenaTests
{
	[Fact]
	public void TheMapsArenaButtonSignsInAndABuildingTappedShowsItsDetail()
	{
		List<string> printed = new List<string>();
		using (LocalGameServer server = LoginTests._Start(printed, true))
		{
			bool done = false;
			Game.Login(() => done = true);
			for (DateTime end = DateTime.Now.AddSeconds(60); DateTime.Now < end && !done; ) EngineHost.Step(0.02f);
			LoginTests._Input(printed, "tap TouchStart", "frames 60", "tap arena");

			Assert.EndsWith(": view ARENA_MENU shown", printed.FindLast(line => line.Contains(": view ")));
			Assert.Contains("api/arena/login", server.Requests);
			Assert.Equal(5, ArenaManager.GetInstance().arenaUser.dailyBattleRemain);   // signed in: the day's attacks
			// the server now counts the day's attacks spent; the buildings' reply says so
			server.SetData("arenaUsers", Game.runtimeData.user.uid + "|1|0|0|0|0|0|0|0");
			LoginTests._Input(printed, "tap MenuBtns0");

			Assert.EndsWith(": view ARENA_FACILITY_LIST shown", printed.FindLast(line => line.Contains(": view ")));
			Assert.Equal(new[] { "Rin", "Mei" }, ArenaManager.GetInstance().basicFloorList.ConvertAll(f => f.masterName).ToArray());
			Assert.Equal(0, ArenaManager.GetInstance().arenaUser.dailyBattleRemain);
			LoginTests._Input(printed, "tap facilities1");

			Assert.EndsWith(": view ARENA_FACILITY_DETAIL shown", printed.FindLast(line => line.Contains(": view ")));
			Assert.Equal("Mei", ArenaManager.GetInstance().selectedArenaFloor.masterName);
			LoginTests._Input(printed, "tap LABEL_1183", "tap LABEL_1183");   // the player panel's button, the defense team's attack

			Assert.Contains(printed, line => line.Contains(": dialog \"\" \"DIALOG_507\""));
			Assert.DoesNotContain("api/arena/helpers", server.Requests);
			Assert.DoesNotContain(printed, line => line.Contains("Exception"));
		}
	}
}
