/*
 * Deals an extra hit to every visible enemy after a player attack, sized as a fraction of the
 * whole team's summed final aim power. Activate picks an optional effect prefab and subscribes to
 * the enemy-damage-finished and end-of-round events; DeActivate undoes both and removes any
 * spawned effect. Each trigger claims a queue slot, stretches the shared delay, blocks the round
 * end briefly and starts a coroutine that shows the effect and applies the damage. Save and the
 * loading constructor share one field order.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using OBDEZA;

public class AddExtraFullAttackByTotalAttackStatus : PlayerStatus
{
	MFloatParam _e_damagePercent = new MFloatParam ();
	/// <summary>
	/// Slot this status took in the shared extra-attack order on its last trigger; it staggers
	/// every wait below.
	/// </summary>
	MIntParam _eextraAttackQueue = new MIntParam();
	MIntParam _e_effectType = new MIntParam (0);
	readonly int _element;
	float _damagePercent { get { return _e_damagePercent.Value; } set { _e_damagePercent.Value = value; } }
	int extraAttackQueue { get { return _eextraAttackQueue.Value; } set { _eextraAttackQueue.Value = value; } }
	int _effectType { get { return _e_effectType.Value; } set { _e_effectType.Value = value; } }
	PlayerMonsterInstance _caster;
	bool _considerDefence;
	bool _ignoreElement;

	public AddExtraFullAttackByTotalAttackStatus (PlayerMonsterInstance caster, IconIndex iconIndex, int numOfTurn, int id, float damagePercent, int element, bool considerDefence = true, bool ignoreElement = true, int effectType = 0)
	{
		_damagePercent = damagePercent;
		_considerDefence = considerDefence;
		_ignoreElement = ignoreElement;
		_caster = caster;
		this.id = id;
		this.turnLeft = numOfTurn;
		this.iconIndex = iconIndex;
		_element = element;
		grouping = new int[ ] { 126 };
		_effectType = effectType;

	}


	/// <summary>
	/// Reads fields in Save's order starting at the caster index, so the leading 79 written by Save
	/// must already be consumed; the percent comes back as stored/10000, e.g. 12500 gives 1.25.
	/// </summary>
	public AddExtraFullAttackByTotalAttackStatus(int[] saveArray, ref int saveArrayCounter){
		_caster = Labyrinth.LevelPlayerMonster [saveArray [saveArrayCounter++]];
		turnLeft = saveArray [saveArrayCounter++];
		id = saveArray [saveArrayCounter++];
		_element = saveArray[saveArrayCounter++];
		_considerDefence = saveArray [saveArrayCounter++] == 1;
		_ignoreElement = saveArray [saveArrayCounter++] == 1;
		_damagePercent = saveArray [saveArrayCounter++]/10000f;
		iconIndex = (IconIndex)saveArray [saveArrayCounter++];
		_effectType = saveArray [saveArrayCounter++];
	}

	GameObject effect;
	Object effect_Prefab;
	float delayTime;

	public override void Activate(){
		// For type 0 or any unknown type a prefab is loaded only when id is 948; otherwise
		// effect_Prefab stays null and the attack lands with no visual.
		switch(_effectType){
		case 0:
		default:
			if (id == 948){
				effect_Prefab = Resources.Load ("Fire2_AllAttack/Fire2_AllAttack");
				delayTime = 0.5f;
			}
			break;
		case 1:
			effect_Prefab = Resources.Load ("IceAttack/IceAttack_Water_All");
			delayTime = 0.3f;
			break;
		}

		AudioController.sfx.Play (Sound1.instance.LoadSound1 (Sound1.Sound1AudioClip.explodeGem),true,false);
		SkillInstance.finishDamageEnemyEvent += new VoidDelegateRefFloat (_functionCalledAfterPlayerAttack);
		SkillInstance.endWholeRoundEvent += new VoidDelegate (EndWholeRoundFunc);
	}

	public override void DeActivate()
	{
		DestroyEffect();
		// Removing a newly created delegate works because delegate equality compares target and
		// method.
		SkillInstance.finishDamageEnemyEvent -= new VoidDelegateRefFloat (_functionCalledAfterPlayerAttack);
		SkillInstance.endWholeRoundEvent -= new VoidDelegate (EndWholeRoundFunc);
	}

	void _functionCalledAfterPlayerAttack (ref float delayTime)
	{
		float totalDamage = 0f;
		foreach (PlayerMonsterInstance pmi in Labyrinth.LevelPlayerMonster) {
			totalDamage += pmi.mData.mFinalAimPower;
		}

		if(totalDamage > 0){
			// Post-increment hands out the current counter value, so three such statuses get slots
			// 0, 1 and 2, and slot 2 raises the caller's delay to at least 1.0 s (0.6 + 2 × 0.2).
			extraAttackQueue = Labyrinth.extraAttackNum++;
			if (delayTime < 0.6f + extraAttackQueue*0.2f){
				delayTime = 0.6f + extraAttackQueue*0.2f;
			}
			// Holds the round end open until the coroutine's first wait finishes and releases it.
			Labyrinth.blockEndWholeRoundCounter++;
			CoroutineControl.instance.StartCoroutine(_abc(totalDamage));
		}
	}

	IEnumerator _abc(float totalDamage)
	{
		// Each later slot waits 0.1 s longer, so queued extra attacks land one after another.
		yield return new WaitForSeconds (0.1f + extraAttackQueue*0.1f);
		Labyrinth.blockEndWholeRoundCounter--;
		_caster.UsePassiveSkill();

		bool canAttack = false;
		// With no unhidden enemy left, nothing is spawned or hurt.
		for (int i = 0; i < Labyrinth.BattleZoneEnemy.Count; i++){
			if (!Labyrinth.BattleZoneEnemy[i].hided){
				canAttack =true;
			}
		}
		if (canAttack){
			if (effect_Prefab != null){
				DestroyEffect();
				effect = Object.Instantiate (effect_Prefab) as GameObject;
				effect.GetComponent<GamePlayEffectBase> ().GetTarget (_caster, null);
			}

			yield return new WaitForSeconds (0.3f + extraAttackQueue*0.1f);
			for (int i = 0; i < Labyrinth.BattleZoneEnemy.Count; i++){
				if (!Labyrinth.BattleZoneEnemy[i].hided){
					Labyrinth.BattleZoneEnemy[i].Hurt(totalDamage * _damagePercent, _element, _caster, _considerDefence, null, false, !_ignoreElement, false, true, 4, true);
				}
			}
		}
	}

	void EndWholeRoundFunc ()
	{
		if (Puzzle.protectedData.haveMoved) {
			DestroyEffect ();
		}
	}

	void DestroyEffect ()
	{
		if (effect != null) {
			Object.Destroy (effect.gameObject);
		}
	}

	public override void Save (int[] saveArray, ref int saveArrayCounter)
	{
		saveArray [saveArrayCounter++] = 79;
		saveArray [saveArrayCounter++] = _caster.arrayIndex;
		saveArray [saveArrayCounter++] = turnLeft;
		saveArray [saveArrayCounter++] = id;
		saveArray [saveArrayCounter++] = _element;
		saveArray [saveArrayCounter++] = _considerDefence?1:0;
		saveArray [saveArrayCounter++] = _ignoreElement?1:0;
		// Casting truncates to four decimals; 1.23456 is saved as 12345 and reloaded as 1.2345.
		saveArray [saveArrayCounter++] = (int)(_damagePercent*10000);
		saveArray [saveArrayCounter++] = (int)iconIndex;
		saveArray [saveArrayCounter++] = _effectType;
	}
}
