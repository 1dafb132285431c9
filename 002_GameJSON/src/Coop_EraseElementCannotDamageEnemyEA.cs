/*
 * A coop boss attribute that caps hits on its enemy at 1 for the rest of the round once two or
 * more players have matched the same configured element. CheckVaild runs after the attack sync
 * and, on the first element matched by more than one player, shows the defence circle for that
 * element and sets _isDisplayingDefenceMC. AlterToEnemyDamageAfterDefenceFunc reads that flag to
 * cap damage. EndWholeRoundFunc hides the circle and clears it.
 */
using UnityEngine; 
using System.Collections.Generic;

public class Coop_EraseElementCannotDamageEnemyEA : NewEnemyAttribute {

	OBDEZA.MIntParam[] _element; 

	OBDEZA.MIntParam _e_id = new OBDEZA.MIntParam();
	int _id{
		get{
			return _e_id.Value; 
		}
		set{
			_e_id.Value = value; 
		}
	}
	OBDEZA.MIntParam _e_effectLv = new OBDEZA.MIntParam(); 
	int _effectLv{
		get{
			return _e_effectLv.Value; 
		}
		set{
			_e_effectLv.Value = value; 
		}
	}
	bool _isCountFirstDetect; 
	bool _isCountDropCombo; 

	bool _isDisplayingDefenceMC; 

	GameObject defenceEffect;
	DefenceMagicCycle defenceMC; 

	bool _isDuringFirstDetect = true; 

	public Coop_EraseElementCannotDamageEnemyEA(int id,int[] element,int effectLv = 1,bool isCountFirstDetect = true,bool isCountDropCombo = false){

		_id = id; 
		// A null list becomes an empty one, and with an empty list activation and deactivation
		// both return at once.
		if(element == null){
			_element = new OBDEZA.MIntParam[0]; 
		}else{
			_element = new OBDEZA.MIntParam[element.Length]; 
			for(int i = 0;i<_element.Length;i++){
				_element[i] = new OBDEZA.MIntParam(); 
				_element[i].Value = element[i]; 
			}
		}
		_effectLv = effectLv; 
		_isCountFirstDetect = isCountFirstDetect; 
		_isCountDropCombo = isCountDropCombo; 
	}
 
	override protected void _Activate(){

		// With no elements no events are hooked and no circle is created, so the handlers can
		// never run without defenceMC.
		if(_element == null || _element.Length == 0){
			return; 
		}

		SkillInstance.performPlayerAttackAfterSync1Event += CheckVaild; 
		SkillInstance.eventCalledBeforeNewGemMoveDown += FirstGemMoveDownFunc; 
		SkillInstance.endWholeRoundEvent += EndWholeRoundFunc; 
		SkillInstance.alterToEnemyDamageAfterDefenceEvent += AlterToEnemyDamageAfterDefenceFunc; 


		defenceEffect = Instantiate(Resources.Load("DefenceMagicCycle/DefenceMagicCycle1"),_enemyInstance.effectPos,_enemyInstance.monsterFaceT.rotation) as GameObject; 
		defenceMC = defenceEffect.GetComponent<DefenceMagicCycle>(); 
		defenceMC.transform.Translate(0,0,-0.2f); 
		defenceMC.transform.localScale = new Vector3(_enemyInstance.mData.heightPortion/4,_enemyInstance.mData.heightPortion/4,_enemyInstance.mData.heightPortion/4);
	}

	override protected void _DeActivate(){

		if(_element == null || _element.Length == 0){
			return; 
		}

		SkillInstance.performPlayerAttackAfterSync1Event -= CheckVaild; 
		SkillInstance.eventCalledBeforeNewGemMoveDown -= FirstGemMoveDownFunc; 
		SkillInstance.endWholeRoundEvent -= EndWholeRoundFunc; 
		SkillInstance.alterToEnemyDamageAfterDefenceEvent -= AlterToEnemyDamageAfterDefenceFunc; 

		Destroy(defenceEffect,1f); 
	}

	void CheckVaild(){

		// Once the circle is shown it stays, and no other element is checked, until the round
		// ends.
		if(_isDisplayingDefenceMC){
			return; 
		}

		for(int i = 0;i<_element.Length;i++){
			int count = 0; 
			foreach(int playerIndex in CoopModeController.instance.playerIndexs){
				if(CoopModeController.instance.TargetPlayerGemAmountMatchByPlayerIndex(playerIndex,
	       			_element[i].Value,1,false,_isCountFirstDetect,true,false)){
					count++; 
				}
			}
			// A count of 2 means two players matched at least one gem of this element. One player
			// alone never triggers the circle.
			if(count > 1){
				defenceMC.Init(_effectLv,_element[i].Value);
				defenceMC.Display(-1); 
				_isDisplayingDefenceMC = true; 
				break; 
			}
		}
	}

	void FirstGemMoveDownFunc(){
		_isDuringFirstDetect = false; 
	}

	void EndWholeRoundFunc(){
		// Reset is done only while the circle is shown, which also returns _isDuringFirstDetect to
		// true.
		if(_isDisplayingDefenceMC){
			_isDuringFirstDetect = true; 
			defenceMC.Remove(0); 
			_isDisplayingDefenceMC = false; 
		}
	}

	void AlterToEnemyDamageAfterDefenceFunc(PlayerMonsterInstance attacker,ref float damage, ref float oldDamage, int element,EnemyInstance enemyInstance,bool isTesting,int attackType){
		if(_isDisplayingDefenceMC && enemyInstance == _enemyInstance){
			// Only hits above 1 are lowered; smaller hits pass unchanged.
			if(damage > 1){
				damage = 1; 
			}
		}
	}


}
