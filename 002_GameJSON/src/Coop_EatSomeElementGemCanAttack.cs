/*
 * A coop boss attribute that limits damage on its enemy until players have eaten gems of a set of
 * elements. EffectForEffectGem marks each element in _elementArray as eaten when any coop player
 * matches at least one gem of it. It also records heart and level-2 elements. CheckEatGem reads
 * those flags during the damage event. RemoveEffect runs at the end of each whole round: it counts
 * uneaten elements and may hurt players or heal the enemy per miss, then clears all flags. When
 * _elementCount is nonzero, InitEffect picks a fresh random element set at each gem move start.
 */
using System; 
using UnityEngine; 
using System.Collections.Generic; 

public class Coop_EatSomeElementGemCanAttack : NewEnemyAttribute {

	OBDEZA.MIntParam _e_elementCount = new OBDEZA.MIntParam(); 
	int _elementCount{
		get{
			return _e_elementCount.Value; 
		}
		set{
			_e_elementCount.Value = value; 
		}
	}

	OBDEZA.MIntParam _e_eachElementDamage = new OBDEZA.MIntParam(); 
	int _eachElementDamage{
		get{
			return _e_eachElementDamage.Value; 
		}
		set{
			_e_eachElementDamage.Value = value; 
		}
	}

	bool _heartGemEaten = false; 

	OBDEZA.MFloatParam _e_healPercent = new OBDEZA.MFloatParam(); 
	float _healPercent{
		get{
			return _e_healPercent.Value; 
		}
		set{
			_e_healPercent.Value = value; 
		}
	}

	/// <summary>
	/// _elementEat is indexed in parallel with _elementArray, and entry i is true once element
	/// _elementArray[i] has been matched this round.
	/// </summary>
	int[]_elementArray; 
	bool[] _elementEat; 

	int[]_lv2GemElement; 

	bool _isCountFirstDetect; 
	IconIndex _iconIndex; 

	/// <summary>
	/// Holds the level-2 elements seen this round; cleared in RemoveEffect.
	/// </summary>
	List<int> _lv2GemElementEaten; 

	public Coop_EatSomeElementGemCanAttack(int[] elementArray,int[] lv2GemElement,bool isCountFirstDetect = true,
		int elementCount = 0,int eachElementDamage = 0,float healPercent = 0,IconIndex iconIndex = IconIndex.NONE){
		_elementArray = elementArray;
		_elementCount = elementCount; 
		_lv2GemElement = lv2GemElement;
		_isCountFirstDetect = isCountFirstDetect;
		_eachElementDamage = eachElementDamage;
		_healPercent = healPercent; 
		_iconIndex = iconIndex; 
	}

	override protected void _Activate(){
		SkillInstance.alterToEnemyDamageAfterDefenceEvent += CheckEatGem; 
		SkillInstance.performPlayerAttackAfterSync1Event += EffectForEffectGem;
		SkillInstance.endWholeRoundEvent += RemoveEffect; 
		SkillInstance.startMoveGemEvent += InitEffect; 
		
		// The eaten flags are sized from the array passed to the constructor at activation time.
		_elementEat = new bool[_elementArray.Length]; 
		_lv2GemElementEaten = new List<int>(); 
		// An explicit icon wins; otherwise ICON190 marks a set with level-2 elements and ICON094
		// one without.
		if(_iconIndex != IconIndex.NONE){
			_enemyInstance.DisplayBossIcon(_iconIndex); 
		}else{
			if(_lv2GemElement.Length > 0){
				_enemyInstance.DisplayBossIcon(IconIndex.ICON190);
			}else{
				_enemyInstance.DisplayBossIcon(IconIndex.ICON094);
			}
		}
	}

	override protected void _DeActivate(){
		SkillInstance.alterToEnemyDamageAfterDefenceEvent -= CheckEatGem; 
		SkillInstance.performPlayerAttackAfterSync1Event -= EffectForEffectGem;
		SkillInstance.endWholeRoundEvent -= RemoveEffect; SkillInstance.startMoveGemEvent -= InitEffect; 
		RemoveEffect(); 
	}

	void CheckEatGem(PlayerMonsterInstance attacker,ref float damage,ref float oldDamage, int element,EnemyInstance enemyInstance,bool isTesting = false,int attackType = -1){
		if(enemyInstance == _enemyInstance){
			// With exactly five elements, an attacker whose element is eaten, or can substitute
			// for an eaten element or for an eaten heart, is handled here and the method returns.
			// For a level-2 element, substitution also needs that element to be in the eaten list.
			if(_elementArray.Length == 5 && attacker != null){
				for(int i = 0;i<_elementArray.Length;i++){
					if((_elementEat[i] &&
						(_elementArray[i] == attacker.mData.mElement ||
	                   		(Element1AlsoActAsElementTotal.instance != null && //元素1可以代替其他元素
	                   		Element1AlsoActAsElementTotal.instance.element1AlsoActAsElementList[_elementArray[i],attacker.mData.mElement] > 0 &&
	                   		(_lv2GemElement == null || Array.IndexOf(_lv2GemElement,_elementArray[i]) == -1 || _lv2GemElementEaten.Contains(_elementArray[i]))))) || //lv2元素必须被消除
							(_heartGemEaten && Element1AlsoActAsElementTotal.instance != null && //元素1可以代替其他元素
	                   		Element1AlsoActAsElementTotal.instance.element1AlsoActAsElementList[Element.heart,attacker.mData.mElement] > 0 &&
	                   		(_lv2GemElement == null || Array.IndexOf(_lv2GemElement,Element.heart) == -1 || _lv2GemElementEaten.Contains(Element.heart))))
					{
						// A positive rate scales damage and is capped at 1, so 0.5 turns 800 into
						// 400. A zero or negative rate caps the hit at 1.
						float rate = EnemyAttribute.GetModifyEnemeyAttributeRate(EnemyAttributeType.eatSomeElementGemCanAttack_5);
						if(rate > 0){
							if(rate >= 1){
								rate = 1; 
							}
							damage *= rate; 
						}else{
							if(damage > 1){
								damage = 1; 
							}
						}
						return; 
					}
				}
			}
			// Any uneaten element sets damage to exactly 1, even a smaller value; when all are
			// eaten, damage passes unchanged.
			for(int i = 0;i<_elementArray.Length;i++){
				if(!_elementEat[i]){
					damage = 1; 
					return; 
				}
			}

		}
	}

	void InitEffect(){
		if(_elementCount != 0){
			// Each pick is removed from the list, so the elements are distinct and _elementCount
			// can be at most five.
			List<int> elementList = new List<int>(new int[]{Element.fire,Element.water,Element.wind,Element.thunder,Element.dark}); 
			_elementArray = new int[_elementCount]; 
			for(int i = 0;i<_elementArray.Length;i++){
				int ele = elementList[RandLib.Range(0,elementList.Count,i)]; 
				_elementArray[i] = ele; 
				elementList.Remove(ele);
			}
		}
	}

	void RemoveEffect(){
		int missCount = 0; 
		for(int i = 0;i<_elementArray.Length;i++){
			if(!_elementEat[i]){
				missCount++; 
			}
			_elementEat[i] = false;
		}
		_heartGemEaten = false; 
		_lv2GemElementEaten = new List<int>(); 
		// Penalties apply only if gems were moved this round. The player call gets the negated
		// product of _eachElementDamage and the miss count.
		if(Puzzle.protectedData.haveMoved && missCount > 0){
			if(_eachElementDamage > 0){
				Labyrinth.instance.MinusPlayerHP(-_eachElementDamage*missCount,false,false);
			}
			if(_healPercent > 0){
				// With max HP 1000, 10% and two misses, h is 200, then cut to the missing HP so
				// the heal never overfills.
				float h = _enemyInstance.mData.mMaxHP*_healPercent*missCount; 
				if(h > _enemyInstance.mData.mMaxHP - _enemyInstance.mData.mCurrentHP){
					h = _enemyInstance.mData.mMaxHP - _enemyInstance.mData.mCurrentHP; 
				}
				_enemyInstance.Heal(h); 
			}
		}
		GameObject.Destroy(SkillInstance.AddBlock(),0.4f); 
	}


	void EffectForEffectGem(){
		for(int i = 0;i<_elementArray.Length;i++){
			foreach(int playerIndex in CoopModeController.instance.playerIndexs){
				if(i == Element.heart){
					_heartGemEaten = true; 
				}
				if(Array.IndexOf(_lv2GemElement,_elementArray[i]) != -1){
					_lv2GemElementEaten.Add(_elementArray[i]);
				}
				// Passes amount 1 and whether the element is level 2; the first matching player
				// marks it eaten and stops the player loop.
				if(CoopModeController.instance.TargetPlayerGemAmountMatchByPlayerIndex(playerIndex,_elementArray[i],1,(Array.IndexOf(_lv2GemElement,_elementArray[i]) != -1),_isCountFirstDetect,true,false)){
					_elementEat[i] = true; 
					break; 
				}
			}
		}
	}
}
