// The party event: logged in as the program does (the login gives the user's party group), party mode
// entered as its shortcut enters it, a party floor reached by the screens' taps with a helper, and its first wave won
// by a move: the wave's score goes to the server ("floor/party/wave") and the user's group has it.
using System;
using System.IO;
using System.Linq;
using GameServer;
using Xunit;

public class PartyModeTests
{
	[Fact]
	public void WonWaveScoresForTheUsersGroup()
	{
		Environment.SetEnvironmentVariable("GAME_PREFS_DIR", Path.Combine(Path.GetTempPath(), "party-test-" + Guid.NewGuid().ToString("N")));
		StringWriter logged = new StringWriter();
		Console.SetError(logged);
		LocalGameServer server = LocalGameServer.Start();
		server.SetData("waves", "4|101|1", "4|105|1");   // the party floor: one enemy a wave, the first falls to one combo
		BattleStartTests.Login(server);
		PartyModeManager.GetInstance().EnterPartyModeMainView();   // the shortcut's tap (ShortcutButton, "PartyModeSprite")
		Show(ViewIndex.PARTY_MODE_MAIN);
		Tap("leftButton", ViewIndex.PARTY_MODE_FLOOR_SELECT);
		Tap("Party Floor", ViewIndex.PARTY_MODE_SELECT_TEAM);
		Tap("CachedCardIcon - 1", ViewIndex.PARTY_MODE_SELECT_HELPER);   // the team's helper slot
		Tap("Rin", ViewIndex.PARTY_MODE_SELECT_HELPER);
		Tap("MENU_39", ViewIndex.PARTY_MODE_SELECT_TEAM);   // the helper chosen: back to the team, which keeps it
		Program.Command("tap MENU_21", _ => { });
		RoundTests.WaitForWave();
		RoundTests.Move();
		RoundTests.WaitForWave(1);
		PartyModeManager party = PartyModeManager.GetInstance();
		// the reply comes over the network: waited for in real time, as a loaded machine is slow
		for (DateTime end = DateTime.Now.AddSeconds(60); DateTime.Now < end && party.partyGpList[0].score == 0; ) UnityEngine.EngineHost.Step(0.02f);

		Assert.Contains("api/floor/party/wave", server.Requests);
		Assert.Equal(1, party.partyGpId);   // the first user's group (LocalGameServer.Party.cs)
		// the data set's wave score 1000 with the group's bonus of 10%: 1100, in the group's score and on the battle's HUD
		Assert.Equal(1100, party.partyGpList.Single(g => g.gpId == 1).score);
		Assert.Equal("1100", party.gameplayDisplayTextList[0].text);
		Console.SetError(new StreamWriter(Console.OpenStandardError()) { AutoFlush = true });
		server.Dispose();
		Assert.False(logged.ToString().Contains("Exception"), logged.ToString());
	}

	// A tap as the host takes it, then the frames until view stands (in real time: leaving the team screen saves the teams).
	static void Tap(string name, ViewIndex view)
	{
		Program.Command("tap " + name, _ => { });
		Show(view);
	}

	static void Show(ViewIndex view)
	{
		for (DateTime end = DateTime.Now.AddSeconds(60); DateTime.Now < end && !(ViewController.currentView != null
			&& ViewController.currentView.viewIdentifier == view && ViewController.switchFlowStep == ViewController.SwitchFlowStep.STAND_BY); )
			UnityEngine.EngineHost.Step(0.02f);
		Assert.Equal(view, ViewController.currentView.viewIdentifier);
	}
}
