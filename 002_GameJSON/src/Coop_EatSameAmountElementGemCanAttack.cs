/*
 * A boss attribute for coop play that caps every hit on its enemy at 1 damage unless, after the
 * players' attack sync, each player monster's team has matched the configured gem amount of one
 * element. On activation it shows an element-specific boss icon, hooks four SkillInstance events
 * and spawns a defence magic circle. The circle is shown when gem moving starts and removed at the
 * end of the whole round. CheckCanDamage writes the shared _canAteDamage flag, and _theFunction
 * reads it to decide whether to cap damage.
 */
using UnityEngine; 
using System.Collections.Generic;

public class Coop_EatSameAmountElementGemCanAttack : NewEnemyAttribute {

	GameObject defenceEffect;
	DefenceMagicCycle defenceMC;

	int _element;
	int _eatGemTarget;
	/// <summary>
	/// Starts false, so damage stays capped until CheckCanDamage has set it to true.
	/// </summary>
	bool _canAteDamage; 
	int _effectLv; 
	bool _countFirstDetectOnly; 

	public Coop_EatSameAmountElementGemCanAttack(int element,int eatGemTarget,bool countFirstDetectOnly = false,int effectLv = 1){
		_element = element; 
		_eatGemTarget = eatGemTarget; 
		_effectLv = effectLv; 
		_countFirstDetectOnly = countFirstDetectOnly; 
	}

	override protected void _Activate(){
		// Only the six listed elements show an icon; any other value leaves the boss without one.
		switch(_element){
		case Element.fire:
			_enemyInstance.DisplayBossIcon(IconIndex.ICON047);
			break;
		case Element.water:
			_enemyInstance.DisplayBossIcon(IconIndex.ICON046);
			break;
		case Element.wind:
			_enemyInstance.DisplayBossIcon(IconIndex.ICON048); 
			break;
		case Element.thunder:
			_enemyInstance.DisplayBossIcon(IconIndex.ICON049);
			break;
		case Element.dark:
			_enemyInstance.DisplayBossIcon(IconIndex.ICON050);
			break;
		case Element.heart:
			_enemyInstance.DisplayBossIcon(IconIndex.ICON145);
			break;
		}

		SkillInstance.alterToEnemyDamageAfterDefenceEvent += _theFunction; 
		SkillInstance.endWholeRoundEvent += Reset; 
		SkillInstance.startMoveGemEvent += InitEffect; 
		SkillInstance.performPlayerAttackAfterSync1Event += CheckCanDamage; 

		// The circle is scaled to a quarter of the monster's heightPortion on each axis, so a
		// heightPortion of 4 gives scale 1.
		defenceEffect = Instantiate(Resources.Load("DefenceMagicCycle/DefenceMagicCycle1"),_enemyInstance.effectPos,_enemyInstance.monsterFaceT.rotation) as GameObject; 
		defenceMC = defenceEffect.GetComponent<DefenceMagicCycle>(); 
		defenceMC.transform.Translate(0,0,-0.2f); 
		defenceMC.transform.localScale = new Vector3(_enemyInstance.mData.heightPortion/4,_enemyInstance.mData.heightPortion/4,_enemyInstance.mData.heightPortion/4);
		defenceMC.Init(3,_element);
	}

	override protected void _DeActivate(){
		SkillInstance.alterToEnemyDamageAfterDefenceEvent -= _theFunction; 
		SkillInstance.endWholeRoundEvent -= Reset; 
		SkillInstance.startMoveGemEvent -= InitEffect; 
		SkillInstance.performPlayerAttackAfterSync1Event -= CheckCanDamage; 
		Destroy(defenceEffect,1f); 
	}

	void _theFunction(PlayerMonsterInstance attacker,ref float damage, ref float oldDamage, int element,EnemyInstance enemyInstance,bool isTesting = false,int attackType = -1){
		if(_enemyInstance == null){
			DeActivate(); 
			return; 
		}

		if(_enemyInstance == enemyInstance){
			if(!_canAteDamage){
				// When either value is above 1, both are set to 1, so damage 0.5 with oldDamage 5
				// also becomes 1.
				if(damage > 1 || oldDamage > 1){
					oldDamage = damage = 1; 
				}
			}
		}
	}

	void CheckCanDamage(){

		// The first team that fails the match leaves the flag false; an empty LevelPlayerMonster
		// lets it become true.
		_canAteDamage = false; 
		foreach (PlayerMonsterInstance pmI in Labyrinth.LevelPlayerMonster) {
			if(!CoopModeController.instance.TargetPlayerGemAmountMatch(pmI._team,_element,_eatGemTarget,false,_countFirstDetectOnly,false,false)){
				return; 
			}
		}
		_canAteDamage = true; 
	}

	void InitEffect(){
		defenceMC.Display(-1); 
	}

	void Reset(){
		defenceMC.Remove(0);
	}

}
