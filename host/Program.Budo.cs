// A budo tournament floor: the bracket's prefab as the scene would hold it, and what the
// host prints of the bracket shown.
using System;
using System.Linq;
using UnityEngine;

public static class BudoBracket
{
	// The bracket's participants (ViewPrefabs.ARRAYS: sixteen, the slots of a bracket won in maxWinCount, 4, bouts):
	// each one's path holds the whole way from its slot to the top, seven points (BuDoParticipant's last vertex
	// count), a leg of 60 units each, blank.
	public static void Paths()
	{
		GameObject prefab = (GameObject)Resources.Load(ViewPrefabs.paths[ViewIndex.BUDO_BATTLE_TOURNAMENT_BRACKET], typeof(GameObject));
		foreach (BuDoParticipant participant in prefab.GetComponent<BuDoBattle_Tournament_Bracket_View>().participants)
		{
			participant.path.positionCount = 7;
			for (int i = 0; i < 7; i++) participant.path.SetPosition(i, new Vector3(60f * i, 0f, 0f));
		}
	}
}

// Prints the bracket as it is shown: the user's own slot (its name, its wins), the slots at the same wins (the bouts
// of the round; the lowest is the next opponent) and the right button's label; and the floor of the budo team screen.
public class BudoWatch
{
	string _shown;

	public void Check(int frame, Action<string> print)
	{
		BuDoBattle_SelectTeam_View teamScreen = ViewController.currentView as BuDoBattle_SelectTeam_View;   // (a view of an engine gone: none)
		if (teamScreen != null && ViewController.switchFlowStep == ViewController.SwitchFlowStep.STAND_BY)
		{
			Floor floor = BudoBattleManager.GetInstance().GetSelectedFloor();
			string team = "budo team screen: floor " + floor.floorId + " " + floor.name;
			if (team != _shown) print("frame " + frame + ": " + team);
			_shown = team;
			return;
		}
		BuDoBattle_Tournament_Bracket_View bracket = ViewController.currentView as BuDoBattle_Tournament_Bracket_View;
		if (bracket == null || ViewController.switchFlowStep != ViewController.SwitchFlowStep.STAND_BY) { _shown = null; return; }
		BuDoParticipant own = bracket.participants[0];
		string shown = "bracket: " + (own._buDoFloorInfo == null ? "(no name) " : own.displayTitle_TC.Text + " " + own.winCount + " wins; at "
			+ own.winCount + " wins: " + string.Join(", ", bracket.participants.Skip(1).Where(p => p._buDoFloorInfo != null && p.winCount == own.winCount)
			.Select(p => p.displayTitle_TC.Text)) + " ") + "[" + bracket.menuBtnRight_TC.Text + "]";
		if (shown != _shown) print("frame " + frame + ": " + shown);
		_shown = shown;
	}
}
