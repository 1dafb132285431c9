/*
 * Raises player attack for one round in proportion to the gems cleared. _Activate resets the
 * multiplier to 1 and hooks four events. Each cleared combo adds numEaten times
 * _attackPercentLeft, the first gem fall can end the counting, and the player attack multiplies
 * the aim power of the player monsters. The end of the whole round calls _DeActivate, which
 * unhooks everything.
 */
using UnityEngine;

public class SO_IncreaseAttackByGem : SkillOutcome
{	
	private OBDEZA.MFloatParam _e_attackPercentLeft = new OBDEZA.MFloatParam();
	private OBDEZA.MFloatParam _e_attackPercent = new OBDEZA.MFloatParam();
        
	public SO_IncreaseAttackByGem(float attackPercentLeft, bool onlyCountFirstDetect)
	{
		_attackPercentLeft = attackPercentLeft;
		_onlyCountFirstDetect = onlyCountFirstDetect;
	}
	
	private float _attackPercentLeft { get { return _e_attackPercentLeft.Value; } set { _e_attackPercentLeft.Value = value; } }	
	private float _attackPercent { get { return _e_attackPercent.Value; } set { _e_attackPercent.Value = value; } }		
 
    
	private readonly bool _onlyCountFirstDetect;
	private bool duringFirstDetect;

	protected override void _Activate ()
	{
		SkillInstance.eatComboEvent += EatComboFunc;
		// Subscribing _DeActivate makes the outcome end itself when the whole round ends.
		SkillInstance.endWholeRoundEvent += _DeActivate;
		SkillInstance.eventCalledBeforeNewGemMoveDown += FirstGemMoveDownFunc;
		SkillInstance.performPlayerAttackEvent += PerformPlayerAttackFunc;
        
		// Each activation starts from a neutral multiplier.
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
		// With first-detect mode on, gems count only until the first gem fall begins;
		// with the mode off, every cleared gem counts.
		if (!_onlyCountFirstDetect || duringFirstDetect)
			_attackPercent += numEaten * _attackPercentLeft;
	}
    
	void PerformPlayerAttackFunc()
	{
		bool somethingHasChanged = false;
		// Caps the multiplier at 30 gems' worth: with _attackPercentLeft 0.05, 12 gems give 1.6,
		// and 40 gems are capped at 2.5.
		if (_attackPercent > 1 + _attackPercentLeft * 30f)
			_attackPercent = 1 + _attackPercentLeft * 30f;
        
		for (int i = 0; i < Labyrinth.LevelPlayerMonster.Count; i++)
		{
			// Monsters with aim power at or below 0.1 are left alone; the others are scaled in
			// place, and JumpDigital is called on them.
			if (Labyrinth.LevelPlayerMonster[i].mData.mAimPower > 0.1f)
			{
				Labyrinth.LevelPlayerMonster[i].mData.mAimPower *= _attackPercent;
				Labyrinth.LevelPlayerMonster[i].JumpDigital();
				somethingHasChanged = true;
			}
		}
        
		// delayPlayerAttack is set only if at least one monster was scaled.
		if (somethingHasChanged == true)
			Labyrinth.delayPlayerAttack = true;
	}
    
	void FirstGemMoveDownFunc()
	{
		duringFirstDetect = false;
	}
}
