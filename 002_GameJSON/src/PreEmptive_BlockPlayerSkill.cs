/*
 * Pre-emptive enemy attribute that, on entering battle, blocks skills for a number of rounds (2 by
 * default) on either a chosen set of player monsters or every monster in the level, then returns
 * control.
 */
using UnityEngine;

public class PreEmptive_BlockPlayerSkill : PreEmptive_EA {
	readonly GetPlayersObj _getPlayersObj;
	readonly int _round;
	
	public PreEmptive_BlockPlayerSkill(GetPlayersObj getPlayersObj=null, int round=2) {
		_getPlayersObj = getPlayersObj;
		_round = round;
	}
	
	protected override void SecondActivate(EnemyInstance enemyInstance) {
		enemyInstance.DisplayBossIcon(IconIndex.ICON102);
	}

	protected override void EnterBattleZoneFunction() {
		PlayerMonsterInstance[] players;
		// With no selector given, every monster in the level is blocked.
		if (_getPlayersObj != null) {
			players = _getPlayersObj.Value;
		}
		else {
			players = Labyrinth.LevelPlayerMonster.ToArray();
		}
		for (int i=0; i<players.Length; i++) {
			players[i].AddBlock(_round, true);
		}
		ReturnControlToPlayer();
	}
}
