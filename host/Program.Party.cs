// The party event: what the host prints of it. On the party main screen, the user's group and
// each group's score and battles as the screen shows them; in a party battle, the wave's score, the floor's total and
// the groups' scores (its HUD's digits) as they change; on the result screen, its party scores (the floor's total, then
// each group's).
using System;
using System.Linq;
using UnityEngine;

public class PartyWatch
{
	View _main;
	string _battle, _result;

	public void Check(int frame, Action<string> print)
	{
		PartyModeManager party = PartyModeManager.GetInstance();
		PartyMode_Main_View main = ViewController.currentView as PartyMode_Main_View;
		if (main != null && !ReferenceEquals(main, _main) && ViewController.switchFlowStep == ViewController.SwitchFlowStep.STAND_BY)
		{
			_main = main;
			print("frame " + frame + ": party: my group " + party.partyGpId + " (" + (party.partyGpId > 0 ? party.myTeamColor.ToString() : "none") + "), groups"
				+ string.Concat(Enumerable.Range(0, party.partyGpList.Count).Select(i => " " + party.partyGpList[i].gpId + ": score "
					+ main.teamScores_TC[i].Text + " (" + main.teamRemainingBattle_TC[i].Text + ")")));
		}
		if (main == null) _main = null;
		WorldMap_GamePlayResult_Panel_Result panel = ViewController.currentView == null ? null
			: ViewController.currentView.GetComponentInChildren<WorldMap_GamePlayResult_Panel_Result>();
		string result = panel == null || !party.isPartyModeGamePlay || string.IsNullOrEmpty(panel.modeResult_TC.Text) ? null
			: "party result: " + string.Join(" / ", panel.modeResult_TC.Text.Split('\n', StringSplitOptions.RemoveEmptyEntries).Select(l => l.Trim()));
		if (result != null && result != _result) print("frame " + frame + ": " + result);
		_result = result;
		if (Labyrinth.instance == null || !party.isPartyModeGamePlay || party.gameplayDisplayTextList.Count == 0)
		{
			_battle = null;
			return;
		}
		string battle = "party battle: wave score " + party.waveScore + ", floor total " + party.totalGameplayScore + "; groups"
			+ string.Concat(party.gameplayDisplayTextList.Take(party.partyGpList.Count).Select((text, i) => " " + party.partyGpList[i].gpId + ": " + text.text));
		if (battle != _battle) print("frame " + frame + ": " + battle);
		_battle = battle;
	}
}
