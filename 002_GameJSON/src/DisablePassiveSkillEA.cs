/*
 * Enemy attribute that shows a boss icon, switches off the player's passive skills when battle
 * begins, and switches them back on when the attribute is deactivated.
 */
using UnityEngine;

public class DisablePassiveSkillEA : PreEmptive_EA {
	public DisablePassiveSkillEA() {

	}
	
	protected override void SecondActivate(EnemyInstance enemyInstance) {
		enemyInstance.DisplayBossIcon(IconIndex.ICON084);
	}
	
	protected override void EnterBattleZoneFunction() {
		PassiveSkill2.DeactivatePassiveSkill();
		ReturnControlToPlayer();
	}

	protected override void SecondDeActivate() {
		PassiveSkill2.ReActivatePassiveSkill();
	}
}
