/// <summary>
/// While active, enemy hits may be parried: with parryChance (1 = always) a direct hit does no
/// damage, at most maxParry times (-1 = no limit) and only hits from enemies of the given element
/// (-1 = any). With onlyLethal only hits that would bring HP to 0 are parried. times is the count
/// per round that resets at round end (-1 = no per-round limit).
/// </summary>
public class SO_Parry : SkillOutcome
{
	readonly float _parryChance;
	readonly int _element;
	readonly int _maxParry;
	readonly bool _onlyLethal;
	readonly int _timesPerRound;
	int _parried;
	int _parriedThisRound;

	public SO_Parry(float parryChance, int element = -1, int maxParry = -1, bool onlyLethal = false, int timesPerRound = -1)
	{
		_parryChance = parryChance;
		_element = element;
		_maxParry = maxParry;
		_onlyLethal = onlyLethal;
		_timesPerRound = timesPerRound;
	}

	protected override void _Activate()
	{
		_parried = 0;
		_parriedThisRound = 0;
		SkillInstance.alterToPlayerDamageEvent += AlterToPlayerDamageFunc;
		SkillInstance.endWholeRoundEvent += EndWholeRoundFunc;
	}

	protected override void _DeActivate()
	{
		SkillInstance.alterToPlayerDamageEvent -= AlterToPlayerDamageFunc;
		SkillInstance.endWholeRoundEvent -= EndWholeRoundFunc;
	}

	void EndWholeRoundFunc()
	{
		_parriedThisRound = 0;
	}

	void AlterToPlayerDamageFunc(ref float damage, EnemyInstance enemyInstance, int element, bool directAttack, int ignoreReduceDamage, bool ignoreIncreaseDamage, bool ignoreSideEffect, bool isTesting)
	{
		if (damage >= 0 || !directAttack || enemyInstance == null) return;
		if (_element > 0 && element != _element) return;
		if (_maxParry >= 0 && _parried >= _maxParry) return;
		if (_timesPerRound >= 0 && _parriedThisRound >= _timesPerRound) return;
		if (_onlyLethal && PlayerData.mCurrentHP + damage > 0) return;
		if (isTesting) { damage = 0; return; }
		if (_parryChance < 1f && RandLib.Range(0f, 1f, RandLib.parrySequence) >= _parryChance) return;
		damage = 0;
		_parried++;
		_parriedThisRound++;
	}
}
