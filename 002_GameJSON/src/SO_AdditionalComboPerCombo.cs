/*
 * Adds a set number to the displayed combo count for each combo eaten. Separate switches decide
 * whether combos from the player's own move count, and whether combos made after new gems fall
 * count. _firstDetect marks the first phase: it is true from activation until new gems first move
 * down. It becomes true again at the end of a round in which the player moved or the enemy round
 * was reduced.
 */
using UnityEngine;

[AutoJSON]
public partial class SO_AdditionalComboPerCombo : SkillOutcome
{
	bool _firstDetect;
	readonly bool _countFirstDetect;
	readonly bool _countDropCombo;
	bool _checkIsValidDelegate;
	
	OBDEZA.MIntParam _e_addAdditionalCombo = new OBDEZA.MIntParam(1);
	int _addAdditionalCombo { get { return _e_addAdditionalCombo.Value; } set { _e_addAdditionalCombo.Value = value; } }

	OBDEZA.MIntParam _e_type = new OBDEZA.MIntParam();
	int _type { get { return _e_type.Value; } set { _e_type.Value = value; } }

    FloatInterface _floatInterface;
	
	public SO_AdditionalComboPerCombo
	(
		int addAdditionCombo,
		bool countFirstDetect = true,
		bool countDropCombo = false
	)
	{
		_countDropCombo = countDropCombo;
		_countFirstDetect = countFirstDetect;
		_addAdditionalCombo = addAdditionCombo;
        _floatInterface = null;
	}
	
	protected override void _Activate()
	{
        if(_floatInterface != null && _addAdditionalCombo == -1)
        {
            _addAdditionalCombo = (int) _floatInterface.Value;
        }
		SkillInstance.eatComboEvent += EatComboFunc;
		SkillInstance.eventCalledBeforeNewGemMoveDown += FirstGemMoveDownFunc;
		SkillInstance.endWholeRoundEvent += EndWholeRoundFunc;
		_firstDetect = true;
	}
	
	protected override void _DeActivate()
	{
		SkillInstance.eatComboEvent -= EatComboFunc;
		SkillInstance.eventCalledBeforeNewGemMoveDown -= FirstGemMoveDownFunc;
		SkillInstance.endWholeRoundEvent -= EndWholeRoundFunc;
	}
	
	/// <summary>
	/// Runs once per eaten combo. For example, with countFirstDetect true and countDropCombo false,
	/// only combos before the first refill add _addAdditionalCombo, and later cascade combos add
	/// nothing.
	/// </summary>
	void EatComboFunc(int numEaten, int numEatenLv2, int element, Vector3 pos, PuzzleGem[] eatenGem, ref float percent, ref float additonalPercentToMagnitude )
	{
		bool check = false;
		if(_firstDetect)
		{
			check = _countFirstDetect;
		}
		else
		{
			check = _countDropCombo;
		}
		if(check)
		{
	        // The validity check runs only once the phase allows counting, so a combo in a phase
	        // that is switched off never consults it.
	        if(!_isValidDelegate())
	        {
	            return;
	        }
			Puzzle.protectedData.comboTextDisplayNum += _addAdditionalCombo;
		}
	}
	
	void FirstGemMoveDownFunc()
	{
		_firstDetect = false;
	}

	void EndWholeRoundFunc()
	{
		if(Puzzle.protectedData.haveMoved || RestoreGameplay.reduceEnemyRound)
		{
			_firstDetect = true;
		}
	}
}
