/*
 * While on, converts the caster's HP into team defence. Its HP multiplier is multiplied by zero,
 * max HP is re-initialised, and the team's defence gains the former effective HP times _addRatio.
 * Both changes are keyed by this skill, so ActivateToOff removes them and then repeats the same
 * refresh.
 */
using UnityEngine;
using OBDEZA;
using System.Collections.Generic;

public class AddSelfHPToDefence_OnOff : OnOffActiveSkill {
	readonly float _addRatio;
	private PlayerMonsterInstance _playerMonster;
	
	public AddSelfHPToDefence_OnOff(float addRatio)
		: base(PlayerMonsterGetType.WHOLE_TEAM,null) {
		_addRatio = addRatio;
		onOffASGroup = OnOffASGroup.AddSelfAttackToDefence_OnOff;
		
		activeSkillType = 1; 
		onIconIndex = IconIndex.ICON078;
	}
	
	#region ON/OFF skill
	protected override void ActivateToOn(PlayerMonsterInstance playerMonster) {
		_playerMonster= playerMonster;
		// Captured before the multiply below. For example, HP 1000 at multiplier 1.5 with ratio
		// 0.1 gives 1500 * 0.1 = 150 defence.
		float orml_hp = playerMonster.mData.mHP*playerMonster.mData.mHPMultiplier;
		playerMonster.mData.mHPMultiplierManager.Multiply(0f,this);//hp=0
		PlayerData.ReInitMaxHP();
		
		PlayerData.playerDenfenceManager.Add(orml_hp*_addRatio,this);
		
		Labyrinth.instance.ApplyEffectToPlayer(0f,false,false,null);
		Labyrinth.CalculateDisplayKiller();
	}

	protected override void ActivateToOff() {
		_playerMonster.mData.mHPMultiplierManager.Remove(this);
		PlayerData.playerDenfenceManager.Remove(this);
		
		PlayerData.ReInitMaxHP();
		Labyrinth.instance.ApplyEffectToPlayer(0f,false,false,null);
		Labyrinth.CalculateDisplayKiller();
	}
	#endregion
}
