/*
 * Damages the player just before a whole round ends, provided gems were moved or the restore is
 * reducing an enemy round. The amount is fixed or a fraction of max HP, can be capped so the
 * player survives, and can be gated by a SkillCondition that is activated and deactivated
 * alongside this outcome. A one-shot instance deactivates itself after the first qualifying round,
 * even if the condition blocked the damage.
 */
using UnityEngine;

public class SO_PlayerDamageTakenBeforeEndWholeRound : SkillOutcome
{
	private readonly bool _isAbsoluteValue;
	private readonly bool _isContinuous;
	private readonly bool _isCanSurvive;
	private SkillCondition _conditionToGiveDamage;

	OBDEZA.MFloatParam _e_theValue = new OBDEZA.MFloatParam();
	OBDEZA.MFloatParam _e_minusPlayerHP = new OBDEZA.MFloatParam();

	public SO_PlayerDamageTakenBeforeEndWholeRound(float theValue, bool isAbsoluteValue = true, bool isContinuous = false, bool isCanSurvive = false, SkillCondition conditionToGiveDamage = null)
	{
		_theValue = theValue;
		_isAbsoluteValue = isAbsoluteValue;
		_isContinuous = isContinuous;
		_isCanSurvive = isCanSurvive;
		_conditionToGiveDamage = conditionToGiveDamage;
	}
	
	private float _theValue
	{
		get
		{
			return _e_theValue.Value;
		}
		set{
			_e_theValue.Value = value;}
	}
	
	private float _minusPlayerHP
	{
		get
		{
			return _e_minusPlayerHP.Value;
		}
		set{
			_e_minusPlayerHP.Value = value;}
	}
	
	protected override void _Activate()
	{
		if (_conditionToGiveDamage != null) {
			_conditionToGiveDamage.Activate(_caster);
		}
		SkillInstance.beforeEndWholeRoundEvent += beforeEndWholeRoundFunc;
	}
	
	protected override void _DeActivate()
	{
		if (_conditionToGiveDamage != null) {
			_conditionToGiveDamage.DeActivate();
		}
		SkillInstance.beforeEndWholeRoundEvent -= beforeEndWholeRoundFunc;
	}
	
	private void beforeEndWholeRoundFunc()
	{
		// The restore flag lets the damage land for a round that is replayed without a fresh gem
		// move.
		if (Puzzle.protectedData.haveMoved || RestoreGameplay.reduceEnemyRound)
		{
			if (_isContinuous)
			{
				GiveDamage();
			}
			else
			{
				GiveDamage();
				DeActivate();
			}
		}
	}
	
	private void GiveDamage()
	{
		if (_conditionToGiveDamage != null && !_conditionToGiveDamage.IsValid()) {
			return;
		}
		if (_isAbsoluteValue)
		{
			_minusPlayerHP = _theValue;
		}
		else
		{
			// A fractional value is taken of max HP, so -0.1 at 1000 max HP gives -100.
			_minusPlayerHP = _theValue * PlayerData.mMaxHP;
		}
		
		if (_isCanSurvive)
		{
			float hp = PlayerData.mCurrentHP;
			if (Mathf.Abs(Mathf.Floor(_minusPlayerHP)) >= Mathf.Floor(hp))
			{
				// Survival cap: with 50.7 HP and an amount of -80, floor 80 is at least 50, so the
				// amount becomes -49 and about 1.7 HP remains.
				_minusPlayerHP = -(Mathf.Floor(hp) - 1);
			}
		}
		
		if (_minusPlayerHP != 0)
		{
			// Attached only around this call, so any alterPlayerHPEvent raised inside it has its
			// magnitude forced to this amount, and later HP changes are not touched.
			SkillInstance.alterPlayerHPEvent += alterPlayerHPFunc;
			Labyrinth.instance.MinusPlayerHP(_minusPlayerHP,true);
			SkillInstance.alterPlayerHPEvent -= alterPlayerHPFunc;
		}
	}
	
	private void alterPlayerHPFunc(ref float magnitude, bool forceHeal = false)
	{
		magnitude = _minusPlayerHP;
	}

	public float GetTheValue(){
		return _theValue;
	}
	
	public bool GetIsAbsoluteValue(){
		return _isAbsoluteValue;
	}
	
	public bool GetIsContinuous(){
		return _isContinuous;
	}
	
	public bool GetIsCanSurvive(){
		return _isCanSurvive;
	}
}
