/*
 * A whole-team on/off skill that, on switch-on, resolves the team members matching each stored
 * type and argument pair, then hands an on/off delegate pair to the managed attribute change
 * system. The on delegate adds the negation of each target's recover value under this skill's key
 * and registers ChangeTimeFunc to lengthen the puzzle countdown. The off delegate removes those
 * keyed entries and the time function. Switching off only calls DeActivate(this) and leaves the
 * undo to that system.
 */
using System.Collections.Generic;
using UnityEngine;

public class OneMonsterTypeAttackUpOnOffAS : OnOffActiveSkill {

	float _timeBarCountDownTime;
	/// <summary>
	/// These are parallel lists: entry i of _typeList goes with entry i of _argsList, and the
	/// constructor adds one pair.
	/// </summary>
	List<PlayerMonsterGetType> _typeList = new List<PlayerMonsterGetType>();
	List<int []> _argsList = new List<int[]>();
	List<float> _increasePercentList = new List<float>();
	List<PlayerMonsterInstance []> availablePlayerMonsterInstanceList = new List<PlayerMonsterInstance []>();
	List<PlayerMonsterInstance []> oriAvailablePlayerMonsterInstanceList = new List<PlayerMonsterInstance []>();
	
	public OneMonsterTypeAttackUpOnOffAS(PlayerMonsterGetType type, int [] args, float timeBarCountDownTime=1f) : base(PlayerMonsterGetType.WHOLE_TEAM,null){
		_typeList.Add(type);
		_argsList.Add(args);
		_timeBarCountDownTime = timeBarCountDownTime;
		onIconIndex = IconIndex.ICON240;
		activeSkillType = 1;
		onOffASGroup = OnOffActiveSkill.OnOffASGroup.IncreaseMoveGemTimeOnOffAS;
	}

	public override bool CheckCanUse(){
		return true;
	}
	
	/// <summary>
	/// It builds a new list on each call, so repeated switch-ons do not pile up old targets.
	/// </summary>
	protected void Set(PlayerMonsterInstance playerMonsterInstance){
		availablePlayerMonsterInstanceList = new List<PlayerMonsterInstance []>();
		for(int i = 0; i < _typeList.Count; i++){
			availablePlayerMonsterInstanceList.Add(SkillInstance.GetPlayerMonstersByType(_typeList[i], _argsList[i], playerMonsterInstance, GetPlayersOption.None));
		}
	}
	
	protected void SetOri(PlayerMonsterInstance playerMonsterInstance){
		oriAvailablePlayerMonsterInstanceList = new List<PlayerMonsterInstance []>();
		for(int i = 0; i < _typeList.Count; i++){
			oriAvailablePlayerMonsterInstanceList.Add(SkillInstance.GetPlayerMonstersByType(_typeList[i], _argsList[i], playerMonsterInstance, GetPlayersOption.None));
		}
	}
	
	protected override void ActivateToOn(PlayerMonsterInstance playerMonster) {
		Set(playerMonster);
		SetOri(playerMonster);
		PlayerData.managedAttributeChange.Activate(ActivateToOnDelegate, ActivateToOffDelegate, 0, this);
	}
	
	protected override void ActivateToOff() {
		PlayerData.managedAttributeChange.DeActivate(this);
	}
	
	void ActivateToOnDelegate(){
		OBDEZA.MFloatParam [] recoverFloat = new OBDEZA.MFloatParam[Labyrinth.LevelPlayerMonster.Count];
		for(int i = 0; i < availablePlayerMonsterInstance.Length; i++){
			recoverFloat[i] = new OBDEZA.MFloatParam();
			// Example: a value of 300 is read and -300 is added under this skill's key, which
			// Remove(this) in the off delegate takes back.
			recoverFloat[i].Value = availablePlayerMonsterInstance[i].mData.mRecoverManager.GetIgnoringAbsValKeyValue();
			availablePlayerMonsterInstance[i].mData.mRecoverManager.Add(-recoverFloat[i].Value, this);
		}
		Puzzle.AddChangePuzzleTimeFunc(ChangeTimeFunc, -99);
	}
	
	void ActivateToOffDelegate(){
		for(int i = 0; i < availablePlayerMonsterInstance.Length; i++){
			availablePlayerMonsterInstance[i].mData.mRecoverManager.Remove(this);
		}
		Puzzle.RemoveChangePuzzleTimeFunc(ChangeTimeFunc);
	}

	void ChangeTimeFunc(){
		// The change is additive per call: with the default of 1, each call adds 1 to
		// timeBarCountDownTime.
		Puzzle.protectedData.timeBarCountDownTime += _timeBarCountDownTime;
	}

}
