/*
 * Passive skill that raises a level in each round the watched gem element or elements are erased.
 * On the player attack event, it multiplies the aim power of matching player monsters by the
 * initial power plus the per-level increase times that level. EndWholeRoundFunc raises or decays
 * _currentLv and numRoundWithoutEatenGem. PerformPlayerAttackFunc reads the level and may drop it
 * when the skill condition holds, and Save and Load persist both values. Activate must run first,
 * because it sets _caster and subscribes the handlers.
 */
using UnityEngine;

public class AddElementAttackIfContinueEatGem : PassiveSkill2
{
	OBDEZA.MIntParam _e_minusLvPerTurn = new OBDEZA.MIntParam();
	OBDEZA.MIntParam _e_maxLv = new OBDEZA.MIntParam();
	OBDEZA.MIntParam _e_element = new OBDEZA.MIntParam();
	OBDEZA.MFloatParam _e_attackIncreasePerLv = new OBDEZA.MFloatParam();
	OBDEZA.MFloatParam _e_maxMAimPower = new OBDEZA.MFloatParam();
	OBDEZA.MFloatParam _e_initMAimPower = new OBDEZA.MFloatParam();
	/// <summary>
	/// Counts moved rounds in a row without a qualifying erase. Reaching 2 drops the level by
	/// _minusLvPerTurn and resets the count to 0.
	/// </summary>
	OBDEZA.MIntParam _numRoundWithoutEatenGem = new OBDEZA.MIntParam(0);
	OBDEZA.MIntParam __currentLv = new OBDEZA.MIntParam(0);
	/// <summary>
	/// Chooses the drop that PerformPlayerAttackFunc applies while the skill condition is valid.
	/// Values 0, 1 and 2 subtract fixed amounts; any other value, including the default -1, sets
	/// the level to -1.
	/// </summary>
	OBDEZA.MIntParam _e_dropLvType = new OBDEZA.MIntParam();
	
	int _minusLvPerTurn
	{ 
		get{ return _e_minusLvPerTurn.Value; }
		set{ _e_minusLvPerTurn.Value = value; } 
	}
	int _maxLv
	{ 
		get{ return _e_maxLv.Value; }
		set{ _e_maxLv.Value = value; } 
	}
	int _element
	{ 
		get{ return _e_element.Value; }
		set{ _e_element.Value = value; } 
	}
	float _attackIncreasePerLv
	{ 
		get{ return _e_attackIncreasePerLv.Value; }
		set{ _e_attackIncreasePerLv.Value = value; } 
	}
	float _maxMAimPower
	{ 
		get{ return _e_maxMAimPower.Value; }
		set{ _e_maxMAimPower.Value = value; } 
	}
	float _initMAimPower
	{ 
		get{ return _e_initMAimPower.Value; }
		set{ _e_initMAimPower.Value = value; } 
	}
	int numRoundWithoutEatenGem
	{ 
		get{ return _numRoundWithoutEatenGem.Value; }
		set{ _numRoundWithoutEatenGem.Value = value; } 
	}
	int _currentLv
	{ 
		get{ return __currentLv.Value; }
		set{ __currentLv.Value = value; } 
	}
	
	int _dropLvType
	{ 
		get{ return _e_dropLvType.Value; }
		set{ _e_dropLvType.Value = value; } 
	}
	
	PlayerMonsterInstance _caster;
	
	readonly SC_Multi _skillCondition;
	readonly SkillOutcome _skillOutcome;
	
	readonly int[] _elements;
	readonly int[] _elementsErase;
	readonly bool _isElementsEraseNeedAll;

	readonly int[] _addAttackRace;
	
	/// <summary>
	/// When true, a level at max is not cut at once after a round without an erase. It decays
	/// through the same two-round path as lower levels.
	/// </summary>
	bool _doNotImmediateReducePowerAtMax;
	
	/// <summary>
	/// When true, each qualifying round adds the integer part of _floatBaseOnNumElementCombo.Value
	/// instead of 1.
	/// </summary>
	bool _canIncreaseMoreThanOneTimeInOneTurn;
	
	FloatBaseOnNumElementCombo _floatBaseOnNumElementCombo;
	
	/// <summary>
	/// In the single-element form, _element decides which erased element raises the level. It also
	/// decides which monsters are boosted, unless _addAttackRace is given. A maxMAimPower of -1
	/// leaves the multiplier uncapped.
	/// </summary>
	public AddElementAttackIfContinueEatGem(int maxLv, float attackIncreasePerLv, int element, int minusLvPerTurn = 2, float maxMAimPower = -1, SC_Multi skillCondition = null, SkillOutcome skillOutcome = null, float initMAimPower = 1f, int[] addAttackRace = null, int dropLvType = -1, bool doNotImmediateReducePowerAtMax = false, bool canIncreaseMoreThanOneTimeInOneTurn = false)
	{
		_canIncreaseMoreThanOneTimeInOneTurn = canIncreaseMoreThanOneTimeInOneTurn;
		
		_doNotImmediateReducePowerAtMax = doNotImmediateReducePowerAtMax;
		_maxLv = maxLv;
		_attackIncreasePerLv = attackIncreasePerLv;
		_element = element;
		numRoundWithoutEatenGem = 0;
		_currentLv = 0;
		_minusLvPerTurn = minusLvPerTurn;
		_maxMAimPower = maxMAimPower;
		_skillCondition = skillCondition;
		_skillOutcome = skillOutcome;
		_initMAimPower = initMAimPower;
		_addAttackRace = addAttackRace;
		
		_dropLvType = dropLvType;
		
		if (_canIncreaseMoreThanOneTimeInOneTurn)
		{
			// Built only under the same flag that EndWholeRoundFunc checks before reading Value,
			// so it can stay null otherwise.
			_floatBaseOnNumElementCombo = new FloatBaseOnNumElementCombo(new int[]{element}, true, true, new float[]{
				0,
				1,
				2,
				3,
				4,
			}, 1, 1, 1);
		}
	}
	
	/// <summary>
	/// In the multi-element form, elements chooses which monsters are boosted and elementsErase
	/// lists the elements whose erase raises the level. With isElementsEraseNeedAll, every listed
	/// element must be erased in the round; otherwise one is enough.
	/// </summary>
	public AddElementAttackIfContinueEatGem(int maxLv, float attackIncreasePerLv, int[] elements, int[] elementsErase, bool isElementsEraseNeedAll = false, int minusLvPerTurn = 2, float maxMAimPower = -1, SC_Multi skillCondition = null, SkillOutcome skillOutcome = null, float initMAimPower = 1f, int[] addAttackRace = null, int dropLvType = -1, bool doNotImmediateReducePowerAtMax = false, bool canIncreaseMoreThanOneTimeInOneTurn = false)
	{
		_canIncreaseMoreThanOneTimeInOneTurn = canIncreaseMoreThanOneTimeInOneTurn;
		_doNotImmediateReducePowerAtMax = doNotImmediateReducePowerAtMax;
		_maxLv = maxLv;
		_attackIncreasePerLv = attackIncreasePerLv;
		numRoundWithoutEatenGem = 0;
		_currentLv = 0;
		_minusLvPerTurn = minusLvPerTurn;
		_maxMAimPower = maxMAimPower;
		_skillCondition = skillCondition;
		_skillOutcome = skillOutcome;
		_elements = elements;
		_elementsErase = elementsErase;
		_isElementsEraseNeedAll = isElementsEraseNeedAll;
		_initMAimPower = initMAimPower;
		_addAttackRace = addAttackRace;
		
		_dropLvType = dropLvType;
		
		if (_canIncreaseMoreThanOneTimeInOneTurn)
		{
			_floatBaseOnNumElementCombo = new FloatBaseOnNumElementCombo(_elementsErase, true, true, new float[]{
				0,
				1,
				2,
				3,
				4,
			}, 1, 1, 1);
		}
	}

    public override void Activate(PlayerMonsterInstance caster)
    {
        SetRuntimeInfoType(SkillInstance.RuntimeInfoType.CURRENT_MULTIPLIER);
        _caster = caster;
        SkillInstance.performPlayerAttackEvent += PerformPlayerAttackFunc;
        SkillInstance.endWholeRoundEvent += EndWholeRoundFunc;

        if (_floatBaseOnNumElementCombo != null)
            _floatBaseOnNumElementCombo.Activate(null);

        if (_skillOutcome != null)
        {
            // When leader and helper carry the same listed passive skill id, the leader's instance
            // (compared by reference) activates only the condition and returns, so its outcome is
            // never activated. Every other case activates the outcome with the condition. Both
            // paths subscribe EatComboFunc.
            if (Labyrinth.playerLeader != null && Labyrinth.playerHelper != null && Labyrinth.leaderPassiveSkill != null && Labyrinth.helperPassiveSkill != null)
            {
                int leraderPassiveSkillID = Labyrinth.leaderPassiveSkill.skillId;
                int helperPassiveSkillID = Labyrinth.helperPassiveSkill.skillId;
                if (leraderPassiveSkillID == helperPassiveSkillID)
                {
                    int[] check = { 577, 578, 579, 727, 728, 729, 730, 731, 732, 752, 753, 754, 755, 756, 757, 844, 845, 846 };
                    if (check.Contains(leraderPassiveSkillID) && this == Labyrinth.leaderPassiveSkill)
                    {
                        _skillCondition.Activate(_caster);
                        SkillInstance.eatComboEvent += EatComboFunc;

                        return;
                    }
                }
            }
            _skillOutcome.Activate(_skillCondition, _caster, true);
            SkillInstance.eatComboEvent += EatComboFunc;
        }
    }

	/// <summary>
	/// Writes the level, then the no-erase counter. Load reads them back in this same order.
	/// </summary>
	public override void Save(int[] saveArray, ref int saveArrayCounter)
	{
		saveArray[saveArrayCounter++] = _currentLv;
		saveArray[saveArrayCounter++] = numRoundWithoutEatenGem;
	}

    public override void Load(int[] saveArray, ref int saveArrayCounter)
    {
        _currentLv = saveArray[saveArrayCounter++];
        numRoundWithoutEatenGem = saveArray[saveArrayCounter++];

        // With reduceEnemyRound set, one round of decay is applied as in EndWholeRoundFunc's
        // no-erase branch. For example, level 5 at max 5 with _minusLvPerTurn 2 becomes 3.
        if (RestoreGameplay.reduceEnemyRound)
        {
            if (_currentLv >= _maxLv && !_doNotImmediateReducePowerAtMax)
            {
                _currentLv -= _minusLvPerTurn;
                numRoundWithoutEatenGem = 0;
            }
            else
            {
                numRoundWithoutEatenGem++;
                if (numRoundWithoutEatenGem >= 2)
                {
                    _currentLv -= _minusLvPerTurn;
                    numRoundWithoutEatenGem = 0;
                    if (_currentLv < 0)
                        _currentLv = 0;
                }
            }
        }

        if (_currentLv == _maxLv)
            SkillInstance.DisplayPlayerFaceHint(_caster);
    }

	private void PerformPlayerAttackFunc()
	{
		// At level 0 with an initial power of 1 the multiplier would be exactly 1, so the loop is
		// skipped.
		if (_currentLv > 0 || _initMAimPower != 1)
		{
			bool hadPlayerAttacked = false;
			// A non-null _addAttackRace replaces the element test with a race test in both forms.
			// Every path also requires aim power above 0.1.
			for (int z = 0 ; z < Labyrinth.LevelPlayerMonster.Count ; ++z)
			{
				bool addAttack = false;

				if (_elements == null)
				{
					if (_addAttackRace == null)
					{
						if (Labyrinth.LevelPlayerMonster[z].mData.mElement == _element && Labyrinth.LevelPlayerMonster[z].mData.mAimPower > 0.1f)
							addAttack = true;
					}
					else
					{
						if (_addAttackRace.Contains(Labyrinth.LevelPlayerMonster[z].mData.race)
						&& Labyrinth.LevelPlayerMonster[z].mData.mAimPower > 0.1f)
							addAttack = true;
					}
				}
				else
				{
					if (_addAttackRace == null)
					{
						if (_elements.Contains(Labyrinth.LevelPlayerMonster[z].mData.mElement)
						&& Labyrinth.LevelPlayerMonster[z].mData.mAimPower > 0.1f)
							addAttack = true;
					}
					else
					{
						if (_addAttackRace.Contains(Labyrinth.LevelPlayerMonster[z].mData.race)
						&& Labyrinth.LevelPlayerMonster[z].mData.mAimPower > 0.1f)
							addAttack = true;
					}
				}

				if (addAttack)
				{
					// Example: initial power 1, increase 0.5 per level and level 3 give 2.5. With
					// a cap of 2, aim power is multiplied by 2 instead.
					float aimPower = _initMAimPower + _attackIncreasePerLv * _currentLv;

					if (_maxMAimPower != -1 && aimPower > _maxMAimPower)
						Labyrinth.LevelPlayerMonster[z].mData.mAimPower *= _maxMAimPower;
					else
						Labyrinth.LevelPlayerMonster[z].mData.mAimPower *= aimPower;
					
					Labyrinth.LevelPlayerMonster[z].JumpDigital();
					hadPlayerAttacked = true;
				}
			}
			if (hadPlayerAttacked == true)
			{
				AudioController.sfx.Play(Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.skill_multiplyDamage),true);
				
				Labyrinth.delayPlayerAttack = true;
				_caster.UsePassiveSkill();
			}
		}
		
		// This runs after the boost, so the drop only affects later attacks. At level 4, type 0
		// gives 2 and type 1 gives 1. Type 2 gives 1 when 4 is the max and 2 otherwise. Each
		// result is floored at -1.
		if (_skillCondition != null && _skillCondition.IsValid())
		{
			switch (_dropLvType)
			{
				case 0:
					_currentLv = Mathf.Max(-1, _currentLv - 1 - 1);
					break;
				case 1:
					_currentLv = Mathf.Max(-1, _currentLv - 2 - 1);
					break;
				case 2:
					if (_currentLv >= _maxLv)
						_currentLv = Mathf.Max(-1, _currentLv - 2 - 1);
					else
						_currentLv = Mathf.Max(-1, _currentLv - 1 - 1);
					break;
				default:
					_currentLv = -1;
					break;
			}
		}
	}

    private void EndWholeRoundFunc()
    {
        if (Puzzle.protectedData.haveMoved)
        {
            bool increaseNextRound = false;

            if (_elementsErase == null)
            {
                // Outside coop mode, an actual erase of the element this round counts. In coop
                // mode, OnePlayerGemAmountMatch with amount 1 decides instead.
                if ((!Game.runtimeData.isCoopMode && Puzzle.haveActualErasedEachRound[_element]) || (Game.runtimeData.isCoopMode && CoopModeController.instance.OnePlayerGemAmountMatch(_element, 1)))
                    increaseNextRound = true;
            }
            else
            {
                // In any-mode, the first hit sets the flag and stops the loop. In all-mode, the
                // first miss stops with the flag false, and the flag is set only when the last
                // index is also a hit. For example, with {a, b, c} needing all and c not erased,
                // the result is false.
                for (int z = 0; z < _elementsErase.Length; ++z)
                {
                    if ((!Game.runtimeData.isCoopMode && Puzzle.haveActualErasedEachRound[_elementsErase[z]]) || (Game.runtimeData.isCoopMode && CoopModeController.instance.OnePlayerGemAmountMatch(_elementsErase[z], 1)))
                    {
                        if (_isElementsEraseNeedAll)
                        {
                            if (z == _elementsErase.Length - 1)
                                increaseNextRound = true;
                        }
                        else
                        {
                            increaseNextRound = true;
                            break;
                        }
                    }
                    else
                    {
                        if (_isElementsEraseNeedAll)
                            break;
                    }
                }
            }

            // A qualifying round clears the no-erase counter and raises the level. The level is
            // then clamped to _maxLv, with the face hint shown at max and hidden below it.
            if (increaseNextRound)
            {
                numRoundWithoutEatenGem = 0;
                if (_canIncreaseMoreThanOneTimeInOneTurn)
                {
                    _currentLv += (int)_floatBaseOnNumElementCombo.Value;
                }
                else
                {
                    ++_currentLv;
                }

                if (_currentLv >= _maxLv)
                {
                    SkillInstance.DisplayPlayerFaceHint(_caster);
                    _currentLv = _maxLv;
                }
                else
                {
                    SkillInstance.UnDisplayPlayerFaceHint(_caster);
                }
            }
            else
            {
                // At max without the hold flag, the level drops at once. Otherwise it drops only
                // on the second round in a row without an erase and is floored at 0. For example,
                // level 3 with _minusLvPerTurn 2 stays 3 after one such round and becomes 1 after
                // the next.
                if (_currentLv >= _maxLv && !_doNotImmediateReducePowerAtMax)
                {
                    SkillInstance.UnDisplayPlayerFaceHint(_caster);

                    _currentLv -= _minusLvPerTurn;
                    numRoundWithoutEatenGem = 0;
                }
                else
                {
                    numRoundWithoutEatenGem++;
                    if (numRoundWithoutEatenGem >= 2)
                    {
                        SkillInstance.UnDisplayPlayerFaceHint(_caster);

                        numRoundWithoutEatenGem = 0;
                        _currentLv -= _minusLvPerTurn;
                        if (_currentLv < 0)
                            _currentLv = 0;
                    }
                }
            }
        }
    }

    private void EatComboFunc(int numEaten, int numEatenLv2, int element, Vector3 pos, PuzzleGem[] eatenGem, ref float percent, ref float additonalPercentToMagnitude)
    {
        // On each eaten combo, while the skill condition holds, the caster's face hint is shown
        // and tinted red.
        if (_skillCondition != null && _skillCondition.IsValid())
        {
            SkillInstance.DisplayPlayerFaceHint(_caster);
            SkillInstance.SetPlayerFaceHintColor(_caster, new Color(1f, 0f, 0f));
        }
    }

    public override string GetRuntimeInfo()
    {
        float percent = _initMAimPower + _attackIncreasePerLv * _currentLv;
        if (_maxMAimPower != -1 && percent > _maxMAimPower)
            percent = _maxMAimPower;

        // Whole values get ".0" appended, so 2 shows as "2.0" while 2.5 is returned as is.
        if (percent % 1 == 0)
            return percent.ToString() + ".0";
        else
            return percent.ToString();

    }
}
