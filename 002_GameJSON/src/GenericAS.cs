/*
 * Pairs a list of conditions by index with either nested active skills or skill outcomes,
 * whichever array the chosen constructor receives; the other array stays null, and Activate uses
 * that null to pick its path. CheckCanUse combines the conditions with OR or AND, depending on a
 * constructor flag.
 */
using System.Xml.XPath;
using UnityEngine;
using G = Gem;
using OBDEZA;

public class GenericAS : ActiveSkill {

	SkillCondition[] _skillConditions;
	SkillOutcome[] _skillOutcomes;
	ActiveSkill[] _activeSkills;
	bool _checkCanUseSCUseOR;
	public GenericAS(SkillCondition[] skillConditions, ActiveSkill[] activeSkills, bool checkCanUseSCUseOR = false){
		this._skillConditions = skillConditions;
		this._activeSkills = activeSkills;
		this._checkCanUseSCUseOR = checkCanUseSCUseOR;
		this._skillOutcomes = null;
	}

	public GenericAS(SkillCondition[] skillConditions, SkillOutcome[] skillOutcomes, bool checkCanUseSCUseOR = false){
		this._skillConditions = skillConditions;
		this._activeSkills = null;
		this._checkCanUseSCUseOR = checkCanUseSCUseOR;
		this._skillOutcomes = skillOutcomes;
	}

	public override bool CheckCanUse()
	{
		// OR mode: any null or valid condition allows use, and an empty list gives false. AND
		// mode: only a non-null invalid condition blocks, so a null or empty list gives true.
		if(_checkCanUseSCUseOR){
			for(int i = 0; i < _skillConditions.Length; i++ ){
				if(_skillConditions[i] == null || _skillConditions[i].IsValid()){
					return true;
				}
			}
			return false;
		}else{
			if(this._skillConditions != null){
				for(int i = 0; i < _skillConditions.Length; i++ ){
					if(_skillConditions[i] != null && !_skillConditions[i].IsValid()){
						return false;
					}
				}
			}
		
		}
		return true;
	}

	public override void Activate(PlayerMonsterInstance playerMonster)
	{
		if(_skillOutcomes == null){
			// With mismatched lengths Activate does nothing; with null conditions neither loop
			// runs, so no skill fires.
			if(_skillConditions != null && _skillConditions.Length != _activeSkills.Length)
				return;
			if(this._skillConditions != null){
				for(int i = 0; i < _skillConditions.Length; i++ ){
					// The condition is activated for this caster before IsValid is read, and only
					// a valid condition lets its paired skill run.
					_skillConditions[i].Activate(playerMonster);
					if(_skillConditions[i].IsValid()){
						_activeSkills[i].Activate(playerMonster);
					}
				}
			}
		}else{
			if(_skillConditions != null && _skillConditions.Length != _skillOutcomes.Length)
				return;
			if(this._skillConditions != null){
				for(int i = 0; i < _skillOutcomes.Length; i++ ){
					// Each outcome receives its paired condition and the caster, so the outcome
					// decides for itself whether the condition holds.
					_skillOutcomes[i].Activate(_skillConditions[i], playerMonster, false);
				}
			}
		}
	}
}
