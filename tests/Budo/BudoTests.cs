// The budo tournament: a user named in the bracket enters the next bout from the budo team screen
// ("floor/budoenter") and wins it; "floor/complete" gives the bracket with the user a win up, and the bracket's
// Proceed then takes the next opponent's floor.
using System;
using System.IO;
using System.Reflection;
using GameServer;
using Xunit;

public class BudoTests
{
	[Fact]
	public void WonBoutAdvancesTheUserInTheBracket()
	{
		Environment.SetEnvironmentVariable("GAME_PREFS_DIR", Path.Combine(Path.GetTempPath(), "budo-test-" + Guid.NewGuid().ToString("N")));
		StringWriter logged = new StringWriter();
		Console.SetError(logged);
		typeof(BudoBattleManager).GetField("myInstance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
		LocalGameServer server = LocalGameServer.Start();
		BattleStartTests.Login(server);
		BudoBattleManager budo = BudoBattleManager.GetInstance();
		bool named = false;
		Game.SetBudoBattleName("Ann", () => named = true, null);   // the bracket's name dialog
		Until(() => named);
		Assert.Equal("Ann", budo.GetBudoFloorInfo()[0].displayName);

		// the bracket's next opponent (slot 1, at the user's 0 wins) entered as its Proceed does
		budo.selectedBudoBattleFloorId = budo.GetBudoFloorInfo()[1].floorId;
		Flow.EnterBuDoBattleFloor(budo.GetSelectedFloor(), ViewIndex.BUDO_BATTLE_TOURNAMENT_BRACKET);
		Until(() => ViewController.currentView is BuDoBattle_SelectTeam_View && ViewController.switchFlowStep == ViewController.SwitchFlowStep.STAND_BY);
		Team team = Game.runtimeData.user.teams[0];
		for (int i = 1; i < 5; i++) team.cards[i] = Game.runtimeData.user.inventory.GetCard(i + 1);   // the cards the name gave
		Game.SetCurrentSelectedHelper(budo.helpers[0], false);
		((BuDoBattle_SelectTeam_View)ViewController.currentView).OnEnterBattle(team, budo.helpers[0].helperCard);
		RoundTests.WaitForWave();
		Labyrinth.instance.DamageAllEnemy(100000f, Element.WATER, Labyrinth.LevelPlayerMonster[0]);
		RoundTests.WaitForWave(1);
		Labyrinth.instance.DamageAllEnemy(100000f, Element.WATER, Labyrinth.LevelPlayerMonster[0]);
		Until(() => ViewController.currentView != null && ViewController.currentView.viewIdentifier == ViewIndex.WORLDMAP_GAME_PLAY_RESULT);

		Assert.Contains("api/floor/budoenter", server.Requests);
		Assert.Equal(1, budo.GetBudoFloorInfo()[0].winCount);
		// the result's way back (BudoBattleManager.EnterBuDoBattleTournamentMainView): the bracket, whose Proceed takes
		// the lowest slot at one win, the data set's slot 2
		budo.EnterBuDoBattleTournamentMainView();
		Until(() => ViewController.currentView is BuDoBattle_Tournament_Bracket_View && ViewController.switchFlowStep == ViewController.SwitchFlowStep.STAND_BY);
		((BuDoBattle_Tournament_Bracket_View)ViewController.currentView).menuBtnRight.onTap();
		Until(() => ViewController.currentView is BuDoBattle_SelectTeam_View && ViewController.switchFlowStep == ViewController.SwitchFlowStep.STAND_BY);
		Assert.Equal(budo.GetBudoFloorInfo()[2].floorId, budo.selectedBudoBattleFloorId);

		Console.SetError(new StreamWriter(Console.OpenStandardError()) { AutoFlush = true });
		server.Dispose();
		typeof(BudoBattleManager).GetField("myInstance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
		Assert.False(logged.ToString().Contains("Exception"), logged.ToString());
	}

	// frames until done (replies come over the network: waited for in real time, as a loaded machine is slow)
	static void Until(Func<bool> done)
	{
		for (DateTime end = DateTime.Now.AddSeconds(60); DateTime.Now < end && !done(); ) UnityEngine.EngineHost.Step(0.02f);
		Assert.True(done());
	}
}
