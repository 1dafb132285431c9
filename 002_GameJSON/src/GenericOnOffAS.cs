/*
 * A configurable on/off skill built from parallel condition and outcome arrays. Turning on
 * activates each non-null outcome with the condition at the same index and the caster, and turning
 * off deactivates them. CheckCanUse consults an optional delegate, then the player status for a
 * non-trivial grouping, then the base rules. Save and Load walk the arrays in the same order,
 * writing each condition before its outcome, so both sides must see identical arrays.
 */
using UnityEngine;
using OBDEZA;

public class GenericOnOffAS : OnOffActiveSkill {
	
	/// <summary>
	/// Read at every index used for _skillOutcome, so it must be at least as long as that array.
	/// </summary>
	private SkillCondition[] _skillCondition;
	private SkillOutcome[] _skillOutcome;
	private BoolDelegate _checkCanUseDelegate;
	
	int[] _grouping;
	
	public GenericOnOffAS(PlayerMonsterGetType type, int[] args, IconIndex iconIndex,int[] grouping, 
		SkillCondition[] skillCondition,SkillOutcome[] skillOutcome,
		OnOffASGroup group= OnOffASGroup.DropHeartToDropOtherOnOffAS, 
		bool canOffAnyTime = false,ActiveSkill offActiveSkill= null,BoolDelegate checkCanUseDelegate=null
	):base(type,args) {
		
		
		_skillCondition = skillCondition;
		_skillOutcome = skillOutcome;
		_grouping = grouping;
		
		onIconIndex = iconIndex;

		activeSkillType = 1;
		onOffASGroup = group;
		this.canOffAnyTime = canOffAnyTime;
		_offActiveSkill=offActiveSkill;

		_checkCanUseDelegate = checkCanUseDelegate;
	}

	public override bool CheckCanUse() {
		if (_checkCanUseDelegate!=null && !_checkCanUseDelegate()) {
			return false;
		}
		
		
		// A null, empty or single-zero grouping means no status restriction. For example, {0} goes
		// straight to the base check, while {2} must also pass Status.CanUseThisPlayerStatus.
		if (_grouping == null||_grouping.Length==0||(_grouping.Length==1&&_grouping[0]==0) ) {
			return base.CheckCanUse();
		}
		return Status.CanUseThisPlayerStatus(_grouping)&&base.CheckCanUse();
	}

	#region ON/OFF skill
	
	protected override void ActivateToOn(PlayerMonsterInstance playerMonster) {
		Set(playerMonster);
		SetOri(playerMonster);
		
		if (_skillOutcome!=null) {
			for(int i=0;i<_skillOutcome.Length;i++){
				if (_skillOutcome[i]!=null) {
					_skillOutcome[i].Activate(_skillCondition[i],playerMonster);
				}
			}
		}
	}

	protected override void ActivateToOff() {
		if (_skillOutcome!=null) {
			for(int i=0;i<_skillOutcome.Length;i++){
				if (_skillOutcome[i]!=null) {
					_skillOutcome[i].DeActivate();
				}
			}
		}
	}
	
	#endregion
	
	public override void _Save(int[] _intArray, ref int _intArrayCounter) {
		if (_skillOutcome!=null) {
			for(int i=0;i<_skillOutcome.Length;i++){
				if (_skillOutcome[i]!=null) {
					// A null condition writes nothing, so the saved layout depends on which
					// entries are set; _Load skips the same entries.
					if (_skillCondition[i]!=null) {
						_skillCondition[i].Save(_intArray, ref _intArrayCounter);
					}
					_skillOutcome[i].Save(_intArray, ref _intArrayCounter);
				}
			}
		}
		
	}
	
	public override void _Load(int[] _intArray, ref int _intArrayCounter) {
		if (_skillOutcome!=null) {
			for(int i=0;i<_skillOutcome.Length;i++){
				if (_skillOutcome[i]!=null) {
					if (_skillCondition[i]!=null) {
						_skillCondition[i].Load(_intArray, ref _intArrayCounter);
					}
					_skillOutcome[i].Load(_intArray, ref _intArrayCounter);
				}
			}
		}
	}
}
