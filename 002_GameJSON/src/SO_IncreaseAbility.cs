using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The basic "ability up" outcome: while active and its condition holds, the attack of the picked
/// monsters is multiplied at each player attack (a rate of 0 stops their attack), their recovery
/// is multiplied, and their HP multiplier is set. Rates are fixed numbers or FloatInterface values
/// read at attack time. Outcomes with the same id (not -1) do not stack: only the first one
/// switched on works until it is switched off. A rate of 0 stops the attack as SO_IncreaseAbility_V3 does;
/// nothing settles stopAttackWhenZero or recoverAtAttack (every caller passes false).
/// </summary>
public class SO_IncreaseAbility : PlayerMonsterSkillOutcome
{
	/// <summary>Colour effect shown on the affected monsters' card icons.</summary>
	public enum SpeicalCardIconEffect
	{
		NONE = 0,
		RED = 1,
	}

	/// <summary>Colour effect shown on the team HP bar.</summary>
	public enum SpecialHpBarEffect
	{
		NONE = 0,
		GREEN = 1,
		RED = 2,
	}

	static readonly Dictionary<int, List<SO_IncreaseAbility>> sameIdActive = new Dictionary<int, List<SO_IncreaseAbility>>();

	public float _attackRate = 1f;
	public float _recoverRate = 1f;
	public float _hpRate = 1f;
	/// <summary>Extra percentage the outcome gives to the gem effect of the picked monsters.</summary>
	public float _gemExtraPercentage = 1f;
	public FloatInterface _floatInterfaceAttack;
	public FloatInterface _floatInterfaceRecover;
	public FloatInterface _floatInterfaceHp;
	GetPlayersObj _getPlayersObj;
	int _id;
	bool _showHint;
	int _attackSequence;
	public SpeicalCardIconEffect cardIconEffect;
	public SpecialHpBarEffect hpBarEffect;
	bool _isRecoverMultiplied;
	bool _isHpMultiplied;
	float _appliedRecoverRate = 1f;
	float _appliedHpRate = 1f;

	public SO_IncreaseAbility(PlayerMonsterGetType type, int[] args = null, float attackPercentage = 1f, float recoverPercentage = 1f, float hpPercentage = 1f,
		GetPlayersObj getPlayersObj = null, int id = -1, int numOfTurn = 0, bool showHint = false,
		SpeicalCardIconEffect speicalCardIconEffect = SpeicalCardIconEffect.NONE, SpecialHpBarEffect specialHpBarEffect = SpecialHpBarEffect.NONE,
		bool stopAttackWhenZero = false, int attackSequence = 0, float gemExtraPercentage = 1f)
		: base(type, args)
	{
		_attackRate = attackPercentage;
		_recoverRate = recoverPercentage;
		_hpRate = hpPercentage;
		_gemExtraPercentage = gemExtraPercentage;
		Init(getPlayersObj, id, numOfTurn, showHint, speicalCardIconEffect, specialHpBarEffect, attackSequence);
	}

	public SO_IncreaseAbility(PlayerMonsterGetType type, int[] args, FloatInterface floatInterfaceAttack, FloatInterface floatInterfaceRecover = null, FloatInterface floatInterfaceHp = null,
		GetPlayersObj getPlayersObj = null, int id = -1, int numOfTurn = 0, bool showHint = false,
		SpeicalCardIconEffect speicalCardIconEffect = SpeicalCardIconEffect.NONE, SpecialHpBarEffect specialHpBarEffect = SpecialHpBarEffect.NONE,
		bool stopAttackWhenZero = false, bool recoverAtAttack = false, int attackSequence = 0)
		: base(type, args)
	{
		_floatInterfaceAttack = floatInterfaceAttack;
		_floatInterfaceRecover = floatInterfaceRecover;
		_floatInterfaceHp = floatInterfaceHp;
		Init(getPlayersObj, id, numOfTurn, showHint, speicalCardIconEffect, specialHpBarEffect, attackSequence);
	}

	void Init(GetPlayersObj getPlayersObj, int id, int numOfTurn, bool showHint, SpeicalCardIconEffect card, SpecialHpBarEffect hpBar, int attackSequence)
	{
		_getPlayersObj = getPlayersObj;
		_id = id;
		_numOfTurn = numOfTurn;
		_showHint = showHint;
		cardIconEffect = card;
		hpBarEffect = hpBar;
		_attackSequence = attackSequence;
	}

	/// <summary>The attack multiplier now (the FloatInterface value when one is given).</summary>
	public float currentAttackRate
	{
		get { return _floatInterfaceAttack != null ? _floatInterfaceAttack.Value : _attackRate; }
	}

	float currentRecoverRate
	{
		get { return _floatInterfaceRecover != null ? _floatInterfaceRecover.Value : _recoverRate; }
	}

	float currentHpRate
	{
		get { return _floatInterfaceHp != null ? _floatInterfaceHp.Value : _hpRate; }
	}

	/// <summary>False while an earlier outcome with the same id is still working.</summary>
	bool isWorking
	{
		get
		{
			List<SO_IncreaseAbility> list;
			return _id == -1 || !sameIdActive.TryGetValue(_id, out list) || list.Count == 0 || list[0] == this;
		}
	}

	protected override void _Activate()
	{
		if (_id != -1)
		{
			List<SO_IncreaseAbility> list;
			if (!sameIdActive.TryGetValue(_id, out list))
			{
				list = new List<SO_IncreaseAbility>();
				sameIdActive[_id] = list;
			}
			list.Add(this);
		}
		if (_getPlayersObj == null)
		{
			Set(_caster);
			SetOri(_caster);
		}
		else
		{
			_getPlayersObj.SetPlayerMonsterInstance(_caster);
			availablePlayerMonsterInstance = _getPlayersObj.Value;
			oriAvailablePlayerMonsterInstance = availablePlayerMonsterInstance;
		}
		ActivateFloat(_floatInterfaceAttack);
		ActivateFloat(_floatInterfaceRecover);
		ActivateFloat(_floatInterfaceHp);
		AddAttackHandler();
		_isRecoverMultiplied = false;
		_isHpMultiplied = false;
		UpdateRecoverAndHp();
		SkillInstance.endWholeRoundEvent += UpdateRecoverAndHp;
		if (_showHint)
		{
			for (int i = 0; i < oriAvailablePlayerMonsterInstance.Length; i++)
			{
				SkillInstance.DisplayPlayerFaceHint(oriAvailablePlayerMonsterInstance[i], this);
			}
		}
	}

	protected override void _DeActivate()
	{
		RemoveAttackHandler();
		SkillInstance.endWholeRoundEvent -= UpdateRecoverAndHp;
		UnMultiplyRecover();
		UnMultiplyHp();
		DeActivateFloat(_floatInterfaceAttack);
		DeActivateFloat(_floatInterfaceRecover);
		DeActivateFloat(_floatInterfaceHp);
		if (_showHint)
		{
			for (int i = 0; i < oriAvailablePlayerMonsterInstance.Length; i++)
			{
				SkillInstance.UnDisplayPlayerFaceHint(oriAvailablePlayerMonsterInstance[i], this);
			}
		}
		List<SO_IncreaseAbility> list;
		if (_id != -1 && sameIdActive.TryGetValue(_id, out list))
		{
			list.Remove(this);
		}
	}

	void ActivateFloat(FloatInterface value)
	{
		if (value != null)
		{
			value.SetPlayerMonsterInstance(_caster);
			value.Activate(_caster);
		}
	}

	void DeActivateFloat(FloatInterface value)
	{
		if (value != null)
		{
			value.DeActivate();
		}
	}

	void AddAttackHandler()
	{
		switch (_attackSequence)
		{
			case 1: SkillInstance.performPlayerAttack1Event += PerformPlayerAttackFunc; break;
			case 2: SkillInstance.performPlayerAttack2Event += PerformPlayerAttackFunc; break;
			case 3: SkillInstance.performPlayerAttack3Event += PerformPlayerAttackFunc; break;
			default: SkillInstance.performPlayerAttackEvent += PerformPlayerAttackFunc; break;
		}
	}

	void RemoveAttackHandler()
	{
		switch (_attackSequence)
		{
			case 1: SkillInstance.performPlayerAttack1Event -= PerformPlayerAttackFunc; break;
			case 2: SkillInstance.performPlayerAttack2Event -= PerformPlayerAttackFunc; break;
			case 3: SkillInstance.performPlayerAttack3Event -= PerformPlayerAttackFunc; break;
			default: SkillInstance.performPlayerAttackEvent -= PerformPlayerAttackFunc; break;
		}
	}

	/// <summary>
	/// Multiplies the attack about to be made by each picked monster; a rate of 0 stops their
	/// attack this round.
	/// </summary>
	void PerformPlayerAttackFunc()
	{
		if (!_isValidDelegate() || !isWorking)
		{
			return;
		}
		bool changed = false;
		for (int i = 0; i < availablePlayerMonsterInstance.Length; i++)
		{
			PlayerMonsterInstance monster = availablePlayerMonsterInstance[i];
			float rate = _floatInterfaceAttack != null && _floatInterfaceAttack.HasValueByPlayerMonsterInstance()
				? _floatInterfaceAttack.ValueByPlayerMonsterInstance(monster)
				: currentAttackRate;
			if (rate == 1f)
			{
				continue;
			}
			if (rate == 0f)
			{
				monster.blockAttackThisRound = true;
				monster.mData.mAimPower = 0;
				monster.JumpDigital();
				changed = true;
			}
			else if (monster.mData.mAimPower > 0.1f)
			{
				monster.mData.mAimPower *= rate;
				monster.JumpDigital();
				changed = true;
			}
		}
		if (changed)
		{
			Labyrinth.delayPlayerAttack = true;
			if (_isPassiveSkill && _caster != null)
			{
				_caster.UsePassiveSkill();
			}
		}
	}

	/// <summary>
	/// Puts the recovery and HP multipliers on while the condition holds and takes them off when
	/// it does not (checked on activation and at each round end).
	/// </summary>
	void UpdateRecoverAndHp()
	{
		if (_isValidDelegate() && isWorking)
		{
			MultiplyRecover();
			MultiplyHp();
		}
		else
		{
			UnMultiplyRecover();
			UnMultiplyHp();
		}
	}

	void MultiplyRecover()
	{
		float rate = currentRecoverRate;
		if (_isRecoverMultiplied || rate == 1f)
		{
			return;
		}
		_appliedRecoverRate = rate;
		for (int i = 0; i < oriAvailablePlayerMonsterInstance.Length; i++)
		{
			if (rate == 0f)
			{
				oriAvailablePlayerMonsterInstance[i].mData.mRecoverManager.SetAbs(0f, 0, this);
			}
			else
			{
				oriAvailablePlayerMonsterInstance[i].mData.mRecoverMultiplier *= rate;
			}
		}
		_isRecoverMultiplied = true;
	}

	void UnMultiplyRecover()
	{
		if (!_isRecoverMultiplied)
		{
			return;
		}
		for (int i = 0; i < oriAvailablePlayerMonsterInstance.Length; i++)
		{
			if (_appliedRecoverRate == 0f)
			{
				oriAvailablePlayerMonsterInstance[i].mData.mRecoverManager.Remove(this);
			}
			else
			{
				oriAvailablePlayerMonsterInstance[i].mData.mRecoverMultiplier /= _appliedRecoverRate;
			}
		}
		_isRecoverMultiplied = false;
	}

	void MultiplyHp()
	{
		float rate = currentHpRate;
		if (_isHpMultiplied || rate == 1f)
		{
			return;
		}
		_appliedHpRate = rate;
		for (int i = 0; i < oriAvailablePlayerMonsterInstance.Length; i++)
		{
			oriAvailablePlayerMonsterInstance[i].mData.mHPMultiplierManager.Multiply(rate, this);
		}
		_isHpMultiplied = true;
	}

	void UnMultiplyHp()
	{
		if (!_isHpMultiplied)
		{
			return;
		}
		for (int i = 0; i < oriAvailablePlayerMonsterInstance.Length; i++)
		{
			oriAvailablePlayerMonsterInstance[i].mData.mHPMultiplierManager.Remove(this);
		}
		_isHpMultiplied = false;
	}
}
