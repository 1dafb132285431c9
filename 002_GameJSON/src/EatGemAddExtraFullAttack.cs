/*
 * A passive skill that, while active, watches gem-eating events and gives every level player
 * monster an extra attack entry the first time each listed element is eaten in a round.
 * EatComboFunc sets haveExtraAttack, adds one ExtraAttackData per monster and marks the element in
 * _elementAte. EndWholeRoundFunc removes those entries and clears the marks. duringFirstDetect is
 * cleared by the first new-gem move-down and set again at round end, which limits grants to the
 * first match unless countCombo is set. Activate must run before any event, because it allocates
 * _elementAte and subscribes the handlers.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// 消x色的珠子 攻撃時にx属性の1回攻撃を発動
/// NX_Active_EatGemAddExtraFullAttack
/// </summary>
public class EatGemAddExtraFullAttack : PassiveSkill2
{
	readonly int [] _activeElement;
    readonly float[] _damagePercent;
	/// <summary>
	/// One flag per entry of _activeElement, set when that element is granted this round; it is
	/// allocated in Activate.
	/// </summary>
	bool [] _elementAte;
	PlayerMonsterInstance _caster;
	bool _considerDefence;
	bool _ignoreElement;
	bool isHelperSkill;
	/// <summary>
	/// True from Activate or round end until the first new-gem move-down; combos eaten after that
	/// are ignored unless _countCombo is set.
	/// </summary>
	bool duringFirstDetect;
	bool _countCombo;
	bool _activeElementAsAttackElement;

	OBDEZA.MIntParam _eextraAttackQueue = new OBDEZA.MIntParam ();
	int extraAttackQueue {
		get{ return _eextraAttackQueue.Value; }
		set{ _eextraAttackQueue.Value = value; }
	}
	
	public EatGemAddExtraFullAttack (float [] damagePercent,int [] activeElement , bool considerDefence = true , bool ignoreElement = true,bool countCombo = false,bool activeElementAsAttackElement = false)
	{
		_activeElementAsAttackElement = activeElementAsAttackElement;
		_countCombo = countCombo;
		_damagePercent = damagePercent;
        _considerDefence = considerDefence;
        _ignoreElement = ignoreElement;
		_activeElement = activeElement;
	}

	public override void Activate(PlayerMonsterInstance caster)
	{
        _caster = caster;
		// The skill counts as a helper unless the caster is the first level player monster.
		isHelperSkill = ! (_caster == Labyrinth.LevelPlayerMonster [0]);
		SkillInstance.eatComboEvent += EatComboFunc;
		SkillInstance.eventCalledBeforeNewGemMoveDown += FirstGemMoveDownFunc;
		SkillInstance.endWholeRoundEvent += EndWholeRoundFunc;
		duringFirstDetect = true;
		// A fresh array starts all flags false, so each activation begins with nothing granted.
		_elementAte = new bool [_activeElement.Length ];
	}

	public override void DeActivate (PlayerMonsterInstance caster)
	{	
		SkillInstance.eatComboEvent -= EatComboFunc;
		SkillInstance.eventCalledBeforeNewGemMoveDown -= FirstGemMoveDownFunc;
		SkillInstance.endWholeRoundEvent -= EndWholeRoundFunc;
	}

	void FirstGemMoveDownFunc(){
		duringFirstDetect = false;
	}


	/// <summary>
	/// Removal builds the same ExtraAttackData shape as the add, so it relies on value equality;
	/// with activeElementAsAttackElement false the add used each monster's own element, which this
	/// removal also uses.
	/// </summary>
	void EndWholeRoundFunc(){
		for (int i = 0; i < _elementAte.Length; ++i) {
			if( _elementAte[i] ){
				for (var j = 0; j < Labyrinth.LevelPlayerMonster.Count; ++j) {
					Labyrinth.LevelPlayerMonster[j].haveExtraAttack.SetFalse(this);
					// Example: with _activeElementAsAttackElement true and _activeElement {2,4}, a
					// set flag at index 1 removes the element-4 entry from every monster.
					Labyrinth.LevelPlayerMonster[j].extraAttackElement.Remove (new ExtraAttackData((_activeElementAsAttackElement?_activeElement[i]:Labyrinth.LevelPlayerMonster[j].mData.mElement),1.0f,true,false,-1));
				}
				_elementAte[i] = false;
			}
		}
		// Re-arms first-match detection for the next round.
		duringFirstDetect = true;
	}
    	



    /// <summary>
	/// Eats the combo func.
    /// </summary>
    /// <param name="numEaten">Number eaten.</param>
    /// <param name="numEatenLv2">Number eaten lv2.</param>
    /// <param name="element">Element.</param>
    /// <param name="pos">Position.</param>
    /// <param name="eatenGem">Eaten gem.</param>
    /// <param name="percent">Percent.</param>
    /// <param name="additonalPercentToMagnitude">Additonal percent to magnitude.</param>
	void EatComboFunc(int numEaten, int numEatenLv2, int element, Vector3 pos, PuzzleGem[] eatenGem,ref float percent, ref float additonalPercentToMagnitude)
	{
		// Example: with _countCombo false, a cascade combo after new gems start falling adds
		// nothing.
		if (!duringFirstDetect && !_countCombo)
			return;

		// IndexOf returns the first match, so a duplicated element always maps to its first index.
		var index = System.Array.IndexOf( _activeElement ,element);
		
		if( index == -1 )
			return;
		// Each element grants at most once per round, even if several combos of it are eaten.
		if (_elementAte [index])
			return;
		for (var j = 0; j < Labyrinth.LevelPlayerMonster.Count; ++j) {
			Labyrinth.LevelPlayerMonster[j].haveExtraAttack.SetTrue(this);
			//任意属性攻击 获得属性的数据格式不同
			Labyrinth.LevelPlayerMonster[j].extraAttackElement.Add (new ExtraAttackData((_activeElementAsAttackElement?element:Labyrinth.LevelPlayerMonster[j].mData.mElement),1.0f,true,false,-1));
		}
		_elementAte [index] = true;
	}

	

	/// <summary>
	/// Waits 0.3 seconds before playing the small-attack sound; the wait only takes effect when
	/// this runs as a coroutine.
	/// </summary>
	IEnumerator PlayAudio(){
		yield return new WaitForSeconds (0.3f);
		AudioController.sfx.Play(Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.smallAttackEffect), true, false);
	}
}
