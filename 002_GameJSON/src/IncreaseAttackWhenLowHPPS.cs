/*
 * During a player attack, scales every party monster's attack power by a multiplier that grows as
 * the player's HP drops. The maximum multiplier is chosen by _numActivatedMonsters at activation
 * and applies in full at or below 10% HP.
 */
using UnityEngine;

public class IncreaseAttackWhenLowHPPS : PartySkill {
	OBDEZA.MFloatParam[] _maxDamagePercent = new OBDEZA.MFloatParam[7];
	OBDEZA.MFloatParam _edamagePercent       = new OBDEZA.MFloatParam();
	
	float damagePercent
	{
		get{
			return _edamagePercent.Value;
		}
		set{
			_edamagePercent.Value = value;
		}
	}	
	
	public IncreaseAttackWhenLowHPPS(float maxDamagePercent2, float maxDamagePercent3, float maxDamagePercent4, float maxDamagePercent5, float maxDamagePercent6) {
		for (int i = 0; i < _maxDamagePercent.Length; i++) {
			_maxDamagePercent[i] = new OBDEZA.MFloatParam();
		}
		_maxDamagePercent[2].Value = maxDamagePercent2;
		_maxDamagePercent[3].Value = maxDamagePercent3;
		_maxDamagePercent[4].Value = maxDamagePercent4;
		_maxDamagePercent[5].Value = maxDamagePercent5;
		_maxDamagePercent[6].Value = maxDamagePercent6;
	}
	
	protected override void _Activate() {
		damagePercent = _maxDamagePercent[_numActivatedMonsters].Value;
		SkillInstance.performPlayerAttackEvent += PerformPlayerAttackFunc;
	}
	
	public override void DeActivate() {
	}
	
	void PerformPlayerAttackFunc() {
		// At full HP nothing happens; any lower HP sets delayPlayerAttack even if no monster has
		// power.
		if (PlayerData.mCurrentHP == PlayerData.mMaxHP) {
			return;
		}
		Labyrinth.delayPlayerAttack = true;
		if (PlayerData.mCurrentHP <= PlayerData.mMaxHP * 0.1f) {
			for (int i = 0; i < Labyrinth.LevelPlayerMonster.Count; i++) {
				if (Labyrinth.LevelPlayerMonster[i].mData.mAimPower > 0) {
					Labyrinth.LevelPlayerMonster[i].mData.mAimPower *= damagePercent;
					Labyrinth.LevelPlayerMonster[i].JumpDigital();
				}
			}
		}
		else {
			// relativeHP goes from 0 at full HP to 1 at 10% HP. For example, max HP 1000 and
			// current HP 550 give 0.5, and 0.5^6 = 0.015625, so with damagePercent 3 the power is
			// multiplied by 1.03125.
			float relativeHP = 1 - (PlayerData.mCurrentHP - PlayerData.mMaxHP * 0.1f) / (PlayerData.mMaxHP * 0.9f);
			for (int i = 0; i < Labyrinth.LevelPlayerMonster.Count; i++) {
				if (Labyrinth.LevelPlayerMonster[i].mData.mAimPower > 0) {
					Labyrinth.LevelPlayerMonster[i].mData.mAimPower *= (1 + Mathf.Pow(relativeHP, 6) * (damagePercent - 1));
					Labyrinth.LevelPlayerMonster[i].JumpDigital();
				}
			}
		}	
	}
}
