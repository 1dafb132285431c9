/*
 * A round-long attack boost with a configurable cap and an optional element filter. Counting
 * starts at 1 on activation, and each qualifying combo adds numEaten times the per-gem increase.
 * The player attack event clamps the total to _maxAttackPercent, then scales each player monster
 * whose aim power exceeds 0.1. The outcome unhooks itself at the end of the whole round.
 */
using System;
using UnityEngine;

public class SO_IncreaseAttackByNumGem : SkillOutcome
{
	private readonly float _increaseAttackPercentPerGem;
	private readonly bool _onlyCountFirstDetect;
	private readonly float _maxAttackPercent;
	
	/// <summary>
	/// Null counts every element; otherwise only the listed element ids count.
	/// </summary>
	private readonly int[] _onlyCountThisElement;
	
	private float _attackPercent;
	private bool duringFirstDetect;
        
	public SO_IncreaseAttackByNumGem(
		float increaseAttackPercentPerGem, 
		float maxAttackPercent,
		bool onlyCountFirstDetect,
		int[] onlyCountThisElement = null)
	{
		_increaseAttackPercentPerGem = increaseAttackPercentPerGem;
		_onlyCountFirstDetect = onlyCountFirstDetect;
		_maxAttackPercent = maxAttackPercent;
		_onlyCountThisElement = onlyCountThisElement;
	}

	protected override void _Activate ()
	{
		SkillInstance.eatComboEvent += EatComboFunc;
		SkillInstance.endWholeRoundEvent += _DeActivate;
		SkillInstance.eventCalledBeforeNewGemMoveDown += FirstGemMoveDownFunc;
		SkillInstance.performPlayerAttackEvent += PerformPlayerAttackFunc;
        
		_attackPercent = 1;
		duringFirstDetect = true;
	}

	protected override void _DeActivate ()
	{
		SkillInstance.eatComboEvent -= EatComboFunc;
		SkillInstance.endWholeRoundEvent -= _DeActivate;
		SkillInstance.eventCalledBeforeNewGemMoveDown -= FirstGemMoveDownFunc;
		SkillInstance.performPlayerAttackEvent -= PerformPlayerAttackFunc;
		duringFirstDetect = false;
	}
    
	void EatComboFunc(int numEaten, int numEatenLv2, int element, Vector3 pos, PuzzleGem[] eatenGem, ref float percent, ref float additonalPercentToMagnitude)
	{
		// Every combo counts when first-detect mode is off; when it is on, only combos before the
		// first new gem fall count.
		if (	
			(_onlyCountFirstDetect && duringFirstDetect)
			|| (!_onlyCountFirstDetect))
		{
			if (_onlyCountThisElement == null ||
				(_onlyCountThisElement != null && Array.IndexOf(_onlyCountThisElement, element) != -1))
				_attackPercent += numEaten * _increaseAttackPercentPerGem;
		}
	}
    
	void PerformPlayerAttackFunc()
	{
		bool somethingHasChanged = false;
		// _maxAttackPercent is the whole multiplier, not an increment: at 0.1 per gem with a cap
		// of 2, 15 gems give 2.5, which becomes 2.
		if (_attackPercent > _maxAttackPercent)
			_attackPercent = _maxAttackPercent;
        
		for (int i = 0; i < Labyrinth.LevelPlayerMonster.Count; i++)
		{
			// Only monsters with aim power above 0.1 are scaled in place and shown with
			// JumpDigital.
			if (Labyrinth.LevelPlayerMonster[i].mData.mAimPower > 0.1f)
			{
				Labyrinth.LevelPlayerMonster[i].mData.mAimPower *= _attackPercent;
				Labyrinth.LevelPlayerMonster[i].JumpDigital();
				somethingHasChanged = true;
			}
		}
        
		if (somethingHasChanged == true)
			Labyrinth.delayPlayerAttack = true;
	}
    
	void FirstGemMoveDownFunc()
	{
		duringFirstDetect = false;
	}
}
