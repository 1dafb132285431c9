/*
 * While on, moves the caster's attack onto its teammates: the caster's own attack is cancelled and
 * each other team member gains that attack times _addRatio. Both changes run through
 * PlayerData.managedAttributeChange via the on and off delegates, so ActivateToOn must store the
 * caster before they run.
 */
using UnityEngine;
using OBDEZA;
using System.Collections.Generic;

public class AddSelfAttackToOtherAttack_OnOff : OnOffActiveSkill {
	readonly float _addRatio;
	private PlayerMonsterInstance _playerMonster;
	
	public AddSelfAttackToOtherAttack_OnOff(float addRatio)
		: base(PlayerMonsterGetType.WHOLE_TEAM,null) {
		_addRatio = addRatio;
		onOffASGroup = OnOffASGroup.AddSelfAttackToOtherAttack_OnOff;
		
		activeSkillType = 1; 
		onIconIndex = IconIndex.ICON078;
	}
	
	#region ON/OFF skill
	protected override void ActivateToOn(PlayerMonsterInstance playerMonster) {
		_playerMonster= playerMonster;
		PlayerData.managedAttributeChange.Activate(ActivateToOnDelegate,ActivateToOffDelegate,1,this);
	}

	protected override void ActivateToOff() {
		PlayerData.managedAttributeChange.DeActivate(this);
	}
	#endregion
	
	#region add buff
	private void ActivateToOnDelegate(){
		var self_atk=_playerMonster.mData.mAttack;
		
		// Adding the negative of the current attack under this skill's key zeroes it, while
		// keeping it removable by that key.
		_playerMonster.mData.mAttackManager.Add(-self_atk,this);

		for(int index=0; index<Labyrinth.LevelPlayerMonster.Count; index++){
			if (Labyrinth.LevelPlayerMonster[index]!=_playerMonster) {
				Labyrinth.LevelPlayerMonster[index].mData.mAttackManager.Add(self_atk*_addRatio,this);
			}
		}
	}
	
	private void ActivateToOffDelegate(){
		// Removing this key from every member undoes both the caster's zeroing and the others'
		// bonus.
		for(int index=0; index<Labyrinth.LevelPlayerMonster.Count; index++){
			Labyrinth.LevelPlayerMonster[index].mData.mAttackManager.Remove(this);
		}
	}
	#endregion
}
