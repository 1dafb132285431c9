/*
 * While on, cancels recovery for each available team member and lengthens the gem-moving time bar
 * by _timeBarCountDownTime. Both changes run through PlayerData.managedAttributeChange via the on
 * and off delegates, so the recovery offset and the time function are added and removed together.
 * CheckCanUse always returns true.
 */
using UnityEngine;
using OBDEZA;
using System.Collections.Generic;

public class IncreaseMoveGemTimeOnOffAS : OnOffActiveSkill {
	private float _timeBarCountDownTime;
	public IncreaseMoveGemTimeOnOffAS(PlayerMonsterGetType type=PlayerMonsterGetType.WHOLE_TEAM, 
		int[] args=null,float timeBarCountDownTime=1f):base(type,args) {
		
		onIconIndex = IconIndex.ICON240;
		activeSkillType = 1;
		onOffASGroup = OnOffASGroup.IncreaseMoveGemTimeOnOffAS;
		_timeBarCountDownTime = timeBarCountDownTime;
	}
	
	public override bool CheckCanUse() {
		return true;
	}

	protected override void ActivateToOn(PlayerMonsterInstance playerMonster) {
		Set(playerMonster);
		SetOri(playerMonster);
		
		PlayerData.managedAttributeChange.Activate(ActivateToOnDelegate,ActivateToOffDelegate,0,this);
	}

	protected override void ActivateToOff() {
		PlayerData.managedAttributeChange.DeActivate(this);
	}

	private void ActivateToOnDelegate() {
		MFloatParam[] values = new MFloatParam[Labyrinth.LevelPlayerMonster.Count];
		for (int index = 0; index < availablePlayerMonsterInstance.Length; index++) {
			values[index]=new MFloatParam();
			// Subtracting the current value under this key cancels recovery; for example, 300 gets
			// -300 and becomes 0, and Remove(this) restores it.
			values[index].Value=availablePlayerMonsterInstance[index].mData.mRecoverManager.GetIgnoringAbsValKeyValue();
			
			availablePlayerMonsterInstance[index].mData.mRecoverManager.Add(-values[index].Value,this);
		}
		
		// Registered at -99; each call of ChangeTimeFunc adds the bonus to
		// Puzzle.protectedData.timeBarCountDownTime.
		Puzzle.AddChangePuzzleTimeFunc(ChangeTimeFunc,-99);
		
	}

	private void ActivateToOffDelegate() {
		for (int index = 0; index < availablePlayerMonsterInstance.Length; index++) {
			availablePlayerMonsterInstance[index].mData.mRecoverManager.Remove(this);
		}
		
		Puzzle.RemoveChangePuzzleTimeFunc(ChangeTimeFunc);
	}

	private void ChangeTimeFunc() {
		Puzzle.protectedData.timeBarCountDownTime+=_timeBarCountDownTime;
	}
}
