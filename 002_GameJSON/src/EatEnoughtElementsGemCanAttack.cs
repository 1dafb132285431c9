/*
 * Enemy attribute that caps each hit on its enemy at 1 damage until enough gems of the listed
 * element values have been eaten in the current round. Gem-eat events add to per-element counters.
 * A defence circle effect is shown when gem moving starts and is removed once the goal is met. The
 * end of a whole round clears both the counters and the circle.
 */
using System.Collections.Generic;
using UnityEngine;

public class EatEnoughtElementsGemCanAttack : NewEnemyAttribute {
	GameObject defenceEffect;
	DefenceMagicCycle  defenceMC;
	OBDEZA.MIntArray _element;
	OBDEZA.MIntArray _eatGemTarget;
	OBDEZA.MIntArray _eatGemCount;
	int _effectLv;
	bool _isAnd;
	
	/// <summary>
	/// Counters are sized from element, and eatGemTarget is read at the same positions, so it needs
	/// at least as many entries. isAnd requires every target to be met; otherwise any single target
	/// is enough.
	/// </summary>
	public EatEnoughtElementsGemCanAttack(int[] element, int[] eatGemTarget, int effectLv=1, bool isAnd=false) {
		_element = new OBDEZA.MIntArray(element);
		_eatGemTarget = new OBDEZA.MIntArray(eatGemTarget);
		_eatGemCount = new OBDEZA.MIntArray(element.Length);
		for (int i=0; i<_element.Count; i++) {
			_eatGemCount[i] = 0;
		}
		_effectLv = effectLv;
		_isAnd = isAnd;
	}
	
	protected override void _Activate() {
		// Element values 1 to 6 each show their own icon; any other value shows none.
		foreach (int ele in _element) {
			switch(ele) {
			case 1:
				_enemyInstance.DisplayBossIcon(IconIndex.ICON047);
				break;
			case 2:
				_enemyInstance.DisplayBossIcon(IconIndex.ICON046);
				break;
			case 3:	
				_enemyInstance.DisplayBossIcon(IconIndex.ICON048);
				break;
			case 4:
				_enemyInstance.DisplayBossIcon(IconIndex.ICON049);
				break;
			case 5:
				_enemyInstance.DisplayBossIcon(IconIndex.ICON050);
				break;
			case 6:
				_enemyInstance.DisplayBossIcon(IconIndex.ICON145);
				break;
			}
		}
		// These four subscriptions are undone one for one in _DeActivate.
		SkillInstance.alterToEnemyDamageAfterDefenceEvent += _theFunction;
		SkillInstance.eatComboEvent += CountEatGem;
		SkillInstance.endWholeRoundEvent += Reset;
		SkillInstance.startMoveGemEvent += InitEffect;
		defenceEffect = Instantiate(Resources.Load("DefenceMagicCycle/DefenceMagicCycle1"), _enemyInstance.effectPos, _enemyInstance.monsterFaceT.rotation) as GameObject;
		defenceMC = defenceEffect.GetComponent<DefenceMagicCycle>();
		defenceMC.transform.Translate(0,0,-0.2f);
		// The circle is scaled to a quarter of the monster's height portion on each axis.
		defenceMC.transform.localScale = new Vector3(_enemyInstance.mData.heightPortion/4, _enemyInstance.mData.heightPortion/4, _enemyInstance.mData.heightPortion/4);
		defenceMC.Init(3, 0);
	}

	protected override void _DeActivate() {
		SkillInstance.alterToEnemyDamageAfterDefenceEvent -= _theFunction;
		SkillInstance.eatComboEvent -= CountEatGem;
		SkillInstance.endWholeRoundEvent -= Reset;
		SkillInstance.startMoveGemEvent -= InitEffect;
		Destroy(defenceEffect, 1);
	}
	
	/// <summary>
	/// Runs for every damage calculation but only changes hits on this attribute's own enemy; if
	/// that enemy is gone, the attribute deactivates itself.
	/// </summary>
	void _theFunction(PlayerMonsterInstance attacker, ref float damage, ref float oldDamage, int element, EnemyInstance enemyInstance, bool isTesting=false, int attackType=-1) {
		if (_enemyInstance == null) {
			DeActivate();
			return;
		}
		if (_enemyInstance == enemyInstance) {
			if (_isAnd) {
				for (int i=0; i<_eatGemCount.Length; i++) {
					if (_eatGemCount[i] < _eatGemTarget[i]) {
						// Both values drop to 1 only when either is above 1, so hits already at or
						// below 1 are left as they are.
						if (damage > 1 || oldDamage > 1) {
							oldDamage = damage = 1;
						}
					}
				}
			}
			else {
				// Stays true only while no element has reached its target. For example, with
				// targets {5,5} and counts {6,0}, this branch lets full damage through, while the
				// isAnd branch still caps it because 0 < 5.
				bool allEnough = true;
				for (int i=0; i<_eatGemCount.Length; i++) {
					if (_eatGemCount[i] >= _eatGemTarget[i]) {
						allEnough = false;
					}
				}
				if (allEnough) {
					if (damage > 1 || oldDamage > 1) {
						oldDamage = damage = 1;
					}
				}
			}
		}
	}
	
	void InitEffect() {
		defenceMC.Display(-1);	
	}
	
	void CountEatGem(int numEaten, int numEatenLv2, int element, Vector3 pos, PuzzleGem[] eatenGem, ref float percent, ref float additonalPercentToMagnitude) {
		for (int i=0; i<_element.Length; i++) {
			if (_element[i] == element) {
				// A repeated element value in the list makes the same eaten gems count toward each
				// matching position.
				_eatGemCount[i] += numEaten;
				if (_isAnd==false && _eatGemCount[i] >= _eatGemTarget[i]) {
					defenceMC.Remove(0);
				}
			}
		}
		if (_isAnd) {
			bool isAllEnough = true;
			for (int i=0; i<_eatGemCount.Length; i++) {
				if (_eatGemCount[i] < _eatGemTarget[i]) {
					isAllEnough = false;
				}
			}
			if (isAllEnough) {
				defenceMC.Remove(0);
			}
		}
	}
	
	/// <summary>
	/// Called at the end of each whole round, so progress never carries over between rounds.
	/// </summary>
	void Reset() {
		for (int i=0; i<_eatGemCount.Length; i++) {
			_eatGemCount[i] = 0;
		}
		defenceMC.Remove(0);
	}
}
