/*
 * On activation, gives the party monsters that match the skill's card IDs an attack bonus and an
 * HP increase. It then hooks the player-attack event so that each attack has a 25% chance to
 * double the strike of the monsters from GetValidPlayerMonster. The multipliers come from
 * seven-entry arrays picked by _numActivatedMonsters, and DeActivate unhooks the handler.
 */
using UnityEngine;

public class AddIDAttackCriticalHPPS : PartySkill {
	float[] _attackPercent;
	float[] _hpPercent;
	bool _nonRepeatID;
	PlayerMonsterInstance[] validPlayerMonsters;
	
	public AddIDAttackCriticalHPPS(float attackPercent, float hpPercent, bool nonRepeatID = false) {
		_attackPercent = new float[7]; _hpPercent = new float[7];
		for (int i = 0; i < 7; i++) {
			_attackPercent[i] = attackPercent; _hpPercent[i] = hpPercent;
		}
		_nonRepeatID = nonRepeatID;
	}
	
	protected override void _Activate() {
		
		// With _nonRepeatID, each entry drops the first later entry with the same ID, which
		// changes _cardIDs in place.
		if (_nonRepeatID) {
			for (int i = 0; i < _cardIDs.Count; i++) {
				for (int j = i + 1; j < _cardIDs.Count; j++) {
					if (_cardIDs[i] == _cardIDs[j]) {
						_cardIDs.RemoveAt(j);
						break;
					}
				}
			}
		}

		for (int i = 0; i < _cardIDs.Count; i++) {
			for (int j = 0; j < Labyrinth.LevelPlayerMonster.Count; j++) {
				if (_cardIDs[i] == Labyrinth.LevelPlayerMonster[j].mData.mData.cardId) {
					Labyrinth.LevelPlayerMonster[j].mData.mAttackManager.Add(
						Labyrinth.LevelPlayerMonster[j].mData.mOriAttack * (_attackPercent[_numActivatedMonsters] - 1), this);
					Labyrinth.LevelPlayerMonster[j].mData.mHP += (Labyrinth.LevelPlayerMonster[j].mData.mOriHP * 
					                                              (_hpPercent[_numActivatedMonsters] - 1));
					// Stopping at the first match means each ID boosts at most one monster; for
					// example, hpPercent 1.2 on mOriHP 2000 adds 400 directly to mHP.
					break;
				}
			}
		}
		// Removing the handler before adding it stops a repeated activation from subscribing it
		// twice.
		SkillInstance.performPlayerAttackEvent -= PerformPlayerAttackFunc;
		SkillInstance.performPlayerAttackEvent += PerformPlayerAttackFunc;
		validPlayerMonsters = GetValidPlayerMonster(_cardIDs);
	}
	
	public override void DeActivate() {
		SkillInstance.performPlayerAttackEvent -= PerformPlayerAttackFunc;
	}
	
	void PerformPlayerAttackFunc() {
		bool useSkill = false;
		if (RandLib.Range(0f, 1f) < 0.25f) {
			for (int i = 0; i < validPlayerMonsters.Length; i++) {
				if (validPlayerMonsters[i].mData.mAimPower > 0.1f) {
					validPlayerMonsters[i].mData.mAimPower *= 2;
					validPlayerMonsters[i].JumpDigital();
					useSkill = true;
				}				
			}
		}
		if (useSkill) {
			Labyrinth.delayPlayerAttack = true;
		}
	}
}
